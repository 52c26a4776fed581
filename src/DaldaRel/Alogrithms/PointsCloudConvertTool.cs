/*
 * Converts an input between a depth image (a Halcon HObject) and a point cloud (a Halcon HTuple),
 * choosing the direction from the input and output format parameters set up in the constructor.
 * TAlgorithmMain checks that there is an input, parses both format names into ImageType, and
 * checks that the input's runtime type matches the declared input format. It then converts, or
 * copies when both formats are the same, and publishes the result as the "ConvertImage" output.
 * Every failure path sets Msg and Result = false and logs the error. The finally block adds a null
 * output when the run fails and always sets bCompleted.
 */
using HalconDotNet;
using LB_SmartVisionCommon;
using LB_VisionControls;
using System;

namespace DaldaRel.Alogrithms
{
    public class PointsCloudConvertTool : TAlgorithm
    {

        public PointsCloudConvertTool()
        {
            // The constructor registers three inputs with defaults: depth image in, point cloud
            // out, and post-processing off. Their keys are the ones TAlgorithmMain reads back.
            strProcessClass = "DaldaRel.Alogrithms.PointsCloudConvertTool";
            strProcessName = "点云转换工具";
            Params.Inputs.Add("输入格式", "DeepImage");

            Params.Inputs.Add("输出格式", "PointsCloud");
            Params.Inputs.Add("是否后处理",false);
        }
        /// <summary>
        /// Format names parse into this enum by their member names, so the input and output
        /// parameters must hold "DeepImage" or "PointsCloud".
        /// </summary>
        public enum ImageType
        {
            DeepImage,
            PointsCloud
        }

        public override void TAlgorithmMain()
        {
            try
            {
                if (InputImage == null)
                {
                    Msg = "输入图片为空";
                    Result = false;
                    AsyncLogHelper.Error(Msg);
                    return;
                }
                Record = new ObjectRecord(null);
                // Convert.ToBoolean throws on a value it cannot convert, and the outer catch turns
                // that into a failed run. The flag is read here but not used further in this
                // method.
                bool isPostTreat = Convert.ToBoolean(Params.Inputs["是否后处理"]);
                // Enum.TryParse is case-sensitive here and also accepts numeric text. For example,
                // "5" parses successfully to an unnamed value, which then reaches the default
                // branch of the switch below.
                if (!Enum.TryParse(ProcessParams.ConvertToString(Params.Inputs["输入格式"]), out ImageType inputType))
                {
                    Msg = "输入格式不存在";
                    Result = false;
                    AsyncLogHelper.Error(Msg);
                    return;
                }

                if (!Enum.TryParse(ProcessParams.ConvertToString(Params.Inputs["输出格式"]), out ImageType outputType))
                {
                    Msg = "输出格式不存在";
                    Result = false;
                    AsyncLogHelper.Error(Msg);
                    return;
                }
                switch (inputType)
                {
                    case ImageType.DeepImage:
                        // The pattern match both checks the input's type and binds it, so a point
                        // cloud passed in where a depth image is declared falls to the else
                        // branch.
                        if (InputImage is HObject inputDeepImage)
                        {
                            switch (outputType)
                            {
                                case ImageType.DeepImage:
                                    // CopyObj(1, -1) copies all objects starting from the first,
                                    // so the output does not share the input object.
                                    OutputImage = inputDeepImage.CopyObj(1, -1);
                                    break;
                                case ImageType.PointsCloud:
                                    DeepImage2PointsCloud(inputDeepImage, out HTuple pointsCloud, 1, 1, 1, 0, 0, 0, 180, 0.8);
                                    OutputImage = pointsCloud;
                                    break;
                                default:
                                    Msg = "不支持的输出格式";
                                    Result = false;
                                    AsyncLogHelper.Error(Msg);
                                    return;

                            }
                        }
                        else
                        {
                            Msg = $"输入图片格式为{InputImage.GetType().ToString()},不是HObject深度图格式";
                            Result = false;
                            AsyncLogHelper.Error(Msg);
                            return;
                        }
                        break;
                    case ImageType.PointsCloud:
                        if (InputImage is HTuple inputPointsCloud)
                        {
                            switch (outputType)
                            {
                                case ImageType.DeepImage:
                                    PointsCloud2DeepImage(inputPointsCloud, out HObject depthImage, 1);
                                    OutputImage = depthImage;
                                    break;
                                case ImageType.PointsCloud:
                                    // Clone gives the output its own tuple instead of a reference
                                    // to the input.
                                    OutputImage = inputPointsCloud.Clone();
                                    break;
                                default:
                                    Msg = "不支持的输出格式";
                                    Result = false;
                                    AsyncLogHelper.Error(Msg);
                                    return;

                            }
                        }
                        else
                        {
                            Msg = $"输入图片格式为{InputImage.GetType().ToString()},不是HTuple点云图格式";
                            Result = false;
                            AsyncLogHelper.Error(Msg);
                            return;
                        }
                        break;
                    default:
                        Msg = "不支持的输入格式";
                        Result = false;
                        AsyncLogHelper.Error(Msg);
                        return;

                }
                #region 生成输出参数
                try
                {
                    Params.Outputs.Add("ConvertImage", OutputImage);
                }
                catch (Exception ex)
                {
                    Msg = "生成OutputImage失败,原因是:" + ex.ToString();
                    Result = false;
                    AsyncLogHelper.Error(Msg);
                    return;
                }
                #endregion
                // If Msg already holds the timeout text, the run stays failed rather than being
                // overwritten with the success message.
                if(Msg == "运行超时")
                {
                    Result = false;
                }
                else
                {
                    Msg = "运行成功";
                    Result = true;
                }
                return;
            }
            catch (Exception e)
            {
                Msg = "运行失败,原因是:" + e.ToString().TrimEnd();
                // OutputImage is cleared so that a partly converted result is not left behind
                // after an exception.
                OutputImage = null;
                Result = false;
                AsyncLogHelper.Error(Msg);
                return;
            }
            finally
            {
                // A successful run has already added "ConvertImage" inside the try block, so only
                // failed runs add a null entry here.
                if (!Result)
                {
                    Params.Outputs.Add("ConvertImage", null);
                }

                // This runs on every path, including the early returns, so the completion flag is
                // always set.
                bCompleted = true;
            }
        }


    }
}
