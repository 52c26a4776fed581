/*
 * Fits an arc to edge points found by calipers placed along an elliptical ROI in an image. The
 * constructor registers default inputs, output slots and a half-ellipse ROI. TAlgorithmMain checks
 * the image and ROI, turns a copy of the image into one-channel gray, maps the polarity and
 * edge-position inputs to Halcon strings, and passes them with the ROI geometry to
 * TAlgorithm.RakeEllipse. When at least three points come back, TAlgorithm.pts_to_best_circle
 * turns them into the center, radius and phi range that fill the outputs, and the finally block
 * resets the outputs when the run fails.
 */
using HalconDotNet;
using LB_VisionControls;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DaldaRel.Alogrithms.Halcon
{
    /// <summary>
    /// A TAlgorithm step whose caller fills InputImage and Params.ROI, runs TAlgorithmMain, then
    /// reads Result, Msg, OutputImage, Record and Params.Outputs.
    /// </summary>
    public class HFindEllipseTool : TAlgorithm
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public HFindEllipseTool()
        {
            this.strProcessClass = "DaldaRel.Alogrithms.Halcon.HFindEllipseTool";
            this.strProcessName = "Halcon2D_找弧工具";

            // The keys registered here are the exact strings TAlgorithmMain reads back, so
            // renaming one here means renaming it there too.
            this.Params.Inputs.Add("卡尺数量", 6);
            this.Params.Inputs.Add("卡尺长度", 30);
            this.Params.Inputs.Add("卡尺宽度", 10);
            this.Params.Inputs.Add("过滤一半像素", 2);
            this.Params.Inputs.Add("对比度阈值", 5);
            // Polarity and edge position are stored as enum names, not values, because
            // TAlgorithmMain parses them back with Enum.TryParse.
            this.Params.Inputs.Add("极性", Transition.Ignore.ToString());
            this.Params.Inputs.Add("边缘位置", Selector.Best.ToString());
            this.Params.Inputs.Add("忽略点数", 0);
            // X holds caliper columns and Y holds caliper rows, each point at the same index in
            // both lists.
            this.Params.Outputs.Add("X", new List<double>());
            this.Params.Outputs.Add("Y", new List<double>());
            this.Params.Outputs.Add("CenterX", 0d);
            this.Params.Outputs.Add("CenterY", 0d);
            this.Params.Outputs.Add("StartPhi", 0d);
            this.Params.Outputs.Add("StartAngle", 0d);
            this.Params.Outputs.Add("EndPhi", 0d);
            this.Params.Outputs.Add("EndAngle", 0d);
            this.Params.Outputs.Add("Phi", 0d);
            this.Params.Outputs.Add("Angle", 0d);
            this.Params.Outputs.Add("Count", 0);
            this.Params.Outputs.Add("Radius", 0d);
            this.Params.Outputs.Add("Ellipse", new HEllipse());
            // Given the argument order used when building the result ellipse, this default ROI
            // sits at 0,0 with both radii 250 and spans phi 0 to π, which is a half ellipse.
            this.Params.ROI = new HEllipse(0, 0, 0, 250, 250, 0, Math.PI);
        }

        /// <summary>
        /// 主算法
        /// </summary>
        public override void TAlgorithmMain()
        {
            // Both objects start empty so the later Dispose calls, including the one in finally,
            // have a valid object even if the run returns early.
            HObject RakeRegion, RakeContour;
            HOperatorSet.GenEmptyObj(out RakeRegion);
            HOperatorSet.GenEmptyObj(out RakeContour);
            try
            {
                #region 检查输入
                if (InputImage == null)
                {
                    Msg = "输入图片为空";
                    Result = false;
                    return;
                }

                if ((InputImage is HObject) == false)
                {
                    Msg = "输入图片格式不为HObject";
                    Result = false;
                    return;
                }

                if ((Params.ROI is HEllipse) == false)
                {
                    Msg = "ROI类型错误,必须为HEllipse类型";
                    Result = false;
                    return;
                }

                if ((InputImage is HObject) == false)
                {
                    Msg = "输入图片类型错误,必须为HObject类型";
                    Result = false;
                    return;
                }
                #endregion

                #region 主算法
                // A full copy (objects 1 through -1), so disposing the working image never frees
                // the caller's input.
                HObject inputCopy = ((HObject)this.InputImage)?.CopyObj(1, -1);
                Record = new ObjectRecord(null); // 结果初始化
                HObject hoVisImage = inputCopy;

                #region 1、检查图片通道数量
                HTuple hv_nChannels = new HTuple();
                HDevDisposeHelper Dh = new HDevDisposeHelper();
                try
                {
                    HOperatorSet.CountChannels(hoVisImage, out hv_nChannels);
                    // A color image is turned to gray on the working copy. The count is then
                    // checked again, and a result that still has more than one channel ends the
                    // run.
                    if (hv_nChannels.TupleInt() != 1)
                    {
                        HOperatorSet.Rgb1ToGray(hoVisImage, out hoVisImage);
                        inputCopy.Dispose();
                    }

                    HOperatorSet.CountChannels(hoVisImage, out hv_nChannels);
                    if (hv_nChannels.TupleInt() != 1)
                    {
                        HOperatorSet.Rgb1ToGray(hoVisImage, out hoVisImage);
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
                finally { Dh.Dispose(); }

                #endregion

                #region 2、参数解析，算法主体
                // Convert.ToInt16 throws OverflowException for values outside the short range. The
                // outer catch turns that into a failed run.
                int fRakeDetectNr = Convert.ToInt16(Params.Inputs["卡尺数量"]);
                double fRakeDetectLength = Convert.ToDouble(Params.Inputs["卡尺长度"]);
                double fRakeDetectWidth = Convert.ToDouble(Params.Inputs["卡尺宽度"]);
                int fHalfRakeDetectWidth = Convert.ToInt16(Params.Inputs["过滤一半像素"]);
                int fRakeDetectSensitivity = Convert.ToInt16(Params.Inputs["对比度阈值"]);
                int fCutDotNumber = Convert.ToInt16(Params.Inputs["忽略点数"]);
                // For example, the input "Negative" parses to Transition.Negative and gives
                // "negative". Any member other than Positive or Negative falls to "ignore".
                Enum.TryParse(Params.Inputs["极性"]?.ToString(), out Transition finalTransition);
                string hvTransition = "ignore";
                switch (finalTransition)
                {
                    case Transition.Positive:
                        hvTransition = "positive";
                        break;
                    case Transition.Negative:
                        hvTransition = "negative";
                        break;
                    case Transition.Ignore:
                    default:
                        hvTransition = "ignore";
                        break;
                }
                Enum.TryParse(Params.Inputs["边缘位置"]?.ToString(), out Selector finalSelector);
                //卡尺选中的边缘点类型
                string hvSelect = "best";
                switch (finalSelector)
                {
                    //卡尺选中的边缘点类型-第一个点
                    case Selector.First:
                        hvSelect = "first";
                        break;
                    //卡尺选中的边缘点类型-最后一个点
                    case Selector.Last:
                        hvSelect = "last";
                        break;
                    //卡尺选中的边缘点类型-最佳点（默认最佳点）
                    case Selector.Best:
                    default:
                        hvSelect = "best";
                        break;
                }

                // Halcon works in row and column, so the ROI's Y goes in as the row and X as the
                // column, followed by both radii and the phi range the calipers are spread across.
                TAlgorithm.RakeEllipse(hoVisImage, out RakeRegion, fRakeDetectNr, fRakeDetectLength, fRakeDetectWidth, fHalfRakeDetectWidth, fRakeDetectSensitivity, hvTransition, hvSelect,
                    Convert.ToDouble(((HEllipse)Params.ROI).Y)
                    , Convert.ToDouble(((HEllipse)Params.ROI).X)
                    , Convert.ToDouble(((HEllipse)Params.ROI).Radius1)
                    , Convert.ToDouble(((HEllipse)Params.ROI).Radius2)
                    , Convert.ToDouble(((HEllipse)Params.ROI).StartPhi)
                    , Convert.ToDouble(((HEllipse)Params.ROI).EndPhi), out var hv_MeasureRowE, out var hv_MeasureColumnE);

                List<double> MeasureRowE = new List<double>();
                List<double> MeasureColumnE = new List<double>();

                double CenterX = 0, CenterY = 0, StartPhi = 0, EndPhi = 0, Angle = 0, Radius = 0;
                HEllipse Ellipse = new HEllipse();
                // An empty tuple means no caliper found an edge, so the run fails before any fit
                // is tried.
                if (hv_MeasureRowE.Type != HTupleType.EMPTY && hv_MeasureRowE.Length > 0)//找点成功
                {
                    for (int i = 0; i < hv_MeasureRowE.Length; i++)
                    {
                        MeasureRowE.Add(hv_MeasureRowE[i].D);
                        MeasureColumnE.Add(hv_MeasureColumnE[i].D);
                    }
                    // Three points are the fewest that fix a circle, so fewer than that counts as
                    // a failure. fCutDotNumber is passed on to the fit as the number of points to
                    // ignore.
                    if (MeasureRowE.Count >= 3)
                    {
                        TAlgorithm.pts_to_best_circle(out RakeContour, hv_MeasureRowE,
                            hv_MeasureColumnE, fCutDotNumber, out var hv_Row, out var hv_Column, out var hv_Radius, out var hv_StartPhi, out var hv_EndPhi, out _, out _);

                        // The fitted contour goes into Record so it can be drawn with the result.
                        Record.AddXld(RakeContour, true);
                        CenterX = hv_Column.D;
                        CenterY = hv_Row.D;
                        StartPhi = hv_StartPhi.D;
                        EndPhi = hv_EndPhi.D;
                        Radius = hv_Radius.D;
                        // The angle of the line from the first measured point to the last. For
                        // example, a first point at row 100, column 100 and a last point at row
                        // 100, column 200 give 0.
                        HOperatorSet.AngleLx(MeasureRowE[0], MeasureColumnE[0], MeasureRowE[MeasureRowE.Count - 1], MeasureColumnE[MeasureColumnE.Count - 1], out var hv_Angle);
                        Angle = hv_Angle;
                        // The fitted circle is stored as an ellipse whose two radii are equal,
                        // rotated by the chord angle, with X taken from the column and Y from the
                        // row.
                        Ellipse = new HEllipse(CenterX, CenterY, Angle, Radius, Radius, StartPhi, EndPhi);
                    }
                    else
                    {
                        Msg = "找弧失败";
                        Result = false;
                        hoVisImage.Dispose();
                        RakeContour.Dispose();
                        return;
                    }
                }
                else
                {
                    Msg = "找弧失败";
                    Result = false;
                    hoVisImage.Dispose();
                    RakeContour.Dispose();
                    return;
                }

                // Rows and columns are written as Y and X here, matching the CenterX and CenterY
                // mapping above.
                Params.Outputs["X"] = MeasureColumnE;
                Params.Outputs["Y"] = MeasureRowE;
                Params.Outputs.Add("CenterX", CenterX);
                Params.Outputs.Add("CenterY", CenterY);
                Params.Outputs.Add("StartPhi", StartPhi);
                // Degree copies sit next to the radian values. For example, a StartPhi of π/2
                // gives a StartAngle of 90.
                Params.Outputs.Add("StartAngle", StartPhi * 180 / Math.PI);
                Params.Outputs.Add("EndPhi", EndPhi);
                Params.Outputs.Add("EndAngle", EndPhi * 180 / Math.PI);
                Params.Outputs.Add("Phi", Angle);
                Params.Outputs.Add("Angle", Angle * 180 / Math.PI);
                Params.Outputs.Add("Count", MeasureColumnE.Count);
                Params.Outputs.Add("Radius", Radius);
                Params.Outputs["Ellipse"] = Ellipse;
                #endregion

                #region 生成返回图片结果
                try
                {
                    // The output is the gray working image, which is the input copy when no
                    // conversion was needed.
                    OutputImage = hoVisImage;
                }
                catch (Exception e)
                {
                    Msg = "生成OutputImage失败,原因是:" + e;
                    Result = false;
                    return;
                }
                #endregion
                // If Msg already holds the timeout message by this point, the run is reported as
                // failed and not as a success.
                if (Msg == "运行超时")
                {
                    Result = false;
                    return;
                }

                Msg = "运行成功";
                Result = true;
                return;
                #endregion
            }
            catch (Exception e)
            {
                // Any exception not handled above lands here. The full exception text goes into
                // Msg and the output image is cleared.
                Msg = "运行失败,原因是:" + e.ToString().TrimEnd();
                OutputImage = null;
                Result = false;
                return;
            }
            finally
            {
                // The finally block runs on every return, including the early input checks. A
                // failed run therefore always leaves the default values in the outputs rather than
                // results from an earlier run.
                if (Result == false)
                {
                    Params.Outputs.Add("X", new List<double>());
                    Params.Outputs.Add("Y", new List<double>());
                    Params.Outputs.Add("CenterX", 0d);
                    Params.Outputs.Add("CenterY", 0d);
                    Params.Outputs.Add("StartPhi", 0d);
                    Params.Outputs.Add("StartAngle", 0d);
                    Params.Outputs.Add("EndPhi", 0d);
                    Params.Outputs.Add("EndAngle", 0d);
                    Params.Outputs.Add("Phi", 0d);
                    Params.Outputs.Add("Angle", 0d);
                    Params.Outputs.Add("Count", 0);
                    Params.Outputs.Add("Radius", 0d);
                    Params.Outputs.Add("Ellipse", new HEllipse());
                }
                // bCompleted is set whether the run succeeded or not.
                this.bCompleted = true;
                RakeRegion.Dispose();
            }

        }
    }
}
