/*
 * Reads barcodes or QR codes from an input image with HALCON and publishes the decoded strings and
 * their count as outputs, plus a record of where each code was found. Run times the call and
 * delegates to TAlgorithmMain, which crops the image and turns it to single-channel gray. It then
 * either decodes once, or, when a required header is given, retries over a grid of gray-scaling
 * ranges until a string with that header (and optionally that length) turns up. The two HALCON
 * model handles held in fields are shared by every step of a run and are rebuilt at the start of
 * each run.
 */
using HalconDotNet;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DaldaRel.Alogrithms.Halcon
{
    public class HFindCode2dTool : TAlgorithm
    {
        /// <summary>
        /// Chosen through the "Code2dType" input, which holds the member name as text; None makes
        /// every search branch do nothing.
        /// </summary>
        public enum Code2dType
        {
            None = 0,
            QRCode = 1,
            BarCode = 2,
        }
        /// <summary>
        /// Handles to the HALCON data-code and bar-code models; they are created in the constructor
        /// and disposed and recreated on each TAlgorithmMain call.
        /// </summary>
        private HTuple hv_QRCodeHandle = new HTuple();
        private HTuple hv_BarCodeHandle = new HTuple();


        /// <summary>
        /// Registers the default inputs and outputs. CodeLength 0 means no length filter, and
        /// MinCount/MaxCount bound how many codes a plain, header-less search may return.
        /// </summary>
        public HFindCode2dTool() 
        {
            strProcessClass = "DaldaRel.Alogrithms.Halcon.HFindCode2dTool";
            strProcessName = "Halcon2D_读码工具";
            hv_BarCodeHandle = CreateCodeMode();
            hv_QRCodeHandle = CreateQRCodeMode();
            this.Params.Inputs.Add("Code2dType", Code2dType.BarCode.ToString());
            this.Params.Inputs.Add("CodeHead", "");
            this.Params.Inputs.Add("CodeLength", 0);
            this.Params.Inputs.Add("MinThreshold", 80);
            this.Params.Inputs.Add("MaxThreshold", 180);
            this.Params.Inputs.Add("MinCount", 0);
            this.Params.Inputs.Add("MaxCount", 9999);
            this.Params.Outputs.Add("Count", 0);
            this.Params.Outputs.Add("CodeStrings", new List<string>()); 
        }

        /// <summary>
        /// RunTime is the wall-clock time of InitRunParams plus TAlgorithmMain, in milliseconds.
        /// OutputImage starts as an empty HALCON object, so a caller sees that rather than the
        /// previous run's image if the main step leaves it untouched.
        /// </summary>
        public override bool Run()
        {
            DateTime startdt = DateTime.Now;
            InitRunParams();
            HObject emptyImage;
            HOperatorSet.GenEmptyObj(out emptyImage);
            OutputImage = emptyImage;
            TAlgorithmMain();
            this.RunTime = (DateTime.Now - startdt).TotalMilliseconds;
            return Result;
        }

        /// <summary>
        /// Static, so runs of all instances of this tool are serialized, not just calls on one
        /// instance.
        /// </summary>
        private static readonly object lockObj = new object();
        /// <summary>
        /// Outcome is reported only through Msg, Result, OutputImage and the Params outputs; every
        /// early return still passes through the finally block, which sets bCompleted.
        /// </summary>
        public override void TAlgorithmMain()
        {
            lock (lockObj)
            {
                HObject ho_SymbolXLDs = null, ho_SortedContours = null;
                HOperatorSet.GenEmptyObj(out ho_SymbolXLDs);
                HOperatorSet.GenEmptyObj(out ho_SortedContours);
                HTuple hv_CodeType = new HTuple(), hv_DecodedDataStrings = new HTuple();
                // Both code models are created fresh on every run, and the previous handles are
                // released first. Settings put on the old handles do not carry over.
                hv_BarCodeHandle.Dispose();
                hv_QRCodeHandle.Dispose();
                hv_BarCodeHandle = CreateCodeMode();
                hv_QRCodeHandle = CreateQRCodeMode();
                try
                {
                    //先判断输入是否有图片
                    if (InputImage == null || InputImage is not HObject)
                    {
                        this.Msg = "输入图片为空";
                        Result = false;
                        return;
                    }
                    //检查输入图片的类型
                    if (InputImage is not HObject HObj)
                    {
                        this.Msg = "输入图片格式不为HObject";
                        Result = false;
                        return;
                    }
                    object reducedImage = null;
                    //裁剪输入图像
                    if (ReduceDomainImage(InputImage, ref reducedImage) == false)
                    {
                        Msg = "裁剪区域失败";
                        Result = false;
                        return;
                    }
                    //定义记录信息
                    Record = new MsgRecord();
                    // From here on ho_GrayImage is the cropped image, and it is the image handed
                    // out as OutputImage on success.
                    HObject ho_GrayImage = reducedImage as HObject;
                    //检查图像的通道数是否大于1
                    HTuple hv_Channels = new HTuple();
                    using (HDevDisposeHelper dh = new HDevDisposeHelper())
                    {
                        try
                        {
                            HOperatorSet.CountChannels(ho_GrayImage, out hv_Channels);
                            // A multi-channel image is converted once; the second count then
                            // confirms a single channel, and anything still not single-channel
                            // ends the run as a failure.
                            if (hv_Channels.TupleInt() != 1)
                            {
                                HOperatorSet.Rgb1ToGray(ho_GrayImage, out ho_GrayImage);
                            }
                            HOperatorSet.CountChannels(ho_GrayImage, out hv_Channels);
                            if (hv_Channels.TupleInt() != 1)
                            {
                                HOperatorSet.Rgb1ToGray(ho_GrayImage, out ho_GrayImage);
                                Msg = "输入图片不为灰度图";
                                Result = false;
                                return;
                            }
                        }
                        catch
                        {
                            Msg = "输入图片不为灰度图且转换失败";
                            Result = false;
                            return;
                        }
                    }
                    Code2dType code2DType = Code2dType.None;
                    // TrimEnd means trailing spaces in the header are ignored, and a header of
                    // only spaces counts as no header.
                    string Codehead = ProcessParams.ConvertToString(this.Params.Inputs["CodeHead"]).TrimEnd();
                    int CodeLength = ProcessParams.ConvertToInt32(this.Params.Inputs["CodeLength"]);
                    int minthreshold = ProcessParams.ConvertToInt32(this.Params.Inputs["MinThreshold"]);
                    int maxthreshold = ProcessParams.ConvertToInt32(this.Params.Inputs["MaxThreshold"]);
                    // Unrecognised text falls back to None. Enum.TryParse also accepts numeric
                    // text, so "1" selects QRCode.
                    if (Enum.TryParse(ProcessParams.ConvertToString(this.Params.Inputs["Code2dType"]),out code2DType) == false)
                    {
                        code2DType = Code2dType.None;
                    }
                    //如果不需要指定自己的头，则直接调用查找条码
                    if (string.IsNullOrEmpty(Codehead) || Codehead.Trim() == "")
                    {
                        switch (code2DType)
                        {
                            case Code2dType.None:
                                break;
                            case Code2dType.QRCode:
                                HOperatorSet.FindDataCode2d(ho_GrayImage, out ho_SymbolXLDs, hv_QRCodeHandle, new HTuple(), new HTuple(),
                                    out hv_BarCodeHandle, out hv_DecodedDataStrings);
                                break;
                            case Code2dType.BarCode:
                                HOperatorSet.FindBarCode(ho_GrayImage, out ho_SortedContours, hv_BarCodeHandle, "auto", out hv_DecodedDataStrings);
                                HOperatorSet.GetBarCodeResult(hv_BarCodeHandle, "all", "decoded_types", out hv_CodeType);
                                break;
                        }
                    }
                    else
                    {
                        //由于不清楚图片的原图是什么样，只能通过多次变换二值化后的图片来找到匹配头部的码了
                        for (int min = 0; min <= ProcessParams.ConvertToInt32(this.Params.Inputs["MinThreshold"]); min = min + 20)
                        {
                            for (int max = 255; max >= ProcessParams.ConvertToInt32(this.Params.Inputs["MaxThreshold"]); max = max - 40)
                            {
                                //由于需要将2维码转换为1维来比较，只能通过灰度变换来尝试
                                TAlgorithm.scale_gray_map(ho_GrayImage, out HObject ho_ImageScaled, min, max);
                                switch (code2DType)
                                {
                                    case Code2dType.None:
                                        break;
                                    case Code2dType.QRCode:
                                        HOperatorSet.FindDataCode2d(ho_ImageScaled, out ho_SymbolXLDs, hv_QRCodeHandle, new HTuple(), new HTuple(),
                                            out hv_BarCodeHandle, out hv_DecodedDataStrings);
                                        hv_CodeType = null;
                                        break;
                                    case Code2dType.BarCode:
                                        HOperatorSet.FindBarCode(ho_ImageScaled, out ho_SortedContours, hv_BarCodeHandle, "auto", out hv_DecodedDataStrings);
                                        HOperatorSet.GetBarCodeResult(hv_BarCodeHandle, "all", "decoded_types", out hv_CodeType);
                                        break;
                                }
                                //存在码
                                if ((int)(new HTuple(hv_DecodedDataStrings.TupleStrlen().TupleGreater(0))) != 0)
                                {
                                    HTuple hv_Row1 = new HTuple();
                                    HTuple hv_Column1 = new HTuple();
                                    HTuple hv_Phi1 = new HTuple();
                                    HTuple hv_Length1 = new HTuple();
                                    HTuple hv_Length2 = new HTuple();
                                    List<string> CodeStrings = new List<string>();
                                    // The decoded strings and the found symbols come in the same
                                    // order, so string i pairs with object i + 1, because HALCON
                                    // object indices start at 1.
                                    for (int i = 0; i < hv_DecodedDataStrings.Length; i++)
                                    {
                                        string s = (string)hv_DecodedDataStrings[i];
                                        if (s.StartsWith(Codehead))
                                        {
                                            //如果指定长度大于0,则还需要指定长度
                                            if (CodeLength > 0)
                                            {
                                                // Only an exact length match passes when CodeLength
                                                // is positive; for example, with CodeLength 12 a
                                                // 13-character string with the right header is
                                                // skipped and the search goes on.
                                                if (s.Length != CodeLength)
                                                {
                                                    continue;
                                                }
                                            }

                                            switch (code2DType)
                                            {
                                                case Code2dType.None:
                                                    break;
                                                case Code2dType.QRCode:
                                                    //指定输出哪一个码
                                                    HObject ho_FoundSymbol = null;
                                                    HOperatorSet.SelectObj(ho_SymbolXLDs, out ho_FoundSymbol, i + 1);
                                                    //获取中心点
                                                    HOperatorSet.SmallestRectangle2Xld(ho_FoundSymbol, out hv_Row1, out hv_Column1, out hv_Phi1, out hv_Length1, out hv_Length2);
                                                    //生成中心点对应的矩形区域
                                                    HOperatorSet.GenRectangle2(out HObject rectangle, hv_Row1, hv_Column1, hv_Phi1, hv_Length1, hv_Length2);
                                                    //添加记录
                                                    ((MsgRecord)this.Record).AddRecord(s, hv_Row1, hv_Column1, rectangle, true);
                                                    break;
                                                case Code2dType.BarCode:
                                                    //指定输出哪一个码
                                                    HOperatorSet.SelectObj(ho_SortedContours, out HObject ho_FoundSymbol2, i + 1);
                                                    //获取中心点
                                                    HOperatorSet.SmallestRectangle2(ho_FoundSymbol2, out hv_Row1, out hv_Column1, out hv_Phi1, out hv_Length1, out hv_Length2);
                                                    //添加记录
                                                    ((MsgRecord)this.Record).AddRecord(s, hv_Row1, hv_Column1, ho_FoundSymbol2, true);
                                                    break;
                                            }
                                            // The first accepted string ends the whole search, so
                                            // Count is 1. The unscaled gray image is output, not
                                            // the scaled one that was decoded.
                                            OutputImage = ho_GrayImage;
                                            CodeStrings.Add(s);
                                            Params.Outputs["CodeStrings"] = CodeStrings;
                                            Params.Outputs["Count"] = 1;
                                            Msg = "运行成功";
                                            Result = true;
                                            return;

                                        }
                                    }
                                }
                            }

                        }
                        // Reached only when no threshold pair gave a string matching the header
                        // and length; outputs are cleared to null and 0 and the message names the
                        // criteria that failed.
                        OutputImage = null;
                        Params.Outputs["CodeStrings"] = null;
                        Params.Outputs["Count"] = 0;
                        if (CodeLength > 0)
                        {
                            Msg = $"没有找到指定头为\"{Codehead}\"且长度为\"{CodeLength}\"的码";
                        }
                        else
                        {
                            Msg = $"没有找到指定头为\"{Codehead}\"码";
                        }
                        Result = false;
                        return;
                    }
                    //输出记录
                    this.Record = new ObjectRecord();
                    List<string> codeStrings = new List<string>();
                    //存在码
                    if ((int)(new HTuple(hv_DecodedDataStrings.TupleStrlen().TupleGreater(0))) != 0)
                    {
                        // Every decoded string is kept in decoder order; no header or length
                        // filtering applies on this path.
                        for (int i = 0; i < hv_DecodedDataStrings.Length; i++)
                        {
                            codeStrings.Add((string)hv_DecodedDataStrings[i]);
                        }
                        switch (code2DType)
                        {
                            case Code2dType.None:
                                break;
                            case Code2dType.QRCode:
                                HTuple hv_Row1 = new HTuple();
                                HTuple hv_Column1 = new HTuple();
                                HTuple hv_Phi1 = new HTuple();
                                HTuple hv_Length1 = new HTuple();
                                HTuple hv_Length2 = new HTuple();
                                // Given several symbols, the rectangle operators work on tuples,
                                // so one rectangle per found QR symbol is recorded.
                                HOperatorSet.SmallestRectangle2Xld(ho_SymbolXLDs, out hv_Row1, out hv_Column1, out hv_Phi1, out hv_Length1, out hv_Length2);
                                HOperatorSet.GenRectangle2(out HObject rectangle, hv_Row1, hv_Column1, hv_Phi1, hv_Length1, hv_Length2);
                                Record.AddRecord( rectangle, true);
                                break;
                            case Code2dType.BarCode:
                                HObject dilatedRegion;
                                // Each barcode region is enlarged by a 9 by 9 rectangle, so the
                                // recorded area extends a few pixels beyond the bars.
                                HOperatorSet.DilationRectangle1(ho_SortedContours, out dilatedRegion, 9, 9);
                                Record.AddRecord(dilatedRegion, true);
                                break;
                        }
                    }
                    Params.Outputs["CodeStrings"] = codeStrings;
                    Params.Outputs["Count"] = codeStrings.Count;
                    try
                    {
                        OutputImage = ho_GrayImage;
                    }
                    catch (Exception ex)
                    {
                        Msg = "生成OutputImage失败,原因是:"+ ex.ToString();
                        Result = false;
                        return;
                    }
                    // A timeout message already in Msg at this point turns the run into a failure
                    // even though codes were collected.
                    if (Msg == "运行超时")
                    {
                        Result = false;
                        return;
                    }
                    int MinCount = ProcessParams.ConvertToInt32(this.Params.Inputs["MinCount"]);
                    int MaxCount = ProcessParams.ConvertToInt32(this.Params.Inputs["MaxCount"]);
                    // Both bounds are inclusive. With the defaults 0 and 9999, a run with no codes
                    // at all still succeeds, and so does one with None selected.
                    if (codeStrings.Count < MinCount || codeStrings.Count > MaxCount)
                    {
                        Msg =string.Format("结果个数超出范围({0},{1})",MinCount,MaxCount);
                        Result = false;
                        return;
                    }
                    Msg = "运行成功";
                    Result = true;
                    return;
                }
                catch (Exception ex)
                {
                    // Any exception from the HALCON operators or the conversions above lands here,
                    // and its full text goes into Msg.
                    Msg = "运行失败,原因是:" + ex.ToString().TrimEnd();
                    this.Params.Outputs.Add("Count", 0);
                    this.Params.Outputs.Add("CodeStrings", new List<string>());
                    OutputImage = null;
                    Result = false;
                    return;
                }
                finally
                {
                    // The symbol contours and barcode regions are released here whatever the exit
                    // path was, after any records built from selections of them were made.
                    bCompleted = true;
                    ho_SymbolXLDs.Dispose();
                    ho_SortedContours.Dispose();
                }
            }
        }

        /// <summary>
        /// Builds a barcode model with default settings. An orientation of 0 with a tolerance of 90
        /// degrees covers every bar direction, so rotated barcodes are still searched for.
        /// </summary>
        public HTuple CreateCodeMode()
        {
            HTuple hvModel = null;
            HOperatorSet.CreateBarCodeModel(new HTuple(), new HTuple(), out hvModel);
            HOperatorSet.SetBarCodeParam(hvModel, "orientation", 0);
            HOperatorSet.SetBarCodeParam(hvModel, "orientation_tol", 90);
            return hvModel;
        }
        /// <summary>
        /// Builds a data-code model for the QR Code symbology with default parameters; it is the
        /// handle FindDataCode2d uses in both search paths.
        /// </summary>
        public HTuple CreateQRCodeMode()
        {
            HTuple hvModel = null;
            HOperatorSet.CreateDataCode2dModel("QR Code", new HTuple(), new HTuple(), out hvModel);
            return hvModel;
        }
    }
}
