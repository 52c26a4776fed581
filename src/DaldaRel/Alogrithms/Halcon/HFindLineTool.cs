/*
 * Fits a straight line to edge points found along a segment ROI in a HALCON image, as one step in
 * a pipeline of algorithms. The constructor registers the tunable inputs and the output slots
 * under fixed keys. TAlgorithmMain reads them back and checks the input image and ROI. It reduces
 * the image to one channel, shifts the ROI by the fixture offset and passes everything to Rake to
 * collect edge points. Those points go through pts_to_best_line, and the fitted end points give
 * the center, angle and segment written to Params.Outputs. Msg and Result report every outcome,
 * and bCompleted marks the end of a run.
 */
using HalconDotNet;
using LB_VisionControls;
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace DaldaRel.Alogrithms.Halcon
{
    public class HFindLineTool : TAlgorithm
    {
        /// <summary>
        /// Defaults are stored under the same keys that TAlgorithmMain reads back, so renaming a
        /// key here means changing it there too.
        /// </summary>
        public HFindLineTool()
        {
            strProcessClass = this.GetType().ToString();
            strProcessName = "Halcon2D_找线工具";
            Params.Inputs.Add("卡尺数量", 6);

            Params.Inputs.Add("卡尺长度", 30);
            Params.Inputs.Add("卡尺宽度", 10);
            Params.Inputs.Add("过滤一半像素", 2);
            Params.Inputs.Add("对比度阈值", 5);
            // These strings are parsed into Transition and Selector with a case-sensitive
            // TryParse, so they must spell a member name exactly.
            Params.Inputs.Add("极性", "Ignore");
            Params.Inputs.Add("边缘位置", "Best");
            Params.Inputs.Add("忽略点数", 0);
            Params.Outputs.Add("X", new List<double>());
            Params.Outputs.Add("Y", new List<double>());
            Params.Outputs.Add("CenterX", 0d);
            Params.Outputs.Add("CenterY", 0d);
            Params.Outputs.Add("Phi", 0d);
            Params.Outputs.Add("Angle", 0d);
            Params.Outputs.Add("Count", 0);
            Params.Outputs.Add("HSegment", new HSegment());
            // Default search segment in image coordinates, before the fixture offset is added.
            Params.ROI = new HSegment(0d, 0d, 250d, 250d);

        }
        public override void TAlgorithmMain()
        {
            // region and lineContour start as empty objects, so the finally block can dispose
            // region even when the run returns before Rake fills it.
            HObject region;
            HOperatorSet.GenEmptyObj(out region);
            HObject lineContour;
            HOperatorSet.GenEmptyObj(out lineContour);
            try
            {
                if (InputImage == null)
                {
                    Msg = "输入图片为空";
                    Result = false;
                    return;
                }
                if (InputImage is not HObject)
                {
                    Msg = "输入图片格式不为HObject";
                    Result = false;
                    return;
                }
                if (Params.ROI is not HSegment)
                {
                    Msg = "ROI类型错误,必须为HSegment类型";
                    Result = false;
                    return;
                }

                if (InputImage is not HObject)
                {
                    Msg = $"输入图片类型错误,必须为HObject类型";
                    Result = false;
                    return;
                }

                //复制InputImage

                HObject copyImage = (InputImage as HObject)?.CopyObj(1, -1);
                // A new record is created on each run before the fitted contour is added to it.
                Record = new ObjectRecord(null);
                HObject destimage = copyImage;
                HTuple channels = new HTuple();
                using (new HDevDisposeHelper())
                {
                    try
                    {
                        HOperatorSet.CountChannels(destimage, out channels);
                        // Rgb1ToGray returns a new object in destimage, so the copy is no longer
                        // referenced and is disposed. The second channel count rejects anything
                        // that is still not single-channel.
                        if (channels.TupleInt() != 1)
                        {
                            HOperatorSet.Rgb1ToGray(destimage, out destimage);
                            copyImage.Dispose();
                        }
                        HOperatorSet.CountChannels(destimage, out channels);
                        if (channels.TupleInt() != 1)
                        {

                            HOperatorSet.Rgb1ToGray(destimage, out destimage);
                            Msg = $"输入图片不为灰度图";
                            Result = false;
                            return;
                        }
                    }
                    catch
                    {
                        Msg = $"输入图片不为灰度图且转换失败";
                        Result = false;
                        return;
                    }
                }

                // Convert.ToInt16 throws OverflowException for values outside the 16-bit range
                // (for example 40000). The exception reaches the outer catch and the run is marked
                // as failed.
                int count = Convert.ToInt16(Params.Inputs["卡尺数量"]);
                double length = Convert.ToDouble(Params.Inputs["卡尺长度"]);
                double width = Convert.ToDouble(Params.Inputs["卡尺宽度"]);
                int half = Convert.ToInt16(Params.Inputs["过滤一半像素"]);
                int threshold = Convert.ToInt16(Params.Inputs["对比度阈值"]);
                int ignorenum = Convert.ToInt16(Params.Inputs["忽略点数"]);
                // If the text fails to parse, the enum keeps its default value rather than the
                // registered one. Any value not matched in the switch falls to "ignore".
                Enum.TryParse(Params.Inputs["极性"]?.ToString(), out Transition transition);
                string strTransition = "ignore";
                switch (transition)
                {
                    case Transition.Positive:
                        strTransition = "positive";
                        break;
                    case Transition.Negative:
                        strTransition = "negative";
                        break;
                    case Transition.Ignore:
                    default:
                        strTransition = "ignore";
                        break;
                }
                Enum.TryParse(Params.Inputs["边缘位置"]?.ToString(), out Selector selector);
                string strSelector = "best";
                switch (selector)
                {
                    case Selector.First:
                        strSelector = "first";
                        break;
                    case Selector.Last:
                        strSelector = "last";
                        break;
                    case Selector.Best:
                    default:
                        strSelector = "best";
                        break;
                }
                // The fixture offset moves the ROI with a located part: an ROI that begins at
                // (0,0) with a fixture at row 20, column 30 starts at row 20, column 30.
                double beginRow = Convert.ToDouble(((HSegment)Params.ROI).BeginRow + Params.Fixture.Row);
                double beginCol = Convert.ToDouble(((HSegment)Params.ROI).BeginColumn + Params.Fixture.Column);
                double endRow = Convert.ToDouble(((HSegment)Params.ROI).EndRow + Params.Fixture.Row);
                double endCol = Convert.ToDouble(((HSegment)Params.ROI).EndColumn + Params.Fixture.Column);
                // Rake receives the caliper settings and the shifted segment and returns the edge
                // rows and columns. Its region output is disposed in finally.
                TAlgorithm.Rake(destimage, out region, count, length, width, half, threshold, strTransition, strSelector, beginRow, beginCol, endRow, endCol, out HTuple edgeRows, out HTuple edgeCols);
                List<double> X = new List<double>();
                List<double> Y = new List<double>();
                double CenterX = 0d;
                double CenterY = 0d;
                double Phi = 0d;
                HSegment hSegment = new HSegment();
                // Rows become Y and columns become X, so X[i] and Y[i] describe the same edge
                // point. Fitting needs at least three points. With fewer, destimage is disposed
                // because it will not become OutputImage.
                if (edgeRows.Type != HTupleType.EMPTY && edgeRows.Length > 0)
                {
                    for (int i = 0; i < edgeRows.Length; i++)
                    {
                        Y.Add(edgeRows[i].D);
                        X.Add(edgeCols[i].D);
                    }
                    if (X.Count < 3)
                    {
                        Msg = $"找线失败";
                        Result = false;
                        destimage.Dispose();
                        return;
                    }
                    // ignorenum is passed to the fit together with every edge point. row1/col1 and
                    // row2/col2 are the end points of the fitted line.
                    TAlgorithm.pts_to_best_line(out lineContour, edgeRows, edgeCols, ignorenum, out HTuple row1, out HTuple col1, out HTuple row2, out HTuple col2);
                    Record.AddXld(lineContour, true);
                    // The center is the midpoint of the fitted end points: (col 0, row 100) and
                    // (col 100, row 0) give CenterX 50 and CenterY 50.
                    CenterX = (col2.D + col1.D) / 2;
                    CenterY = (row2.D + row1.D) / 2;
                    HOperatorSet.AngleLx(row1, col1, row2, col2, out HTuple phi);
                    Phi = phi;
                    // Columns are passed before rows here.
                    hSegment = new HSegment(col1.D, row1.D, col2.D, row2.D);
                }
                else
                {
                    Msg = $"找线失败";
                    Result = false;
                    destimage.Dispose();
                    return;
                }
                Params.Outputs["X"] = X;
                Params.Outputs["Y"] = Y;
                Params.Outputs["CenterX"] = CenterX;
                Params.Outputs["CenterY"] = CenterY;
                Params.Outputs["Phi"] = Phi;
                // Phi is in radians and Angle is the same value in degrees, so a Phi of 0.785
                // gives about 45.
                Params.Outputs["Angle"] = (Phi * 180 / Math.PI);
                Params.Outputs["Count"] = X.Count;
                Params.Outputs["HSegment"] = hSegment;
                try
                {
                    // On success destimage becomes OutputImage instead of being disposed.
                    OutputImage = destimage;
                }
                catch (Exception e)
                {
                    Msg = $"生成OutputImage失败,原因是:{e.ToString()}";
                    Result = false;
                    return;
                }
                // If Msg already holds the timeout text when the work finishes, the run is
                // reported as failed even though the outputs were written.
                if (Msg == "运行超时")
                {
                    Result = false;
                    return;
                }
                Msg = "运行成功";
                Result = true;
                return;
            }
            catch (Exception x)
            {
                // Any exception lands here, including a conversion overflow or a HALCON operator
                // error, and OutputImage is cleared.
                Msg = $"运行失败,原因是:{x.ToString().TrimEnd()}";
                OutputImage = null;
                Result = false;
                return;
            }
            finally
            {
                if (!Result)
                {
                    Params.Outputs.Add("X", new List<double>());
                    Params.Outputs.Add("Y", new List<double>());
                    Params.Outputs.Add("CenterX", 0d);
                    Params.Outputs.Add("CenterY", 0d);
                    Params.Outputs.Add("Phi", 0d);
                    Params.Outputs.Add("Angle", 0d);
                    Params.Outputs.Add("Count", 0);
                    Params.Outputs.Add("HSegment", new HSegment());
                }
                // The finally block also runs after every early return, so each path sets
                // bCompleted and disposes region.
                bCompleted = true;
                region.Dispose();
            }
        }

    }
}
