/*
 * Decodes one-dimensional barcodes or QR codes from a Mat image with ZXing and publishes the
 * decoded texts and their count. Each run checks the image, crops it through ReduceDomainImage and
 * converts it to a gray bitmap. It then dispatches on the Code2dType input to one of the two
 * readers built in the constructor. With a CodeHead set, the run succeeds on the first code
 * matching the head and optional length. Without one, every decoded code is kept and the count
 * must fall within MinCount and MaxCount.
 */
using HalconDotNet;
using LB_SmartVisionCommon;
using OpenCvSharp;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ZXing;
using ZXing.Multi.QrCode;
using Point = OpenCvSharp.Point;
using Size = OpenCvSharp.Size;

namespace DaldaRel.Alogrithms
{
    public class FindCode2dTool : TAlgorithm
    {
        /// <summary>
        /// The lock is static, so one lock is shared by every instance and runs of different
        /// FindCode2dTool objects never decode at the same time.
        /// </summary>
        private static readonly object lockObj = new object();

        /// <summary>
        /// 二维码类型
        /// </summary>
        public enum Code2dType
        {
            /// <summary>
            /// None skips decoding and leaves results null. Without a head, this yields zero codes,
            /// which passes only when MinCount is at most 0.
            /// </summary>
            None,
            QRCode,
            BarCode,
        }

        /// <summary>
        /// Both readers are created once per instance in the constructor and reused on every run.
        /// </summary>
        private ZXing.BarcodeReader<Bitmap> zx_BarCodeHandle = null;
        private QRCodeMultiReader zx_QRCodeHandle = null;

        public FindCode2dTool()
        {
            strProcessClass = GetType().FullName;
            strProcessName = "Z读码工具";

            zx_BarCodeHandle = CreateCodeMode();
            zx_QRCodeHandle = CreateQRCodeMode();

            // The type is stored as its enum name and parsed back on each run. A CodeLength of 0
            // disables the length filter. MinCount and MaxCount bound the count only when no head
            // is set.
            Params.Inputs.Add("Code2dType", Code2dType.BarCode.ToString());
            Params.Inputs.Add("CodeHead", "");
            Params.Inputs.Add("CodeLength", 0);
            Params.Inputs.Add("MinThreshold", 80);
            Params.Inputs.Add("MaxThreshold", 180);
            Params.Inputs.Add("MinCount", 0);
            Params.Inputs.Add("MaxCount", 9999);
            Params.Outputs.Add("CodeStrings", new List<string>());
            Params.Outputs.Add("Count", 0);
        }

        public override void TAlgorithmMain()
        {
            lock (lockObj)
            {
                Result[] results = null;
                try
                {
                    if (InputImage == null)
                    {
                        Msg = $"输入图片为空";
                        Result = false;
                        AsyncLogHelper.Error(Msg);
                        return;
                    }

                    if (!(InputImage is Mat))
                    {
                        Msg = $"输入图片格式不为Mat";
                        Result = false;
                        AsyncLogHelper.Error(Msg);
                        return;
                    }
                    object image = null;
                    // image is cast to Mat below, so a crop result of any other type throws and is
                    // reported through the catch.
                    if (!ReduceDomainImage(InputImage, ref image))
                    {
                        Msg = $"裁剪区域失败";
                        Result = false;
                        AsyncLogHelper.Error(Msg);
                        return;
                    }
                    Record = new MsgRecord();

                    Bitmap bitmap_Ori = null;

                    Mat gray = new Mat();
                    // Three-channel images are treated as BGR and converted to gray; any other
                    // channel count is copied unchanged. The bitmap holds its own copy of the pixels.
                    if (((Mat)image).Channels() == 3)
                    {
                        Cv2.CvtColor((Mat)image, gray, ColorConversionCodes.BGR2GRAY);
                    }
                    else
                    {
                        ((Mat)image).CopyTo(gray);
                    }
                    TAlgorithm.Mat2Bitmap(gray, out bitmap_Ori);
                    gray.Dispose();
                    // TrimEnd removes trailing whitespace from the head, so a whitespace-only head
                    // becomes empty and selects the unfiltered path.
                    string codeHead = ProcessParams.ConvertToString(Params.Inputs["CodeHead"]).TrimEnd();
                    int codeLength = ProcessParams.ConvertToInt32(Params.Inputs["CodeLength"]);
                    Code2dType type;
                    // Enum.TryParse is case-sensitive here and also accepts numeric strings. So
                    // "1" selects QRCode, while "qrcode" falls back to None.
                    if (!Enum.TryParse<Code2dType>(ProcessParams.ConvertToString(Params.Inputs["Code2dType"]), out type))
                    {
                        type = Code2dType.None;
                    }

                    if (string.IsNullOrEmpty(codeHead) || codeHead.Trim() == "")//没有设定
                    {
                        switch (type)
                        {
                            case Code2dType.None:
                                break;
                            case Code2dType.QRCode:
                                // QR decoding runs on a binarized copy, which is then converted
                                // back into bitmap_Ori. The output image for QR runs is therefore
                                // the binarized one, while barcodes are decoded from the gray
                                // bitmap directly.
                                BinaryBitmap binaryBitmap = null;
                                TAlgorithm.Bitmap2BinaryBitmap(bitmap_Ori, out binaryBitmap);
                                results = zx_QRCodeHandle.decodeMultiple(binaryBitmap);
                                TAlgorithm.BinaryBitmap2Bitmap(binaryBitmap, out bitmap_Ori);
                                break;
                            case Code2dType.BarCode:
                                results = zx_BarCodeHandle.DecodeMultiple(bitmap_Ori);
                                break;

                        }
                    }
                    else///////////////////////////////////////////头部判断是否包含所要求的头部
                    {
                        switch (type)
                        {
                            case Code2dType.None:
                                break;
                            case Code2dType.QRCode:
                                BinaryBitmap binaryBitmap = null;
                                TAlgorithm.Bitmap2BinaryBitmap(bitmap_Ori, out binaryBitmap);
                                results = zx_QRCodeHandle.decodeMultiple(binaryBitmap);
                                TAlgorithm.BinaryBitmap2Bitmap(binaryBitmap, out bitmap_Ori);
                                break;
                            case Code2dType.BarCode:
                                results = zx_BarCodeHandle.DecodeMultiple(bitmap_Ori);
                                break;

                        }

                        if (results != null)
                        {
                            List<string> codeStrings = new List<string>();
                            foreach (var code in results)
                            {
                                string code2dStr = code.Text;
                                // A code must match both the head and the exact length. For
                                // example, CodeHead "AB" with CodeLength 6 accepts "ABC123",
                                // rejects "ABC12" on length and rejects "XAB123" on head.
                                if (code2dStr.StartsWith(codeHead) && (codeLength <= 0 || code2dStr.Length == codeLength))
                                {
                                    // The label is placed at ResultPoints[0], with Y passed before
                                    // X as row and column. An empty point array throws, and the
                                    // outer catch reports the run as failed.
                                    var resultPoints = code.ResultPoints;
                                    ((MsgRecord)Record).AddRecord(code.Text, resultPoints[0].Y, resultPoints[0].X);
                                    OutputImage = bitmap_Ori;
                                    codeStrings.Add(code2dStr);
                                    Params.Outputs["CodeStrings"] = codeStrings;
                                    // The first matching code ends the run, so Count is 1 even
                                    // when more codes would match; the remaining results are not
                                    // examined.
                                    Params.Outputs["Count"] = 1;
                                    Msg = "运行成功";
                                    Result = true;

                                    return;
                                }
                            }
                        }

                        // With no match, the outputs are cleared and the miss is logged at Info
                        // level rather than Error. The message mentions the length only when one
                        // was set.
                        OutputImage = null;
                        Params.Outputs["CodeStrings"] = null;
                        Params.Outputs["Count"] = 0;
                        if (codeLength > 0)
                            Msg = string.Format("没有找到指定头为\"{0}\"且长度为\"{1}\"的码", codeHead, codeLength);
                        else
                            Msg = string.Format("没有找到指定头为\"{0}\"码", codeHead);
                        Result = false;
                        AsyncLogHelper.Info(Msg);
                        return;
                    }
                    //正常结果处理
                    List<string> codeStrings1 = new List<string>();
                    // ZXing returns null when nothing is decoded, so results can be null here as
                    // well as for type None; the list then stays empty.
                    if (results != null)
                    {
                        foreach (var code in results)
                        {
                            codeStrings1.Add(code.Text);
                            //输出结果
                            var resultPoints = code.ResultPoints;
                            ((MsgRecord)Record).AddRecord(code.Text, resultPoints[0].Y, resultPoints[0].X);
                        }

                    }
                    Params.Outputs["CodeStrings"] = codeStrings1;
                    Params.Outputs["Count"] = codeStrings1.Count;

                    try
                    {
                        OutputImage = bitmap_Ori;
                    }
                    catch (Exception ex)
                    {
                        Msg = $"生成OutputImage失败,原因是:{ex.ToString()}";
                        Result = false;
                        AsyncLogHelper.Error(Msg);
                        return;
                    }
                    // The timeout check comes before the count check, so a timed-out run fails
                    // even when the number of codes is acceptable.
                    if (Msg == "运行超时")
                    {
                        Result = false;
                        return;
                    }
                    //返回输出结果
                    int minCount = ProcessParams.ConvertToInt32(Params.Inputs["MinCount"]);
                    int maxCount = ProcessParams.ConvertToInt32(Params.Inputs["MaxCount"]);
                    // Both bounds are inclusive: with MinCount 1 and MaxCount 2, one or two codes
                    // pass and three fail.
                    if (codeStrings1.Count < minCount || codeStrings1.Count > maxCount)
                    {
                        Msg = $"结果个数超出范围({minCount},{maxCount})";
                        Result = false;
                        AsyncLogHelper.Error(Msg);
                        return;
                    }
                    else
                    {
                        Msg = "运行成功";
                        Result = true;
                        return;
                    }

                }
                catch (Exception ex)
                {
                    Msg = "运行失败,原因是:" + ex.ToString().TrimEnd();
                    OutputImage = null;
                    Result = false;
                    AsyncLogHelper.Error(Msg);
                    return;
                }
                finally
                {
                    // On failure, CodeStrings becomes an empty string rather than a list, which
                    // also overwrites the null set on the no-match path.
                    if (!Result)
                    {
                        Params.Outputs["CodeStrings"] = "";
                        Params.Outputs["Count"] = 0;
                    }
                    this.bCompleted = true;
                }
            }
        }

        /// <summary>
        /// 构建条码识别模式
        /// </summary>
        /// <returns></returns>
        public BarcodeReader<Bitmap> CreateCodeMode()
        {
            // All_1D limits this reader to one-dimensional formats, so QR symbols go only through
            // the QR reader. TryHarder spends more effort per image, and AutoRotate also tries
            // rotated orientations of the image.
            BarcodeReader<Bitmap> reader = new BarcodeReader();

            //默认识别所有一维码
            reader.Options = new ZXing.Common.DecodingOptions
            {
                TryHarder = true,
                PossibleFormats = new List<BarcodeFormat> { BarcodeFormat.All_1D }
            };

            reader.AutoRotate = true;
            return reader;
        }


        /// <summary>
        /// 创建二维码识别模式并初始化
        /// </summary>
        /// <returns></returns>
        public QRCodeMultiReader CreateQRCodeMode()
        {
            // QRCodeMultiReader decodes several QR symbols from one BinaryBitmap, which is why the
            // QR path converts the bitmap first.
            return new QRCodeMultiReader();
        }

    }
}
