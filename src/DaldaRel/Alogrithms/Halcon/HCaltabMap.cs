/*
 * HCaltabParam holds the plate and start values with defaults. HCaltabMap holds a nine-value
 * camera tuple, the error and the pose, together with a list of images. It corrects single points
 * in closed form and whole images through remap tables that are cached per image size. Save and
 * Load round-trip the tuples as JSON lists of strings and doubles, and the images as bmp files
 * that Load reads back through LoadCaltbImages. Dispose frees the tables and every image in the
 * list.
 */
using HalconDotNet;
using LB_VisionControls;
using Newtonsoft.Json;
using OpenCvSharp;

namespace DaldaRel.Alogrithms.Halcon
{
    /// <summary>
    /// Calibration plate and camera start values of the distortion tool: Focus in mm, Sx and Sy
    /// in µm, Width and Height in pixels; MarkDist in mm.
    /// </summary>
    public class HCaltabParam
    {
        public string FilePath = "";
        public int XNum = 7;
        public int YNum = 7;
        public double MarkDist = 12.5;
        public double DiameterRatio = 0.5;
        public double Focus = 12;
        public double Kappa = 0;
        public double Sx = 2.4;
        public double Sy = 2.4;
        public int Width = 5472;
        public int Height = 3648;

        public HCaltabParam() { }

        public HCaltabParam(string FilePath, int XNum, int YNum, double MarkDist, double DiameterRatio, double Focus, double Kappa, double Sx, double Sy, int Width, int Height)
        {
            this.FilePath = FilePath;
            this.XNum = XNum;
            this.YNum = YNum;
            this.MarkDist = MarkDist;
            this.DiameterRatio = DiameterRatio;
            this.Focus = Focus;
            this.Kappa = Kappa;
            this.Sx = Sx;
            this.Sy = Sy;
            this.Width = Width;
            this.Height = Height;
        }
    }

    /// <summary>
    /// A calibration result (area-scan division model: 'area_scan_division', Focus, Kappa, Sx, Sy,
    /// Cx, Cy, Width, Height) with the images it came from; corrects points and images for the lens
    /// distortion. Saved in a folder as caltab_map.json plus the images.
    /// </summary>
    public class HCaltabMap : IDisposable
    {
        private const string MapFile = "caltab_map.json";
        /// <summary>
        /// Starts empty, so IsCaltab stays false until the constructor or Load supplies the nine
        /// values.
        /// </summary>
        private HTuple camParam = new HTuple();
        private HTuple errors = new HTuple();
        private HTuple pose = new HTuple();
        private List<HObject> images = new List<HObject>();
        /// <summary>
        /// Remap tables owned by this object; ClearMaps disposes them.
        /// </summary>
        private Mat mapX, mapY;

        public HCaltabMap() { }

        public HCaltabMap(HTuple camParam, HTuple errors, HTuple pose)
        {
            this.camParam = camParam;
            this.errors = errors;
            this.pose = pose;
        }

        /// <summary>
        /// Nine entries: the model name at index 0, then Focus, Kappa, Sx, Sy, Cx, Cy, Width and
        /// Height, as built by gen_cam_par_area_scan_division.
        /// </summary>
        public bool IsCaltab => camParam != null && camParam.Length == 9;

        private double Kappa => camParam[2].D;
        private double Sx => camParam[3].D;
        private double Sy => camParam[4].D;
        private double Cx => camParam[5].D;
        private double Cy => camParam[6].D;

        /// <summary>The undistorted position of an image point (division model, closed form).</summary>
        public bool GetCaltbPoint(HPoint OriPoint, out HPoint CaltbPoint)
        {
            // Without calibration, the output is a copy of the input point.
            CaltbPoint = new HPoint(OriPoint);
            if (!IsCaltab) return false;
            // Worked example: with Cx=100, Sx=Sy=0.001 and Kappa=-10, pixel (200,100) gives x=0.1
            // and f=1/0.9, so it moves to X≈211.1. With Kappa=0, f is 1 and the point stays.
            double x = (OriPoint.X - Cx) * Sx, y = (OriPoint.Y - Cy) * Sy;
            double f = 1 / (1 + Kappa * (x * x + y * y));
            CaltbPoint = new HPoint(x * f / Sx + Cx, y * f / Sy + Cy, OriPoint.Phi);
            return true;
        }

        /// <summary>The image with the lens distortion removed (same size).</summary>
        public bool GetCaltbImage(HObject OriImage, out HObject CaltbImage)
        {
            // Without calibration, the caller gets back the same image object.
            CaltbImage = OriImage;
            if (!IsCaltab) return false;
            TAlgorithm.HObject2Mat(OriImage, out Mat src);
            int rows = src.Rows, cols = src.Cols;
            // The tables are rebuilt only when none exist or the size changes; Load clears them so
            // that new parameters take effect.
            if (mapX == null || mapX.Rows != rows || mapX.Cols != cols)
            {
                // Built once per image size: every image of the camera is corrected the same way.
                var xs = new float[rows * cols];
                var ys = new float[rows * cols];
                for (int r = 0; r < rows; r++)
                    for (int c = 0; c < cols; c++)
                    {
                        // Inverse of the division model: the distorted point that maps onto (r, c).
                        double x = (c - Cx) * Sx, y = (r - Cy) * Sy, ru2 = x * x + y * y;
                        // Remap needs, for each output pixel, where to sample, so this solves r_d
                        // = 2·r_u/(1+√(1−4κ·r_u²)). From the example above, r_u≈0.1111 gives
                        // g=0.9, so pixel 211.1 samples 200. When the root is not positive, no
                        // real solution exists and g=1 leaves the pixel in place.
                        double root = 1 - 4 * Kappa * ru2;
                        double g = root <= 0 ? 1 : 2 / (1 + Math.Sqrt(root));
                        xs[r * cols + c] = (float)(x * g / Sx + Cx);
                        ys[r * cols + c] = (float)(y * g / Sy + Cy);
                    }
                ClearMaps();
                mapX = new Mat(rows, cols, MatType.CV_32FC1);
                mapY = new Mat(rows, cols, MatType.CV_32FC1);
                // SetArray fills the tables row by row, matching the r*cols+c index.
                mapX.SetArray(xs);
                mapY.SetArray(ys);
            }
            using var dst = new Mat();
            // Output pixels that sample outside the source take OpenCV's default constant border.
            Cv2.Remap(src, dst, mapX, mapY, InterpolationFlags.Linear);
            TAlgorithm.Mat2HObject(dst, out CaltbImage);
            return true;
        }

        /// <summary>
        /// The live list is returned, so changes by the caller affect Save and Dispose.
        /// </summary>
        public List<HObject> GetCaltbImages() => images;

        public void AddCaltbImage(HObject image) => images.Add(image);

        public void AddCaltbImages(List<HObject> lst) => images.AddRange(lst);

        public void ClearCaltbImages() => images.Clear();

        /// <summary>Adds every image file (bmp, png, jpg, tif) in the folder, in name order.</summary>
        public bool LoadCaltbImages(string dir)
        {
            if (!Directory.Exists(dir)) return false;
            // Files are matched by extension, ignoring case, sorted by path, and added after any
            // images already held.
            foreach (string file in Directory.GetFiles(dir).Where(f => new[] { ".bmp", ".png", ".jpg", ".jpeg", ".tif", ".tiff" }
                .Contains(Path.GetExtension(f).ToLowerInvariant())).OrderBy(f => f))
            {
                HOperatorSet.ReadImage(out HObject image, file);
                images.Add(image);
            }
            // Images already held count too, so this can be true even when the folder adds none.
            return images.Count > 0;
        }

        public bool Save(string dir)
        {
            try
            {
                Directory.CreateDirectory(dir);
                var data = new Dictionary<string, object>
                {
                    ["CamParam"] = Values(camParam),
                    ["Errors"] = Values(errors),
                    ["Pose"] = Values(pose)
                };
                File.WriteAllText(Path.Combine(dir, MapFile), JsonConvert.SerializeObject(data, Formatting.Indented));
                for (int i = 0; i < images.Count; i++)
                    HOperatorSet.WriteImage(images[i], "bmp", 0, Path.Combine(dir, $"caltb_{i:D2}.bmp"));
                return true;
            }
            catch (Exception ex)
            {
                // Failures are logged and reported as false, never rethrown.
                LB_SmartVisionCommon.AsyncLogHelper.Error("保存标定失败:" + ex.Message);
                return false;
            }
        }

        public bool Load(string dir)
        {
            try
            {
                string file = Path.Combine(dir, MapFile);
                if (!File.Exists(file)) return false;
                // Json.NET gives strings, longs or doubles here; Tuple turns every non-string into
                // a double. A missing key throws and lands in the catch.
                var data = JsonConvert.DeserializeObject<Dictionary<string, List<object>>>(File.ReadAllText(file));
                ClearMaps();
                camParam = Tuple(data["CamParam"]);
                errors = Tuple(data["Errors"]);
                pose = Tuple(data["Pose"]);
                // The held images are replaced by the folder's images.
                images.Clear();
                LoadCaltbImages(dir);
                // The result is true only when the loaded camera tuple has nine values.
                return IsCaltab;
            }
            catch (Exception ex)
            {
                LB_SmartVisionCommon.AsyncLogHelper.Error("读取标定失败:" + ex.Message);
                return false;
            }
        }

        private static List<object> Values(HTuple t) =>
            Enumerable.Range(0, t?.Length ?? 0).Select(i => t[i].Type == HTupleType.STRING ? (object)t[i].S : t[i].D).ToList();

        private static HTuple Tuple(List<object> values)
        {
            var t = new HTuple();
            foreach (object v in values)
                t.Append(v is string s ? new HTuple(s) : new HTuple(Convert.ToDouble(v)));
            return t;
        }

        private void ClearMaps()
        {
            mapX?.Dispose();
            mapY?.Dispose();
            mapX = mapY = null;
        }

        public void Dispose()
        {
            ClearMaps();
            // The list owns its images, including any the caller added, so they are unusable after
            // Dispose.
            foreach (var image in images) image?.Dispose();
            images.Clear();
        }
    }
}
