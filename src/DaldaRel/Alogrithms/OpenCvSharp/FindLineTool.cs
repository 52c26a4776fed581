/*
 * Finds a straight edge in a grayscale image with a row of calipers placed along a user-set
 * segment, and reports the line's points, center, angle and end segment. TAlgorithmMain turns the
 * input into a single-channel Mat, shifts the ROI segment by the fixture offset, and calls
 * DetectEdgePoints. DetectEdgesAlongLineWithCaliper spaces the calipers along the segment.
 * DetectEdgesAlongLine cuts one intensity profile across the line per pixel step,
 * FindEdgesInProfile keeps at most one gradient edge per profile by polarity and position rule,
 * and RefineEdgePosition moves that edge to subpixel precision. The collected points go to a
 * Halcon line fit whose endpoints give the outputs, while FitLineToPoints and FitLineFallback
 * build a LineSegment from the same points with OpenCV.
 */
using HalconDotNet;
using LB_VisionControls;
using Newtonsoft.Json.Linq;
using OpenCvSharp;
using OpenCvSharp.Extensions;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Point = OpenCvSharp.Point;


namespace DaldaRel.Alogrithms.OpenCvSharp
{
    /// <summary>
    /// Inputs are looked up by key on every run, in TAlgorithmMain and again in DetectEdgePoints,
    /// so the keys added in the constructor must match those lookups exactly.
    /// </summary>
    public class FindLineTool:TAlgorithm
    {

        /// <summary>
        /// Result of FitLineToPoints or FitLineFallback: the endpoints span the points' projections
        /// onto the line plus an extension at each end, (Vx, Vy) is the unit direction, and
        /// EdgePoints is the list the line was fitted to.
        /// </summary>
        public class LineSegment
        {
            public Point2f StartPoint { get; set; }
            public Point2f EndPoint { get; set; }
            public List<Point2f> EdgePoints { get; set; }
            public float Vx { get; set; }
            public float Vy { get; set; }
            public float Score { get; set; }
            public int RegionIndex { get; set; }
            /// <summary>
            /// Euclidean distance between the endpoints, e.g. (0,0) to (3,4) gives 5.
            /// </summary>
            public double Length => Math.Sqrt(Math.Pow(EndPoint.X - StartPoint.X, 2) + Math.Pow(EndPoint.Y - StartPoint.Y, 2));
            /// <summary>
            /// Direction in degrees from Atan2, in the range -180 to 180; (0,1) gives 90, and a
            /// reversed direction differs by 180.
            /// </summary>
            public double Angle => Math.Atan2(Vy, Vx) * 180 / Math.PI;
            public LineSegment()
            {

            }
            /// <summary>
            /// EdgePoints stores the reference to the caller's list, so later changes to that list
            /// show up here.
            /// </summary>
            public LineSegment(Point2f start, Point2f end, float vx, float vy, List<Point2f> edgePoints)
            {
                StartPoint = start;
                EndPoint = end;
                Vx = vx;
                Vy = vy;
                EdgePoints = edgePoints;
            }
        }

        /// <summary>
        /// Values are converted with Convert when the tool runs, so string inputs also work. The
        /// default ROI is a segment from (0,0) to (250,250), which TAlgorithmMain reads as begin
        /// and end row and column.
        /// </summary>
        public FindLineTool()
        {
            strProcessClass = "DaldaRel.Alogrithms.OpenCvSharp.FindLineTool";
            strProcessName = "OpenCvSharp_找线工具";
            Params.Inputs.Add("卡尺数量", 6);
            Params.Inputs.Add("卡尺长度", 30);
            Params.Inputs.Add("卡尺宽度", 10);
            Params.Inputs.Add("过滤一半像素", 2);
            Params.Inputs.Add("对比度阈值", 5);
            // Polarity and edge position are parsed with Enum.TryParse against Transition and
            // Selector, which is case-sensitive: "Positive" or "Best" match, while lower-case
            // words fail and fall back to Ignore and Best.
            Params.Inputs.Add("极性", "Ignore"); // positive, negative, ignore
            Params.Inputs.Add("边缘位置", "Best"); // first, last, best
            Params.Inputs.Add("忽略点数", 0);
            // Output defaults; the finally block of TAlgorithmMain adds these same keys again when
            // a run fails.
            Params.Outputs.Add("X", new List<double>());
            Params.Outputs.Add("Y", new List<double>());
            Params.Outputs.Add("CenterX", (double)0);
            Params.Outputs.Add("CenterY", (double)0);
            Params.Outputs.Add("Phi", 0.0);
            Params.Outputs.Add("Angle", 0.0);
            Params.Outputs.Add("Count", 0);
            Params.Outputs.Add("Segment", new HSegment());
            // 设置默认ROI
            this.Params.ROI = new HSegment(
                0,     // BeginRow 
                0,     // BeginColumn     
                (double)250, // Row 
                (double)250 // Column 
            );

        }
        /// <summary>
        /// The steps run in a fixed order: convert the image, reduce it to the ROI, convert to
        /// gray, find edge points, fit the line, then write outputs. Every return, early or not,
        /// passes through the finally block.
        /// </summary>
        public override void TAlgorithmMain()
        {
            HObject hoRegionImage, hoLine;
            HOperatorSet.GenEmptyObj(out hoRegionImage);
            HOperatorSet.GenEmptyObj(out hoLine);

            try
            {
                #region 1、查看输入参数是否为空
                // Each failure path sets Msg and Result and returns at once; no outputs are
                // written on these paths.
                if (InputImage == null)
                {
                    Msg = "输入图片为空";
                    Result = false;
                    return;
                }
                #endregion

                #region 2、获取显示图片
                // The Mat from ToMat is disposed when the using block ends, so a clone is stored.
                // A conversion exception is swallowed, and the Mat check below then reports the
                // format error.
                if (InputImage is System.Drawing.Bitmap)
                {
                    try
                    {
                        using (var mat = ((System.Drawing.Bitmap)InputImage).ToMat())
                        {
                            InputImage = null; // 释放原来的位图
                            InputImage = mat.Clone(); // 转换为Mat
                        }
                    }
                    catch (Exception)
                    {

                    }

                }
                if (!(InputImage is Mat))
                {
                    Msg = "输入图片格式不为Mat";
                    Result = false;
                    return;
                }
                #endregion

                object displayImage = null;
                // ReduceDomainImage writes the ROI-reduced image into displayImage. Edges are
                // searched in that image, and it later becomes OutputImage.
                if (!this.ReduceDomainImage(this.InputImage, ref displayImage))
                {
                    Msg = "裁剪区域失败";
                    Result = false;
                    return;
                }
                Mat displayMat = displayImage as Mat;

                #region 3、数据类型转换
                try
                {
                    // CvtColor writes back into displayMat, so displayImage now refers to the gray
                    // image. The second channel check catches a result that is still not
                    // single-channel.
                    if (displayMat.Channels() != 1)
                        Cv2.CvtColor(displayMat, displayMat, ColorConversionCodes.RGB2GRAY);
                    if (displayMat.Channels() != 1)
                    {
                        this.Msg = "输入图片不为灰度图";
                        this.Result = false;
                        return;
                    }
                }
                catch
                {
                    Msg = "输入图片不为灰度图且转换失败";
                    Result = false;
                    return;
                }
                #endregion

                #region 5、初始化记录对象
                // A fresh record is made on each run, so only this run's line XLD is shown.
                this.Record = new ObjectRecord();
                #endregion

                #region 6、获取算法param参数
                // Convert.ToInt16 throws OverflowException for values outside -32768 to 32767. The
                // outer catch turns that into a failed run. DetectEdgePoints reads the caliper
                // values again on its own.
                int caliperCount = System.Convert.ToInt16(Params.Inputs["卡尺数量"]);
                double caliperLength = System.Convert.ToDouble(Params.Inputs["卡尺长度"]);
                double caliperWidth = System.Convert.ToDouble(Params.Inputs["卡尺宽度"]);
                int filtePixel = System.Convert.ToInt16(Params.Inputs["过滤一半像素"]);
                int contrast = System.Convert.ToInt16(Params.Inputs["对比度阈值"]);
                int ignoreCount = System.Convert.ToInt16(Params.Inputs["忽略点数"]);
                // If the text does not parse, transition keeps the enum's default value. Only
                // Positive and Negative map to their lower-case names; everything else becomes
                // "ignore".
                Enum.TryParse<Transition>(Params.Inputs["极性"]?.ToString(), out Transition transition);
                string polarity = "ignore";
                switch(transition)
                {
                    case Transition.Positive:
                        polarity = transition.ToString().ToLower();
                        break;
                    case Transition.Negative:
                        polarity = transition.ToString().ToLower();
                        break;
                    default:
                        polarity = "ignore";
                        break;
                }
                // The ROI segment is relative to the fixture, so the fixture row and column are
                // added; e.g. begin (row 10, column 20) with fixture (100, 50) becomes (110, 70).
                // The Point built below takes the column as X and the row as Y, cut to int.
                double beginRow = Convert.ToDouble( (Params.ROI as HSegment).BeginRow+Params.Fixture.Row);
                double beginColumn = Convert.ToDouble((Params.ROI as HSegment).BeginColumn + Params.Fixture.Column);
                double endRow = Convert.ToDouble((Params.ROI as HSegment).EndRow + Params.Fixture.Row);
                double endColumn = Convert.ToDouble((Params.ROI as HSegment).EndColumn + Params.Fixture.Column);
                #endregion

                #region  7、找线
                // An empty list can come from zero calipers, a segment shorter than one pixel, no
                // profile passing the contrast threshold, or an exception inside DetectEdgePoints.
                List<Point2f> edgePoints = DetectEdgePoints(displayMat,new global::OpenCvSharp.Point(beginColumn,beginRow), new global::OpenCvSharp.Point(endColumn, endRow));
                if (!(edgePoints.Count > 0))
                {
                    Msg = "找线失败";
                    Result = false;
                    return;
                }
                List<double> X = new List<double>();
                List<double> Y = new List<double>();
                double xResult = 0;
                double yResult = 0;
                double phiResult = 0;
                HSegment resultSegment = new HSegment();

                Point2f[] contourArray = edgePoints.ToArray();
                int count = contourArray.Length;
                double[] Xpoints = new double[count];
                double[] Ypoints = new double[count];
                // Each iteration writes only its own index, so the arrays keep the edge-point
                // order without locking.
                Parallel.For(0, count, j =>
                {
                    Point2f pt = contourArray[j];
                    Xpoints[j] = Convert.ToDouble(pt.X);
                    Ypoints[j] = Convert.ToDouble(pt.Y);
                });
                X.AddRange(Xpoints);
                Y.AddRange(Ypoints);
                // FitLineToPoints returns null when there are fewer than two points.
                LineSegment segment = FitLineToPoints(edgePoints);
                //根据点得到Xld
                TAlgorithm.pts_to_best_line(out hoLine, Ypoints, Xpoints, ignoreCount, out HTuple hv_RowBegin, out HTuple hv_ColBegin, out HTuple hv_RowEnd, out HTuple hv_ColEnd);
                //创建记录xld
                Record.AddXld(hoLine, true);

                // The endpoints come from pts_to_best_line, which gets rows (Ypoints) before
                // columns (Xpoints) along with ignoreCount. The center is their midpoint, e.g.
                // begin (row 10, column 0) and end (row 20, column 100) give CenterX 50 and
                // CenterY 15.
                xResult = (hv_ColBegin.D+ hv_ColEnd.D) / 2;
                yResult = (hv_RowBegin.D+hv_RowEnd.D) / 2;

                // AngleLx returns the line's angle to the horizontal axis in radians. Angle
                // converts it to degrees below, e.g. π/4 becomes 45.
                HOperatorSet.AngleLx(hv_RowBegin, hv_ColBegin, hv_RowEnd, hv_ColEnd, out HTuple phi);
                phiResult = phi;
                // With a single point the Segment output stays the empty default HSegment.
                if (X.Count >= 2)
                    resultSegment = new HSegment(hv_ColBegin.D, hv_RowBegin.D, hv_ColEnd.D, hv_RowEnd.D);
                #endregion

                #region 8、获取输出参数
                Params.Outputs["X"] = X;
                Params.Outputs["Y"] = Y;
                Params.Outputs["CenterX"] = xResult;
                Params.Outputs["CenterY"] = yResult;
                Params.Outputs["Phi"] = phiResult;
                Params.Outputs["Angle"] = phiResult * 180 / Math.PI;
                Params.Outputs["Count"] = X.Count;
                Params.Outputs["Segment"] = resultSegment;
                #region 6、填充数据到ROI集合
                try
                {
                    // This is the gray, ROI-reduced image that the edges were searched in.
                    OutputImage = displayImage as Mat;
                }
                catch (Exception ex)
                {
                    this.Msg = $"生成OutputImage失败,原因是:{ex}";
                    this.Result = false;
                    return;
                }
                #endregion

                #region 7、运行完成,设定属性
                // If Msg already holds the timeout text when processing ends, the run is reported
                // as failed rather than marked successful.
                if (this.Msg == "运行超时")
                {
                    this.Result = false;
                    return;
                }
                this.Msg = "运行成功";
                this.Result = true;
                #endregion
                return;

                #endregion

            }
            catch (Exception ex)
            {
                // ex.ToString includes the exception type and stack trace, not only the message.
                this.Msg = $"运行失败,原因是:{ex.ToString().TrimEnd()}";
                OutputImage = null;
                this.Result = false;
                return;
            }
            finally
            {
                // On failure the constructor's output keys are added again with their default
                // values.
                if (!Result)
                {
                    Params.Outputs.Add("X", new List<double>());
                    Params.Outputs.Add("Y", new List<double>());
                    Params.Outputs.Add("CenterX", (double)0);
                    Params.Outputs.Add("CenterY", (double)0);
                    Params.Outputs.Add("Phi", 0.0);
                    Params.Outputs.Add("Angle", 0.0);
                    Params.Outputs.Add("Count", 0);
                    Params.Outputs.Add("Segment", new HSegment());
                }
                // Set on every exit path, including the early returns in the try block, because it
                // sits in finally.
                this.bCompleted = true;
                hoRegionImage.Dispose();
            }
        }

        /// <summary>
        /// 过滤有效点，去除异常值
        /// </summary>
        private List<Point2f> FilterValidPoints(List<Point2f> points)
        {
            // Removes points with NaN or Infinity coordinates, along with negative coordinates
            // that lie outside the image.
            if (points == null) return new List<Point2f>();

            // Zero coordinates pass. Only NaN, infinite and negative values are dropped.
            return points.Where(p =>
                !float.IsNaN(p.X) && !float.IsNaN(p.Y) &&
                !float.IsInfinity(p.X) && !float.IsInfinity(p.Y) &&
                p.X >= 0 && p.Y >= 0).ToList();
        }
        /// <summary>
        /// 检测边缘点 - 使用新的卡尺方法
        /// </summary>
        private List<Point2f> DetectEdgePoints(Mat regionImage, global::OpenCvSharp.Point startPoint, global::OpenCvSharp.Point endPoint)
        {
            // This stays empty if anything below throws before the reassignments.
            List<Point2f> allEdgePoints = new List<Point2f>();

            try
            {
                // 1. 灰度化处理
                Mat grayImage = new Mat();
                // TAlgorithmMain passes a single-channel image, so the clone branch runs there.
                // The clone leaves the caller's Mat untouched.
                if (regionImage.Channels() != 1)
                {
                    Cv2.CvtColor(regionImage, grayImage, ColorConversionCodes.RGB2GRAY);
                }
                else
                {
                    grayImage = regionImage.Clone();
                }

                // 3. 获取卡尺参数
                int caliperCount = Params.Inputs.ContainsKey("卡尺数量")
                    ? Convert.ToInt32(Params.Inputs["卡尺数量"]) : 6;
                // Defaults apply only when a key is missing. A present but unconvertible value
                // throws and ends in the catch below.
                int caliperLength = Params.Inputs.ContainsKey("卡尺长度")
                    ? Convert.ToInt32(Params.Inputs["卡尺长度"]) : 30;
                int caliperWidth = Params.Inputs.ContainsKey("卡尺宽度")
                    ? Convert.ToInt32(Params.Inputs["卡尺宽度"]) : 10;
                int filtePixel = Params.Inputs.ContainsKey("过滤一半像素")
                    ? Convert.ToInt32(Params.Inputs["过滤一半像素"]) : 2;
                int contrastThreshold = Params.Inputs.ContainsKey("对比度阈值")
                    ? Convert.ToInt32(Params.Inputs["对比度阈值"]) : 5;
                string polarity = Params.Inputs.ContainsKey("极性")
                    ? Params.Inputs["极性"]?.ToString() : "Ignore"; // positive, negative, ignore
                string edgePosition = Params.Inputs.ContainsKey("边缘位置")
                    ? Params.Inputs["边缘位置"]?.ToString() : "Best"; // First, Last, Best

                // 4. 使用新的卡尺方法沿直线检测边缘
                allEdgePoints = DetectEdgesAlongLineWithCaliper(grayImage,startPoint, endPoint,
                    caliperCount, caliperLength, caliperWidth,
                    contrastThreshold, polarity, edgePosition);

                // 5. 过滤有效点
                allEdgePoints = FilterValidPoints(allEdgePoints);

            }
            catch (Exception ex)
            {
                // The exception is swallowed. Points found before it are not returned, because
                // allEdgePoints is reassigned only after each call completes.
                Debug.WriteLine($"边缘点检测错误: {ex.Message}");
            }

            // Callers always receive a list, never null.
            return allEdgePoints ?? new List<Point2f>();
        }
        /// <summary>
        /// 使用卡尺方法沿直线检测边缘
        /// </summary>
        private List<Point2f> DetectEdgesAlongLineWithCaliper(Mat grayImage, global::OpenCvSharp.Point startPoint, global::OpenCvSharp.Point endPoint,
            int caliperCount, int caliperLength, int caliperWidth,
            int contrastThreshold, string polarity, string edgePosition)
        {
            List<Point2f> allEdgePoints = new List<Point2f>();

            // 计算线的方向和法线
            double dx = endPoint.X - startPoint.X;
            double dy = endPoint.Y - startPoint.Y;
            double lineLength = Math.Sqrt(dx * dx + dy * dy);

            // A segment shorter than one pixel has no usable direction, so no calipers are placed.
            if (lineLength < 1) return allEdgePoints;

            // 归一化方向向量
            double unitX = dx / lineLength;
            double unitY = dy / lineLength;

            // 计算法线方向（垂直于直线方向）
            double normalX = -unitY;
            double normalY = unitX;

            // 沿线均匀分布多个卡尺
            for (int i = 0; i < caliperCount; i++)
            {
                // 计算卡尺在直线上的位置比例（避免起点和终点）
                double t = (i + 1.0) / (caliperCount + 1);

                // 计算卡尺中心位置
                double centerX = startPoint.X + t * lineLength * unitX;
                // t = (i+1)/(caliperCount+1) spaces the centers evenly and keeps them off both
                // ends. With 6 calipers on a 250-pixel line, t runs from 1/7 to 6/7 and the
                // centers fall about 35.7 pixels apart, from 35.7 to 214.3. A count of zero or
                // less places none.
                double centerY = startPoint.Y + t * lineLength * unitY;

                // The caliper spans caliperWidth along the line; each of its profiles runs caliperLength across it
                Point caliperStart = new Point(
                    (int)Math.Round(centerX - (caliperWidth / 2.0) * unitX),
                    (int)Math.Round(centerY - (caliperWidth / 2.0) * unitY)
                );

                // Each caliper is a short piece of the searched line, caliperWidth long and
                // rounded to whole pixels. On a horizontal line with center x 35.7 and width 10,
                // it runs from x 31 to x 41.
                Point caliperEnd = new Point(
                    (int)Math.Round(centerX + (caliperWidth / 2.0) * unitX),
                    (int)Math.Round(centerY + (caliperWidth / 2.0) * unitY)
                );

                // 在卡尺范围内检测边缘
                List<Point2f> caliperEdges = DetectEdgesAlongLine(grayImage,
                    caliperStart.X, caliperStart.Y, caliperEnd.X, caliperEnd.Y,
                    caliperLength, contrastThreshold, polarity, edgePosition);

                // Each caliper adds at most one point per profile, so a caliper about 10 pixels
                // long gives up to 11 points, and 6 calipers give up to about 66.
                allEdgePoints.AddRange(caliperEdges);
            }

            return allEdgePoints;
        }

        /// <summary>
        /// 检测沿直线的边缘点
        /// </summary>
        private List<Point2f> DetectEdgesAlongLine(Mat grayImage, int startX, int startY, int endX, int endY,
            int lineWidth, int contrastThreshold, string polarity, string edgePosition)
        {
            List<Point2f> edges = new List<Point2f>();

            // 计算直线方向和法线方向
            double dx = endX - startX;
            double dy = endY - startY;
            double length = Math.Sqrt(dx * dx + dy * dy);

            // The caller passes caliperLength as lineWidth, so the profiles built here run across
            // the searched line.
            if (length == 0) return edges;

            // 归一化方向向量
            double unitX = dx / length;
            double unitY = dy / length;

            // 法线方向（垂直于直线方向）
            double normalX = -unitY;
            // The normal is the direction turned by 90 degrees. For a left-to-right segment (unitX
            // 1, unitY 0) it is (0,1), so profiles run toward increasing rows. Polarity is judged
            // along this normal.
            double normalY = unitX;

            // 沿直线方向采样
            for (double dist = 0; dist <= length; dist += 1.0)
            {
                // 当前点在直线上的位置
                double currentX = startX + dist * unitX;
                // Profiles are taken one pixel apart, from dist 0 up to and including the full
                // length.
                double currentY = startY + dist * unitY;

                // 沿法线方向提取灰度值（线宽范围内）
                List<double> grayValues = new List<double>();
                List<Point> profilePoints = new List<Point>();

                // 在法线方向上采样（考虑线宽）
                for (int offset = -lineWidth / 2; offset <= lineWidth / 2; offset++)
                {
                    int sampleX = (int)Math.Round(currentX + offset * normalX);
                    // Offsets run from -lineWidth/2 to lineWidth/2 with integer division, so both
                    // 30 and 31 give -15 to 15, which is 31 samples.
                    int sampleY = (int)Math.Round(currentY + offset * normalY);

                    // 检查坐标是否在图像范围内
                    if (sampleX >= 0 && sampleX < grayImage.Width &&
                        sampleY >= 0 && sampleY < grayImage.Height)
                    {
                        // At<byte> reads 8-bit pixels. Samples outside the image are skipped, so a
                        // profile can be shorter, and its neighboring entries need not be adjacent
                        // pixels.
                        byte intensity = grayImage.At<byte>(sampleY, sampleX);
                        grayValues.Add(intensity);
                        profilePoints.Add(new Point(sampleX, sampleY));
                    }
                }

                // 如果有有效的采样点，进行边缘检测
                if (grayValues.Count > 0)
                {
                    // 根据极性选择不同的边缘检测方法
                    if (Enum.TryParse<Transition>(polarity, out Transition transition))
                    {
                        // A polarity text that does not parse is treated as Ignore in the branch
                        // below.
                        List<Point2f> edgeResults = FindEdgesInProfile(grayValues, profilePoints, contrastThreshold, transition, edgePosition);
                        edges.AddRange(edgeResults);
                    }
                    else
                    {
                        List<Point2f> edgeResults = FindEdgesInProfile(grayValues, profilePoints, contrastThreshold, Transition.Ignore, edgePosition);
                        edges.AddRange(edgeResults);
                    }
                }
            }

            return edges;
        }
        /// <summary>
        /// 在灰度值剖面中寻找边缘 - 支持不同极性
        /// </summary>
        private List<Point2f> FindEdgesInProfile(List<double> profile, List<Point> profilePoints,
            int contrastThreshold, Transition polarity, string edgePosition)
        {
            List<Point2f> edges = new List<Point2f>();

            // A central difference needs a value on each side, so at least three samples are
            // required.
            if (profile.Count < 3) return edges;

            // 计算沿法线方向的梯度（差分）
            List<double> gradients = new List<double>();
            for (int i = 1; i < profile.Count - 1; i++)
            {
                // 中心差分计算梯度
                double gradient = (profile[i + 1] - profile[i - 1]) / 2.0;
                // gradients[i] belongs to profile index i+1, so the list is two shorter than the
                // profile. For profile [10,10,50,90,90] the gradients are 20, 40 and 20, at
                // profile indexes 1, 2 and 3.
                gradients.Add(gradient);
            }

            // 根据极性寻找边缘
            List<(int index, double strength)> edgeCandidates = new List<(int, double)>();

            for (int i = 0; i < gradients.Count; i++)
            {
                double gradient = gradients[i];
                bool isEdge = false;

                // 根据极性条件判断
                if (polarity == Transition.Positive && gradient > contrastThreshold)
                {
                    // 正边缘：从暗到亮
                    isEdge = true;
                }
                else if (polarity == Transition.Negative && gradient < -contrastThreshold)
                {
                    // 负边缘：从亮到暗
                    isEdge = true;
                }
                else if (polarity == Transition.Ignore && Math.Abs(gradient) > contrastThreshold)
                {
                    // "Ignore" 情况：不检查梯度方向，只比较强度
                    isEdge = true;
                }

                if (isEdge)
                {
                    // The stored index is the profile index, always from 1 to Count-2. With Ignore
                    // and a threshold of 5, the example above gives candidates of strength 20, 40
                    // and 20, and Best picks index 2.
                    edgeCandidates.Add((i + 1, Math.Abs(gradient))); // 使用绝对值表示强度
                }
            }

            // 筛选边缘点
            if (edgeCandidates.Count > 0)
            {
                // An edge position text that does not parse takes the Best branch below.
                if (Enum.TryParse<Selector>(edgePosition, out Selector selector))
                {
                    // 根据位置选择标准筛选
                    var selectedEdge = SelectEdgeByPosition(edgeCandidates, profile, selector);

                    // The candidate list is non-empty here, so the selected index is never -1.
                    if (selectedEdge.index >= 0)
                    {
                        Point2f edgePoint = RefineEdgePosition(profile, profilePoints, selectedEdge.index);
                        edges.Add(edgePoint);
                    }
                }
                else
                {
                    // 兼容旧版本的Best逻辑
                    var bestEdge = SelectEdgeByPosition(edgeCandidates, profile, Selector.Best);

                    if (bestEdge.index >= 0)
                    {
                        Point2f edgePoint = RefineEdgePosition(profile, profilePoints, bestEdge.index);
                        edges.Add(edgePoint);
                    }
                }
            }

            return edges;
        }

        /// <summary>
        /// OrderBy and OrderByDescending keep the original order for equal keys, so among equally
        /// strong edges Best returns the one earliest in the profile.
        /// </summary>
        private (int index, double strength) SelectEdgeByPosition(List<(int index, double strength)> edgeCandidates,List<double> profile, Selector edgePosition)
        {
            if (edgeCandidates.Count == 0) return (-1, 0);

            switch (edgePosition)
            {
                case Selector.Best:
                    // 选择最强的边缘
                    return edgeCandidates.OrderByDescending(e => e.strength).First();

                case Selector.First:
                    // 选择位置最靠前的边缘（索引最小）
                    return edgeCandidates.OrderBy(e => e.index).First();

                case Selector.Last:
                    // 选择位置最靠后的边缘（索引最大）
                    return edgeCandidates.OrderByDescending(e => e.index).First();

                default:
                    // 默认选择最强的边缘
                    return edgeCandidates.OrderByDescending(e => e.strength).First();
            }
        }


        /// <summary>
        /// 精确化边缘位置（亚像素级）
        /// </summary>
        private Point2f RefineEdgePosition(List<double> profile, List<Point> profilePoints, int edgeIndex)
        {
            // This guard covers indexes at the profile ends, where no neighbor exists on one side;
            // the pixel is returned unrefined.
            if (edgeIndex <= 0 || edgeIndex >= profile.Count - 1)
                return new Point2f(profilePoints[edgeIndex].X, profilePoints[edgeIndex].Y);

            // 使用二次曲线拟合亚像素位置 (on the gradient magnitude)
            double G(int j) => j <= 0 || j >= profile.Count - 1 ? 0 : Math.Abs(profile[j + 1] - profile[j - 1]) / 2;
            // G recomputes the gradient magnitude the same way FindEdgesInProfile does, and is 0
            // at the profile ends.
            double y1 = G(edgeIndex - 1);
            double y2 = G(edgeIndex);
            double y3 = G(edgeIndex + 1);

            // 简化的亚像素估计
            double offset = (y1 - y3) / (2 * (y1 - 2 * y2 + y3));
            // Without a gradient peak at the pixel (a flat or rising run, as on a ramp) the fit has
            // no vertex within half a sample of it, and the pixel itself is kept.
            if (!(y1 - 2 * y2 + y3 < 0 && Math.Abs(offset) <= 0.5)) offset = 0;
            // Example: profile [0,0,40,100,100,100] selects index 2 with y1 20, y2 50, y3 30. The
            // offset is -10/(2·-50) = 0.1 and the curvature of -50 is negative, so it is kept. A
            // zero denominator gives NaN or infinity, which fails the test and resets the offset
            // to 0.
            Point previousPoint = profilePoints[edgeIndex - 1];
            Point currentPoint = profilePoints[edgeIndex];
            Point nextPoint = profilePoints[edgeIndex + 1];

            // The shift is offset times half the span between the neighbors, which is one sample
            // step when both neighbors are adjacent. An offset of 0.1 on a profile running down
            // rows r-1 to r+1 moves the row by 0.1.
            double refinedX = currentPoint.X + offset * (nextPoint.X - previousPoint.X)/2;
            double refinedY = currentPoint.Y + offset * (nextPoint.Y - previousPoint.Y)/2;

            return new Point2f((float)refinedX, (float)refinedY);
        }

        /// <summary>
        /// 使用PCA方法拟合直线（最稳定）
        /// </summary>
        private LineSegment FitLineToPoints(List<Point2f> points, float LineExtension = 5.0f)
        {
            // FitLineFallback applies the same two-point minimum.
            if (points.Count < 2) return null;

            try
            {
                // 使用Cv2.FitLine进行PCA拟合（L2 距离的数值稳定性强）
                Mat linefit = new Mat();

                // The InputArray is built from a copy of the list.
                using (var inputArray = InputArray.Create(points.ToList()))
                {
                    // With L2 distance, param 0 and both accuracies 0.01, the output holds four
                    // floats: the direction (vx, vy) and a point (x0, y0) on the line.
                    Cv2.FitLine(
                        inputArray,
                        linefit,
                        DistanceTypes.L2,
                        0,
                        0.01,
                        0.01
                    );
                }

                // 验证拟合结果是否有效
                float vx = linefit.At<float>(0);
                float vy = linefit.At<float>(1);
                float x0 = linefit.At<float>(2);
                float y0 = linefit.At<float>(3);

                if (float.IsNaN(vx) || float.IsNaN(vy) || float.IsNaN(x0) || float.IsNaN(y0) ||
                    float.IsInfinity(vx) || float.IsInfinity(vy) || float.IsInfinity(x0) || float.IsInfinity(y0))
                {
                    // 如果拟合结果无效，使用备选方法
                    Debug.WriteLine("直线拟合结果包含NaN或Infinity值");
                    return FitLineFallback(points, LineExtension);
                }
                // 确保方向向量归一化
                float length = (float)Math.Sqrt(vx * vx + vy * vy);
                // A near-zero direction cannot be normalized, so the fallback fit is used.
                if (length < 1e-6f)
                {
                    Debug.WriteLine("方向向量长度接近零，使用备用方法");
                    return FitLineFallback(points, LineExtension);
                }

                vx /= length;
                vy /= length;
                // 计算直线的显示范围
                float minT = float.MaxValue, maxT = float.MinValue;

                // t is the signed position of each point's projection along the unit direction
                // from (x0, y0). The smallest and largest t bound the segment that the points
                // cover.
                foreach (Point2f pt in points)
                {
                    // 计算点到直线的投影参数t
                    float t = (pt.X - x0) * vx + (pt.Y - y0) * vy;

                    if (float.IsNaN(t) || float.IsInfinity(t)) continue;

                    minT = Math.Min(minT, t);
                    maxT = Math.Max(maxT, t);
                }
                // 确保参数范围有效
                if (minT > maxT || float.IsNaN(minT) || float.IsNaN(maxT) || float.IsInfinity(minT) || float.IsInfinity(maxT))
                {
                    Debug.WriteLine("参数范围无效，使用备用方法");
                    return FitLineFallback(points, LineExtension);
                }
                // 添加直线延伸
                minT -= LineExtension;
                // Each end is extended by LineExtension pixels, e.g. projections from -40 to 60
                // become -45 to 65 with the default of 5.
                maxT += LineExtension;

                // 计算直线端点
                Point2f lineStart = new Point2f(x0 + minT * vx, y0 + minT * vy);
                Point2f lineEnd = new Point2f(x0 + maxT * vx, y0 + maxT * vy);
                // 最终验证
                if (float.IsNaN(lineStart.X) || float.IsNaN(lineStart.Y) ||
                    float.IsNaN(lineEnd.X) || float.IsNaN(lineEnd.Y))
                {
                    Debug.WriteLine("最终坐标包含NaN，使用备用方法");
                    return FitLineFallback(points, LineExtension);
                }

                // The returned segment keeps the caller's point list as EdgePoints.
                return new LineSegment(lineStart, lineEnd, vx, vy, points);
            }
            catch (Exception ex)
            {
                Debug.WriteLine($"直线拟合错误: {ex.Message}，使用备用方法");
                return FitLineFallback(points, LineExtension);
            }
        }

        /// <summary>
        /// 备用直线拟合方法
        /// </summary>
        private LineSegment FitLineFallback(List<Point2f> points, float LineExtension = 5.0f)
        {
            if (points.Count < 2) return null;

            try
            {
                // 计算均值
                float meanX = points.Average(p => p.X);
                // The centroid becomes the reference point of the fallback line.
                float meanY = points.Average(p => p.Y);

                // 计算协方差矩阵
                float sumXX = 0, sumYY = 0, sumXY = 0;
                // These are the unnormalized covariance sums, used only to compare the spread in x
                // and y.
                foreach (Point2f pt in points)
                {
                    float dx = pt.X - meanX;
                    float dy = pt.Y - meanY;
                    sumXX += dx * dx;
                    sumYY += dy * dy;
                    sumXY += dx * dy;
                }

                // 防止除零
                if (sumXX < 1e-6f && sumYY < 1e-6f)
                {
                    // 所有点都相同，创建一个水平线
                    float minX = points.Min(p => p.X);
                    // When all points practically coincide, a horizontal line is drawn through
                    // their average y, extended at both ends.
                    float maxX = points.Max(p => p.X);
                    float y = points.Average(p => p.Y);

                    return new LineSegment(
                        new Point2f(minX - LineExtension, y),
                        new Point2f(maxX + LineExtension, y),
                        1, 0, points
                    );
                }

                // 按离散程度较大的方向选择水平或垂直方向
                float theta;

                // Only axis directions are chosen, and no slope is estimated: horizontal when the
                // x spread is larger, otherwise vertical, including ties. For (0,0), (10,1),
                // (20,2), sumXX 200 beats sumYY 2, giving a horizontal line from (-5,1) to (25,1).
                if (sumXX > sumYY)
                {
                    theta = 0f;
                }
                else
                {
                    theta = (float)(Math.PI / 2);
                }

                float vx = (float)Math.Cos(theta);
                float vy = (float)Math.Sin(theta);

                // 计算直线上的最小和最大参数
                float minT = float.MaxValue;
                float maxT = float.MinValue;

                foreach (Point2f pt in points)
                {
                    // Projection onto the chosen axis, measured from the centroid.
                    float t = (pt.X - meanX) * vx + (pt.Y - meanY) * vy;
                    minT = Math.Min(minT, t);
                    maxT = Math.Max(maxT, t);
                }

                // 添加延伸：在两端各延伸LineExtension距离
                minT -= LineExtension;
                maxT += LineExtension;
                Point2f lineStart = new Point2f(meanX + minT * vx, meanY + minT * vy);
                Point2f lineEnd = new Point2f(meanX + maxT * vx, meanY + maxT * vy);

                return new LineSegment(lineStart, lineEnd, vx, vy, points);
            }
            catch (Exception ex)
            {
                Debug.WriteLine($"备用直线拟合也失败: {ex.Message}");
                // Returns null on failure, and FitLineToPoints passes this null on to its caller.
                return null;
            }

        }

        /// <summary>
        /// 预处理点集：移除异常点
        /// </summary>
        private List<Point2f> PreprocessPoints(List<Point2f> points)
        {
            // Two or fewer points are returned as the same list, with nothing removed.
            if (points.Count < 3) return points;

            // 计算点集的均值和标准差
            float meanX = points.Average(p => p.X);
            float meanY = points.Average(p => p.Y);
            var distances = points.Select(p =>
            Math.Sqrt(Math.Pow(p.X - meanX, 2) + Math.Pow(p.Y - meanY, 2))).ToList();
            double meanDistance = distances.Average();
            // Population standard deviation of the points' distances to the centroid.
            double stdDistance = Math.Sqrt(distances.Average(d => Math.Pow(d - meanDistance, 2)));

            // 移除距离异常的点（3σ原则）
            List<Point2f> filtered = points.Where((p, i) =>
            distances[i] <= meanDistance + 3 * stdDistance).ToList();

            // 如果过滤太多点，返回原始点
            if (filtered.Count < 2)
            {
                // Only points farther from the centroid than mean + 3σ are dropped, and points
                // near the centroid are always kept. If fewer than two survive, the original list
                // is returned.
                return points;
            }

            Debug.WriteLine($"过滤了 {points.Count - filtered.Count} 个异常点");

            return filtered;
        }
    }
}
