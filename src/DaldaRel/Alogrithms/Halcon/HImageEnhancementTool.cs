/*
 * Converts an input image to a single-channel HALCON image and runs enhancement filters on it, one
 * for each record in a shared list of enhancement settings. TAlgorithmMain turns a Bitmap input
 * into a HALCON image, crops it with ReduceDomainImage, reduces it to one channel and then calls
 * ImageEnhancement once per record. OutputImage becomes the result of the last record. Each
 * failure sets Msg, sets Result to false and returns early, and the finally block then adds an
 * empty Segment output, sets bCompleted and disposes the filter result.
 */
using HalconDotNet;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace DaldaRel.Alogrithms.Halcon
{
    public class HImageEnhancementTool : TAlgorithm
    {
        /// <summary>
        /// Replaced on every run by the list from ImageEnhancementManager, so its contents come
        /// from the last run only.
        /// </summary>
        private List<LB_SmartVisionCommon.RecordImageEnhancementData> recordImageEnhancementDatas = new();

        /// <summary>
        /// Registers the default parameters. The 1×1 mask and factor 1.0 are what reach
        /// ImageEnhancement for any record processed before an edge-enhancement record supplies its
        /// own values.
        /// </summary>
        public HImageEnhancementTool()
        {
            strProcessClass = "DaldaRel.Alogrithms.Halcon.HImageEnhancementTool";
            strProcessName = "Halcon2D_图像增强工具";
            Params.Inputs.Add("滤波器类型", "边缘增强");
            Params.Inputs.Add("掩膜宽", 1);
            Params.Inputs.Add("掩膜高", 1);
            Params.Inputs.Add("增强因子", 1.0);
            Params.Inputs.Add("滤波器类型", "直方图均衡化");
            Params.Inputs.Add("滤波器类型", "比例增强");
            Params.ROI = new LB_VisionControls.HSegment(0, 0, 250, 250);
        }

        public override void TAlgorithmMain()
        {
            HObject ImageEmphasize;//用来保存图像增强结果
            // Created up front so that the finally block can always dispose it, even when the run
            // returns before any filter executes.
            HOperatorSet.GenEmptyObj(out ImageEmphasize);
            HObject ImageScaling;//用来保存图像对比度增强结果
            HOperatorSet.GenEmptyObj(out ImageScaling);
            try
            {
                if (InputImage == null)
                {
                    Msg = "输入图片为空";
                    Result = false;
                    return;
                }

                //输入图像预处理,避免不支持格式导入
                if (InputImage is Bitmap)
                {
                    // Conversion errors are swallowed here. InputImage is then left as a
                    // non-HObject, and the format check below ends the run.
                    try
                    {
                        // InputImage takes the clone before this using block disposes hImage.
                        using (HalconDotNet.HImage hImage = new HalconDotNet.HImage())
                        {
                            Bitmap bitmap = (Bitmap)InputImage;
                            Rectangle rect = new Rectangle(0, 0, bitmap.Width, bitmap.Height);
                            System.Drawing.Imaging.BitmapData bmpData = bitmap.LockBits(rect, System.Drawing.Imaging.ImageLockMode.ReadWrite, System.Drawing.Imaging.PixelFormat.Format32bppRgb);
                            // The 32-bit RGB lock (bytes b, g, r, x) makes every pixel four bytes, so a
                            // width of 640 gives a 2560-byte stride and HALCON reads each row
                            // without padding.
                            hImage.GenImageInterleaved(bmpData.Scan0, "bgrx", bitmap.Width, bitmap.Height, 0, "byte", bitmap.Width, bitmap.Height, 0, 0, -1, 0);
                            // Unlocking only after GenImageInterleaved keeps Scan0 valid while
                            // HALCON reads the pixel rows.
                            bitmap.UnlockBits(bmpData);
                            // The caller's Bitmap is disposed here, and from now on InputImage
                            // refers only to the HALCON image.
                            bitmap.Dispose();
                            bitmap = null;
                            InputImage = null;
                            InputImage = hImage.Clone();
                        }
                    }
                    catch (Exception)
                    {

                    }
                }
                if (!(InputImage is HObject))
                {
                    Msg = "输入图片格式不为HObject";
                    Result = false;
                    return;
                }

                //裁剪图片
                object reducedImage = null;
                // reducedImage receives the image cropped to Params.ROI and is null until this call
                // succeeds.
                if (!ReduceDomainImage(InputImage, ref reducedImage))
                {
                    Msg = "裁剪区域失败";
                    Result = false;
                    return;
                }

                // 清空 Halcon 运行结果
                Record = new ObjectRecord(null);

                //默认值
                HObject grayImage = reducedImage as HObject;
                HTuple channels = new();
                using (HDevDisposeHelper dh = new HDevDisposeHelper())
                {
                    try
                    {
                        //先访问属性
                        HOperatorSet.CountChannels(grayImage, out channels);
                        //其次
                        if (channels.TupleInt() != 1)
                            HOperatorSet.Rgb1ToGray(grayImage, out grayImage);
                        //再次
                        HOperatorSet.CountChannels(grayImage, out channels);
                        if (channels.TupleInt() != 1)
                        {
                            HOperatorSet.Rgb1ToGray(grayImage, out grayImage);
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

                // Convert.ToInt16 throws for values above 32767, and the outer catch reports that
                // as a run failure.
                int MaskWidth = Convert.ToInt16(Params.Inputs["掩膜宽"]);
                int MaskHight = Convert.ToInt16(Params.Inputs["掩膜高"]);
                double Factor = Convert.ToDouble(Params.Inputs["增强因子"]);

                recordImageEnhancementDatas = LB_SmartVisionCommon.ImageEnhancementManager.Instance.GetAllUsers();
                string FilterName = "";
                // Every filter is applied to grayImage rather than to the previous result, so the
                // filters do not chain and each call overwrites ImageEmphasize.
                foreach (var item in recordImageEnhancementDatas)
                {
                    switch (item.FilterName)
                    {
                        // Only this case reads the mask and factor from its record. Mask and
                        // factor values persist across iterations, so with records [edge 5×5,
                        // factor 2.0] followed by [auto contrast], the equhisto call also receives
                        // 5, 5 and 2.0.
                        case LB_SmartVisionCommon.ImageEnhancementDataType.EdgeEnhancement:
                            FilterName = "emphasize";
                            MaskWidth = Convert.ToInt16(item.MaskWidth);
                            MaskHight = Convert.ToInt16(item.MaskHight);
                            Factor = Convert.ToDouble(item.Factor);
                            ImageEnhancement(grayImage, out ImageEmphasize, FilterName, MaskWidth, MaskHight, Factor);
                            break;
                        case LB_SmartVisionCommon.ImageEnhancementDataType.AutoContrast:
                            FilterName = "equhisto";
                            ImageEnhancement(grayImage, out ImageEmphasize, FilterName, MaskWidth, MaskHight, Factor);
                            break;
                        case LB_SmartVisionCommon.ImageEnhancementDataType.ScaleImageMax:
                            FilterName = "scaleimageMax";
                            ImageEnhancement(grayImage, out ImageEmphasize, FilterName, MaskWidth, MaskHight, Factor);
                            break;
                        // Record types that match no case still run a filter, under the name given
                        // here.
                        default:
                            FilterName = "scaleImageMax";
                            ImageEnhancement(grayImage, out ImageEmphasize, FilterName, MaskWidth, MaskHight, Factor);
                            break;
                    }
                }

                //生成OutputImage
                try
                {
                    // The last filter's result; without filters, the cropped grayscale image.
                    OutputImage = recordImageEnhancementDatas.Count > 0 ? ImageEmphasize.CopyObj(1, -1) : grayImage;
                }
                catch (Exception ex)
                {
                    Msg = "生成OutputImage失败,原因是:" + ex.ToString();
                    Result = false;
                    return;
                }
        
                //超时判断
                if (Msg == "运行超时")
                {
                    Result = false;
                    return;
                }

                Msg = "运行成功";
                Result = true;
            }
            catch (Exception ex)
            {
                // Clears OutputImage so that a failed run leaves no partial result.
                Msg = "运行失败,原因是:" + ex.ToString().TrimEnd();
                OutputImage = null;
                Result = false;
                return;
            }
            finally
            {
                // The finally block runs after every early return, so each failure path adds the
                // empty Segment output.
                if (Result == false)
                {
                    Params.Outputs.Add("Segment", new LB_VisionControls.HSegment());
                }
                bCompleted = true;
                // Only ImageEmphasize is disposed here, because it was created before the try
                // block and exists on every exit path.
                ImageEmphasize?.Dispose();  // 清理资源
            }


        }

    }
}
