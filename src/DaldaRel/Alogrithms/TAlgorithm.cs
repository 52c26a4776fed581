using HalconDotNet;
using LB_VisionControls;
using OpenCvSharp;
using OpenCvSharp.Extensions;
using ZXing;
using ZXing.Common;
using Point = OpenCvSharp.Point;
using Size = OpenCvSharp.Size;

namespace DaldaRel.Alogrithms
{
    /// <summary>
    /// The body every tool shares: Run calls the tool's TAlgorithmMain on a worker under the
    /// step's own deadline (MaxTimeOut ms); settings are the JSON of Params, as for every BaseProcess.
    /// </summary>
    public partial class TAlgorithm : BaseProcess
    {
        public TAlgorithm() { }

        /// <summary>The tool's work; it sets Result, Msg, the outputs and, in its finally, bCompleted.</summary>
        public virtual void TAlgorithmMain() { }

        public override bool Run()
        {
            DateTime start = DateTime.Now;
            InitRunParams();
            HOperatorSet.GenEmptyObj(out HObject empty);
            OutputImage = empty;
            // Its own thread, so that the deadline does not wait for a free thread-pool thread.
            Task worker = Task.Factory.StartNew(() =>
            {
                try
                {
                    TAlgorithmMain();
                }
                catch (Exception ex)
                {
                    Msg = "运行失败,原因是:" + ex.Message;
                    Result = false;
                }
                finally
                {
                    // Callers waiting for completion are released even if the tool forgot it.
                    bCompleted = true;
                }
            }, TaskCreationOptions.LongRunning);
            // A tool still running at the deadline fails the run; when it ends it sees this Msg.
            if (!worker.Wait(MaxTimeOut > 0 ? (int)MaxTimeOut : -1))
            {
                Msg = "运行超时";
                Result = false;
            }
            RunTime = (DateTime.Now - start).TotalMilliseconds;
            return Result;
        }

        public override object Clone() => MemberwiseClone();

        /// <summary>
        /// Restricts the image to Params.ROI moved by Params.Fixture, keeping its kind (HObject,
        /// Mat or Bitmap), size and coordinates. Only rectangles (and, for Mat and Bitmap, circles)
        /// restrict; other shapes and an empty ROI pass the image through.
        /// </summary>
        public bool ReduceDomainImage(object input, ref object output)
        {
            try
            {
                ROI roi = Params.ROI;
                double x = (roi?.X ?? 0) + Params.Fixture.X, y = (roi?.Y ?? 0) + Params.Fixture.Y;
                if (input is HObject hImage)
                {
                    if (roi is HRectangle2 rect)
                    {
                        HOperatorSet.GenRectangle2(out HObject region, y, x, rect.Phi, rect.Width / 2, rect.Height / 2);
                        HOperatorSet.ReduceDomain(hImage, region, out HObject reduced);
                        output = reduced;
                    }
                    else
                        output = hImage.CopyObj(1, -1);
                    return true;
                }
                if (input is Bitmap bitmap)
                {
                    object mat = BitmapConverter.ToMat(bitmap);
                    if (!ReduceDomainImage(mat, ref mat)) return false;
                    output = ((Mat)mat).ToBitmap();
                    return true;
                }
                if (input is Mat image)
                {
                    Mat mask = null;
                    if (roi is HRectangle2 rect)
                    {
                        mask = new Mat(image.Size(), MatType.CV_8UC1, Scalar.All(0));
                        var box = new RotatedRect(new Point2f((float)x, (float)y), new Size2f(rect.Width, rect.Height), (float)(-rect.Phi * 180 / Math.PI));
                        Cv2.FillConvexPoly(mask, box.Points().Select(p => new Point(p.X, p.Y)).ToArray(), Scalar.All(255));
                    }
                    else if (roi is HCircle circle)
                    {
                        mask = new Mat(image.Size(), MatType.CV_8UC1, Scalar.All(0));
                        Cv2.Circle(mask, (int)Math.Round(x), (int)Math.Round(y), (int)Math.Round(circle.Radius), Scalar.All(255), -1);
                    }
                    if (mask == null)
                        output = image.Clone();
                    else
                    {
                        var reduced = new Mat(image.Size(), image.Type(), Scalar.All(0));
                        image.CopyTo(reduced, mask);
                        output = reduced;
                    }
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                LB_SmartVisionCommon.AsyncLogHelper.Error("裁剪区域失败:" + ex.Message);
                return false;
            }
        }

        #region 拟合
        /// <summary>
        /// Fits a line to the points (least squares, perpendicular distances), refits without the
        /// hv_IgnoreNum points farthest from it, and returns the fitted segment between the outermost
        /// points' projections, from the first point's end to the last's, with its contour.
        /// </summary>
        public static void pts_to_best_line(out HObject ho_Line, HTuple hv_Rows, HTuple hv_Cols, HTuple hv_IgnoreNum,
            out HTuple hv_Row1, out HTuple hv_Col1, out HTuple hv_Row2, out HTuple hv_Col2)
        {
            var pts = Enumerable.Range(0, hv_Rows.Length).Select(i => (r: hv_Rows[i].D, c: hv_Cols[i].D)).ToList();
            if (pts.Count < 2) throw new HalconException("pts_to_best_line: at least 2 points needed");
            FitLine(pts, out double mr, out double mc, out double dr, out double dc);
            int ignore = Math.Min(hv_IgnoreNum.Length > 0 ? hv_IgnoreNum.I : 0, pts.Count - 2);
            if (ignore > 0)
            {
                var kept = pts.OrderBy(p => Math.Abs((p.r - mr) * dc - (p.c - mc) * dr)).Take(pts.Count - ignore).ToList();
                FitLine(kept, out mr, out mc, out dr, out dc);
            }
            // Direction from the first point towards the last.
            if ((pts[pts.Count - 1].r - pts[0].r) * dr + (pts[pts.Count - 1].c - pts[0].c) * dc < 0) { dr = -dr; dc = -dc; }
            double tMin = pts.Min(p => (p.r - mr) * dr + (p.c - mc) * dc), tMax = pts.Max(p => (p.r - mr) * dr + (p.c - mc) * dc);
            hv_Row1 = mr + tMin * dr; hv_Col1 = mc + tMin * dc;
            hv_Row2 = mr + tMax * dr; hv_Col2 = mc + tMax * dc;
            HOperatorSet.GenContourPolygonXld(out ho_Line, new double[] { hv_Row1.D, hv_Row2.D }, new double[] { hv_Col1.D, hv_Col2.D });
        }

        private static void FitLine(List<(double r, double c)> pts, out double mr, out double mc, out double dr, out double dc)
        {
            mr = pts.Average(p => p.r);
            mc = pts.Average(p => p.c);
            double srr = 0, scc = 0, src = 0;
            foreach (var p in pts)
            {
                srr += (p.r - mr) * (p.r - mr);
                scc += (p.c - mc) * (p.c - mc);
                src += (p.r - mr) * (p.c - mc);
            }
            double theta = 0.5 * Math.Atan2(2 * src, scc - srr);
            dc = Math.Cos(theta);
            dr = Math.Sin(theta);
        }

        /// <summary>
        /// Fits a circle to the points (algebraic least squares), refits without the hv_IgnoreNum
        /// points farthest from it, and returns centre, radius, the arc from the first point's
        /// angle to the last's (HALCON angles: counter-clockwise, row axis up), the point order
        /// ("positive" counter-clockwise) and the arc's angle, with the arc's contour.
        /// </summary>
        public static void pts_to_best_circle(out HObject ho_Circle, HTuple hv_Rows, HTuple hv_Cols, HTuple hv_IgnoreNum,
            out HTuple hv_Row, out HTuple hv_Column, out HTuple hv_Radius, out HTuple hv_StartPhi, out HTuple hv_EndPhi,
            out HTuple hv_PointOrder, out HTuple hv_ArcAngle)
        {
            var pts = Enumerable.Range(0, hv_Rows.Length).Select(i => (r: hv_Rows[i].D, c: hv_Cols[i].D)).ToList();
            if (pts.Count < 3) throw new HalconException("pts_to_best_circle: at least 3 points needed");
            FitCircle(pts, out double rc, out double cc, out double radius);
            int ignore = Math.Min(hv_IgnoreNum.Length > 0 ? hv_IgnoreNum.I : 0, pts.Count - 3);
            if (ignore > 0)
            {
                double r0 = rc, c0 = cc, rad0 = radius;
                var kept = pts.OrderBy(p => Math.Abs(Math.Sqrt((p.r - r0) * (p.r - r0) + (p.c - c0) * (p.c - c0)) - rad0)).Take(pts.Count - ignore).ToList();
                FitCircle(kept, out rc, out cc, out radius);
            }
            var phis = pts.Select(p => Math.Atan2(-(p.r - rc), p.c - cc)).ToList();
            double arc = 0;
            for (int i = 1; i < phis.Count; i++)
                arc += Math.IEEERemainder(phis[i] - phis[i - 1], 2 * Math.PI);
            hv_Row = rc; hv_Column = cc; hv_Radius = radius;
            hv_StartPhi = phis[0]; hv_EndPhi = phis[0] + arc;
            hv_PointOrder = arc >= 0 ? "positive" : "negative";
            hv_ArcAngle = Math.Abs(arc);
            HOperatorSet.GenCircleContourXld(out ho_Circle, rc, cc, radius, Math.Min(phis[0], phis[0] + arc), Math.Max(phis[0], phis[0] + arc), "positive", 1);
        }

        // Solves x² + y² + D·x + E·y + F = 0 in the least-squares sense.
        private static void FitCircle(List<(double r, double c)> pts, out double rc, out double cc, out double radius)
        {
            var a = new double[3, 4];
            foreach (var p in pts)
            {
                double[] row = { p.c, p.r, 1, -(p.c * p.c + p.r * p.r) };
                for (int i = 0; i < 3; i++)
                    for (int j = 0; j < 4; j++)
                        a[i, j] += row[i] * row[j];
            }
            for (int i = 0; i < 3; i++)
            {
                int pivot = Enumerable.Range(i, 3 - i).OrderByDescending(k => Math.Abs(a[k, i])).First();
                for (int j = 0; j < 4; j++) { double t = a[i, j]; a[i, j] = a[pivot, j]; a[pivot, j] = t; }
                if (Math.Abs(a[i, i]) < 1e-12) throw new HalconException("pts_to_best_circle: points are collinear");
                for (int k = 0; k < 3; k++)
                {
                    if (k == i) continue;
                    double f = a[k, i] / a[i, i];
                    for (int j = i; j < 4; j++) a[k, j] -= f * a[i, j];
                }
            }
            double d = a[0, 3] / a[0, 0], e = a[1, 3] / a[1, 1], f0 = a[2, 3] / a[2, 2];
            cc = -d / 2;
            rc = -e / 2;
            radius = Math.Sqrt(Math.Max(0, cc * cc + rc * rc - f0));
        }
        #endregion

        #region 图像处理
        /// <summary>Stretches the grey values Min..Max to 0..255 (values outside are clipped).</summary>
        public static void scale_gray_map(HObject ho_Image, out HObject ho_ImageScaled, HTuple hv_Min, HTuple hv_Max)
        {
            double range = Math.Max(1e-6, hv_Max.D - hv_Min.D);
            double mult = 255.0 / range;
            HOperatorSet.ScaleImage(ho_Image, out ho_ImageScaled, mult, -mult * hv_Min.D);
        }

        /// <summary>
        /// Grey image enhancement by name: "emphasize" (sharpens by Factor against the mean over
        /// MaskWidth × MaskHeight), "equhisto" (histogram equalisation) or "scaleImageMax" (stretches
        /// the grey range to 0..255, any case). Another name copies the image.
        /// </summary>
        public static void ImageEnhancement(HObject ho_Image, out HObject ho_ImageResult, string FilterName, int MaskWidth, int MaskHeight, double Factor)
        {
            HObject2Mat(ho_Image, out Mat src);
            Mat dst = new Mat();
            switch (FilterName?.ToLowerInvariant())
            {
                case "emphasize":
                    Mat mean = new Mat();
                    Cv2.Blur(src, mean, new Size(Math.Max(1, MaskWidth), Math.Max(1, MaskHeight)));
                    Cv2.AddWeighted(src, 1 + Factor, mean, -Factor, 0, dst);
                    break;
                case "equhisto":
                    Cv2.EqualizeHist(src, dst);
                    break;
                case "scaleimagemax":
                    Cv2.Normalize(src, dst, 0, 255, NormTypes.MinMax);
                    break;
                default:
                    dst = src.Clone();
                    break;
            }
            Mat2HObject(dst, out ho_ImageResult);
        }
        #endregion

        #region 图像转换
        /// <summary>An 8-bit grey, BGR or BGRA Mat as a HALCON byte image with 1 or 3 channels.</summary>
        public static void Mat2HObject(Mat mat, out HObject ho_Image)
        {
            Mat bytes = mat;
            if (mat.Depth() != MatType.CV_8U)
            {
                bytes = new Mat();
                mat.ConvertTo(bytes, MatType.CV_8U);
            }
            Mat bgr = new Mat();
            if (bytes.Channels() == 1) Cv2.CvtColor(bytes, bgr, ColorConversionCodes.GRAY2BGR);
            else if (bytes.Channels() == 4) Cv2.CvtColor(bytes, bgr, ColorConversionCodes.BGRA2BGR);
            else bgr = bytes.Clone();
            HImage image = new HImage();
            image.GenImageInterleaved(bgr.Data, "bgr", bgr.Width, bgr.Height, 0, "byte", bgr.Width, bgr.Height, 0, 0, -1, 0);
            if (bytes.Channels() == 1)
                HOperatorSet.Rgb1ToGray(image, out ho_Image);
            else
                ho_Image = image;
        }

        /// <summary>A HALCON image as an 8-bit Mat: grey for one channel, BGR otherwise.</summary>
        public static void HObject2Mat(HObject ho_Image, out Mat mat)
        {
            HOperatorSet.CountChannels(ho_Image, out HTuple channels);
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".bmp");
            try
            {
                HOperatorSet.WriteImage(ho_Image, "bmp", 0, file);
                mat = Cv2.ImRead(file, channels.I == 1 ? ImreadModes.Grayscale : ImreadModes.Color);
            }
            finally
            {
                File.Delete(file);
            }
        }

        public static void Mat2Bitmap(Mat mat, out Bitmap bitmap)
        {
            bitmap = mat.ToBitmap();
        }

        public static void Bitmap2HObject(Bitmap bitmap, out HObject ho_Image)
        {
            Mat2HObject(BitmapConverter.ToMat(bitmap), out ho_Image);
        }

        public static void HObject2Bitmap(HObject ho_Image, out Bitmap bitmap)
        {
            HObject2Mat(ho_Image, out Mat mat);
            bitmap = mat.ToBitmap();
        }

        /// <summary>The bitmap binarised (local thresholds) for ZXing's readers.</summary>
        public static void Bitmap2BinaryBitmap(Bitmap bitmap, out BinaryBitmap binaryBitmap)
        {
            binaryBitmap = new BinaryBitmap(new HybridBinarizer(new BitmapLuminanceSource(bitmap)));
        }

        /// <summary>The binarised image as a black-and-white bitmap.</summary>
        public static void BinaryBitmap2Bitmap(BinaryBitmap binaryBitmap, out Bitmap bitmap)
        {
            BitMatrix bits = binaryBitmap.BlackMatrix;
            using var mat = new Mat(bits.Height, bits.Width, MatType.CV_8UC1, Scalar.All(255));
            for (int r = 0; r < bits.Height; r++)
                for (int c = 0; c < bits.Width; c++)
                    if (bits[c, r]) mat.Set(r, c, (byte)0);
            bitmap = mat.ToBitmap();
        }

        /// <summary>
        /// Depth image to point cloud: each pixel whose value lies in ZMin..ZMax gives the point
        /// (column·ScaleX + OffsetX, row·ScaleY + OffsetY, value·ScaleZ + OffsetZ); the cloud is the
        /// tuple x0, y0, z0, x1, ...
        /// </summary>
        public static void DeepImage2PointsCloud(HObject ho_DeepImage, out HTuple hv_PointsCloud, double ScaleX, double ScaleY, double ScaleZ,
            double OffsetX, double OffsetY, double OffsetZ, double ZMax, double ZMin)
        {
            HObject2Mat(ho_DeepImage, out Mat depth);
            var points = new List<double>();
            int rows = depth.Rows, cols = depth.Cols;
            for (int r = 0; r < rows; r++)
                for (int c = 0; c < cols; c++)
                {
                    double v = depth.At<byte>(r, c);
                    if (v < ZMin || v > ZMax) continue;
                    points.Add(c * ScaleX + OffsetX);
                    points.Add(r * ScaleY + OffsetY);
                    points.Add(v * ScaleZ + OffsetZ);
                }
            hv_PointsCloud = points.ToArray();
        }

        /// <summary>
        /// Point cloud (x0, y0, z0, x1, ...) to a byte depth image: the point (x, y, z) sets pixel
        /// (y / Resolution, x / Resolution) to z (clipped to 0..255); points at negative positions are
        /// left out.
        /// </summary>
        public static void PointsCloud2DeepImage(HTuple hv_PointsCloud, out HObject ho_DeepImage, double Resolution)
        {
            int n = hv_PointsCloud.Length / 3;
            if (n == 0) throw new HalconException("PointsCloud2DeepImage: empty point cloud");
            var cells = Enumerable.Range(0, n).Select(i => (c: (int)Math.Round(hv_PointsCloud[3 * i].D / Resolution),
                r: (int)Math.Round(hv_PointsCloud[3 * i + 1].D / Resolution), z: hv_PointsCloud[3 * i + 2].D)).Where(p => p.r >= 0 && p.c >= 0).ToList();
            if (cells.Count == 0) throw new HalconException("PointsCloud2DeepImage: no point at a positive position");
            using var depth = new Mat(cells.Max(p => p.r) + 1, cells.Max(p => p.c) + 1, MatType.CV_8UC1, Scalar.All(0));
            foreach (var p in cells)
                depth.Set(p.r, p.c, (byte)Math.Max(0, Math.Min(255, Math.Round(p.z))));
            Mat2HObject(depth, out ho_DeepImage);
        }
        #endregion

        #region 几何
        /// <summary>The foot of the perpendicular from point onto the line through lineStart and lineEnd.</summary>
        public static Point2f CalculateFootPoint(Point2f point, Point2f lineStart, Point2f lineEnd)
        {
            double dx = lineEnd.X - lineStart.X, dy = lineEnd.Y - lineStart.Y, len2 = dx * dx + dy * dy;
            if (len2 == 0) return lineStart;
            double t = ((point.X - lineStart.X) * dx + (point.Y - lineStart.Y) * dy) / len2;
            return new Point2f((float)(lineStart.X + t * dx), (float)(lineStart.Y + t * dy));
        }

        /// <summary>
        /// Where the line through a1, a2 crosses the line through b1, b2; null for parallel lines,
        /// or, with onSegments, when the crossing lies outside either segment.
        /// </summary>
        public static Point2d? GetLineIntersection(Point2d a1, Point2d a2, Point2d b1, Point2d b2, bool onSegments)
        {
            double ax = a2.X - a1.X, ay = a2.Y - a1.Y, bx = b2.X - b1.X, by = b2.Y - b1.Y;
            double den = ax * by - ay * bx;
            if (Math.Abs(den) < 1e-12) return null;
            double t = ((b1.X - a1.X) * by - (b1.Y - a1.Y) * bx) / den;
            double u = ((b1.X - a1.X) * ay - (b1.Y - a1.Y) * ax) / den;
            if (onSegments && (t < 0 || t > 1 || u < 0 || u > 1)) return null;
            return new Point2d(a1.X + t * ax, a1.Y + t * ay);
        }
        #endregion
    }
}
