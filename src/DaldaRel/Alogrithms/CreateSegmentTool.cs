/*
 * Builds a line segment from two input points and publishes its midpoint, angle, length and the
 * segment itself as outputs. If the flag is set, both points are first mapped through a
 * calibration map chosen by the string key. A display region line is added to the record. Any
 * failure leaves Result false, and the finally block then replaces the outputs with zero defaults
 * and marks the run complete.
 */
using HalconDotNet;
using LB_SmartVisionCommon;
using LB_VisionControls;
using DaldaRel.Alogrithms.Halcon;
using System;

namespace DaldaRel.Alogrithms
{
    public class CreateSegmentTool : TAlgorithm
    {
        /// <summary>
        /// Registers every input and output key with a default, so the keys exist before the first
        /// run.
        /// </summary>
        public CreateSegmentTool()
        {
            strProcessClass = GetType().FullName;
            strProcessName = "创建线段工具";

            Params.Inputs.Add("P1X", 0);
            Params.Inputs.Add("P1Y", 0);
            Params.Inputs.Add("P2X", 0);
            Params.Inputs.Add("P2Y", 0);
            Params.Inputs.Add("畸变关系", "");
            Params.Inputs.Add("是否畸变转换", false);

            Params.Outputs.Add("CenterX", 0.0);
            Params.Outputs.Add("CenterY", 0.0);
            Params.Outputs.Add("Phi", 0.0);
            Params.Outputs.Add("Length", 0.0);
            Params.Outputs.Add("HSegment", new HSegment());
        }

        public override void TAlgorithmMain()
        {
            try
            {
                Record = new ObjectRecord();

                HPoint P1 = new HPoint(Convert.ToDouble(Params.Inputs["P1X"]), Convert.ToDouble(Params.Inputs["P1Y"]),0);
                HPoint P2 = new HPoint(Convert.ToDouble(Params.Inputs["P2X"]), Convert.ToDouble(Params.Inputs["P2Y"]), 0);
                // 判断是否需要畸变转换
                bool needDistortionConversion = Convert.ToBoolean(Params.Inputs["是否畸变转换"]);

                if (needDistortionConversion)
                {
                    // 取图像处理结果
                    string key = Params.Inputs["畸变关系"]?.ToString();

                    // A missing key stops the run before the segment is built. Result is left
                    // false, so the finally block zeroes the outputs.
                    if (!dicHCaltabMaps.ContainsKey(key))
                    {
                        Msg = $"畸变关系{key}不存在";

                        Result = false;
                        AsyncLogHelper.Error( Msg);
                        return;
                    }
                    HCaltabMap hCaltabMap = dicHCaltabMaps[key];
                    // Each endpoint is replaced by its mapped counterpart, so the segment and
                    // every numeric output are in corrected coordinates.
                    hCaltabMap.GetCaltbPoint(P1, out P1);
                    hCaltabMap.GetCaltbPoint(P2, out P2);
                }
                HSegment segment = new HSegment(P1, P2);

                HObject hSegment;
                // The region is built from the raw inputs, not from P1 and P2, with Y passed as
                // row and X as column. For example, P1X=10, P1Y=20, P2X=30, P2Y=40 gives
                // GenRegionLine(20, 10, 40, 30).
                HOperatorSet.GenRegionLine(out hSegment, Convert.ToDouble(Params.Inputs["P1Y"]), Convert.ToDouble(Params.Inputs["P1X"]), Convert.ToDouble(Params.Inputs["P2Y"]), Convert.ToDouble(Params.Inputs["P2X"]));
                Record.AddRecord(hSegment);

                // Each key registered in the constructor is added again, this time with the
                // computed value.
                Params.Outputs.Add("CenterX", segment.MidX);
                Params.Outputs.Add("CenterY", segment.MidY);
                Params.Outputs.Add("Phi", segment.Phi);
                Params.Outputs.Add("Length", segment.Length);
                Params.Outputs.Add("HSegment", segment);

                try
                {
                    OutputImage = InputImage;
                }
                catch (Exception ex)
                {
                    Msg = $"生成OutputImage失败,原因是:{ex.ToString()}";
                    Result = false;
                    AsyncLogHelper.Error( Msg);
                    return;
                }
                // If Msg equals the timeout text, an otherwise completed run is turned into a
                // failure.
                if (Msg == "运行超时")
                {
                    Result = false;
                    return;
                }
                return;
            }
            catch (Exception ex)
            {
                Msg = "运行失败,原因是:" + ex.ToString().TrimEnd();
                OutputImage = null;
                Result = false;
                AsyncLogHelper.Error( Msg);
                return;
            }
            finally
            {
                // bCompleted is set on every exit path, including the early returns and the catch.
                this.bCompleted = true;
                if (!Result)
                {
                    Params.Outputs.Add("CenterX", 0);
                    Params.Outputs.Add("CenterY", 0);
                    Params.Outputs.Add("Phi", 0);
                    Params.Outputs.Add("Length", 0);
                    Params.Outputs.Add("HSegment", new HSegment());
                }
            }
        }
    }
}
