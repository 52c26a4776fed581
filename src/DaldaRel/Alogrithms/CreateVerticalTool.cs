/*
 * Drops a perpendicular from an input point onto an input segment and publishes the foot point and
 * the resulting perpendicular segment. The foot is computed in raw coordinates using
 * single-precision OpenCV points. Only afterwards are the point and foot optionally mapped through
 * a calibration map chosen by key, so the outputs are in corrected coordinates while the recorded
 * line stays raw. Failures set Result false, and the finally block then resets every output to
 * zero defaults and marks the run complete.
 */
using HalconDotNet;
using LB_VisionControls;
using DaldaRel.Alogrithms.Halcon;
using OpenCvSharp;
using System;

namespace DaldaRel.Alogrithms
{
    public class CreateVerticalTool : TAlgorithm
    {
        /// <summary>
        /// The output keys are the segment tool's set plus FeetX and FeetY for the foot point.
        /// </summary>
        public CreateVerticalTool()
        {
            strProcessClass = GetType().FullName;
            strProcessName = "创建垂线工具";

            Params.Inputs.Add("X", 0);
            Params.Inputs.Add("Y", 0);
            Params.Inputs.Add("HSegment", new HSegment());
            Params.Inputs.Add("畸变关系", "");
            Params.Inputs.Add("是否畸变转换", false);

            Params.Outputs.Add("FeetX", 0.0);
            Params.Outputs.Add("FeetY", 0.0);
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

                HPoint feetPoint;
                // The point is read before the segment is checked, so a non-numeric X or Y throws
                // into the outer catch.
                HPoint point = new HPoint(Convert.ToDouble(Params.Inputs["X"]), Convert.ToDouble(Params.Inputs["Y"]),0);
                HSegment inputsegment;
                object input = Params.Inputs["HSegment"];
                // Only an object of type HSegment is accepted. Any other value, including null,
                // ends the run with Result false before any computed output is written.
                if (input is HSegment)
                {
                    inputsegment = (HSegment)input;
                    // Coordinates are narrowed to float for Point2f, so only about seven
                    // significant digits survive; for example, 1234.56789 becomes roughly
                    // 1234.5679.
                    Point2f pointf = new Point2f(Convert.ToSingle(point.X), Convert.ToSingle(point.Y));
                    Point2f P1 = new Point2f(Convert.ToSingle(inputsegment.StartX), Convert.ToSingle(inputsegment.StartY));
                    Point2f P2 = new Point2f(Convert.ToSingle(inputsegment.EndX), Convert.ToSingle(inputsegment.EndY));
                    // CalculateFootPoint takes the point first, then the segment's start and end.
                    Point2f feetf = CalculateFootPoint(pointf, P1, P2);
                    feetPoint = new HPoint(feetf.X, feetf.Y, 0);
                    HObject hSegment;
                    // The drawn line joins the raw point and foot in row-then-column order,
                    // before any distortion correction is applied.
                    HOperatorSet.GenRegionLine(out hSegment, point.Row, point.Column, feetPoint.Row, feetPoint.Column);
                    Record.AddXld(hSegment);
                }
                else
                {
                    Msg = $"HSegment不存在";

                    Result = false;
                    return;
                }

                // 判断是否需要畸变转换
                bool needDistortionConversion = Convert.ToBoolean(Params.Inputs["是否畸变转换"]);

                if (needDistortionConversion)
                {
                    // 取图像处理结果
                    string key = Params.Inputs["畸变关系"]?.ToString();

                    // A missing key ends the run after the line has already been recorded. Result
                    // is left false, so the outputs are zeroed.
                    if (!dicHCaltabMaps.ContainsKey(key))
                    {
                        Msg = $"畸变关系{key}不存在";

                        Result = false;

                        return;
                    }
                    HCaltabMap hCaltabMap = dicHCaltabMaps[key];
                    // Both ends of the perpendicular are mapped, but the foot was found before
                    // mapping. It is therefore the mapped image of the raw foot, not a foot
                    // recomputed in corrected space.
                    hCaltabMap.GetCaltbPoint(point, out point);
                    hCaltabMap.GetCaltbPoint(feetPoint, out feetPoint);
                }
                // The foot outputs are written before the segment is built. CenterX and CenterY
                // come from the segment's X and Y members.
                Params.Outputs.Add("FeetX", feetPoint.X);
                Params.Outputs.Add("FeetY", feetPoint.Y);
                HSegment vertical = new HSegment(point, feetPoint);
                Params.Outputs.Add("CenterX", vertical.X);
                Params.Outputs.Add("CenterY", vertical.Y);
                Params.Outputs.Add("Phi", vertical.Phi);
                Params.Outputs.Add("Length", vertical.Length);
                Params.Outputs.Add("HSegment", vertical);

                try
                {
                    OutputImage = InputImage;
                }
                catch (Exception ex)
                {
                    Msg = $"生成OutputImage失败,原因是:{ex.ToString()}";
                    Result = false;
                    return;
                }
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
                return;
            }
            finally
            {
                // Runs on every exit, so a failure anywhere leaves all seven outputs at zero or an
                // empty segment.
                this.bCompleted = true;
                if (!Result)
                {
                    Params.Outputs.Add("FeetX", 0.0);
                    Params.Outputs.Add("FeetY", 0.0);
                    Params.Outputs.Add("CenterX", 0.0);
                    Params.Outputs.Add("CenterY", 0.0);
                    Params.Outputs.Add("Phi", 0.0);
                    Params.Outputs.Add("Length", 0.0);
                    Params.Outputs.Add("HSegment", new HSegment());
                }
            }
        }

    }
}
