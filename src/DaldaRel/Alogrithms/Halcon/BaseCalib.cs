using HalconDotNet;
using Newtonsoft.Json;
using OpenCvSharp;
using Size = OpenCvSharp.Size;

namespace DaldaRel.Alogrithms.Halcon
{
    /// <summary>
    /// Camera calibration with a plate of XNum × YNum dark circular marks MarkDist mm apart.
    /// </summary>
    public static class BaseCalib
    {
        private class CaltabDescription
        {
            public int XNum, YNum;
            public double MarkDist, DiameterRatio;
        }

        /// <summary>Writes the plate's description file into the folder and gives its path.</summary>
        public static void CreateCaltab(out string CaltabFile, string FilePath, double XNum, double YNum, double MarkDist, double DiameterRatio)
        {
            Directory.CreateDirectory(FilePath);
            CaltabFile = Path.Combine(FilePath, $"caltab_{(int)XNum}x{(int)YNum}.descr");
            var description = new CaltabDescription { XNum = (int)XNum, YNum = (int)YNum, MarkDist = MarkDist, DiameterRatio = DiameterRatio };
            File.WriteAllText(CaltabFile, JsonConvert.SerializeObject(description, Formatting.Indented));
        }

        /// <summary>Camera parameters of the area-scan division model (focus, sizes in metres; centre and size in pixels).</summary>
        public static void gen_cam_par_area_scan_division(HTuple hv_Focus, HTuple hv_Kappa, HTuple hv_Sx, HTuple hv_Sy,
            HTuple hv_Cx, HTuple hv_Cy, HTuple hv_ImageWidth, HTuple hv_ImageHeight, out HTuple hv_CameraParam)
        {
            hv_CameraParam = new HTuple("area_scan_division").TupleConcat(hv_Focus).TupleConcat(hv_Kappa).TupleConcat(hv_Sx)
                .TupleConcat(hv_Sy).TupleConcat(hv_Cx).TupleConcat(hv_Cy).TupleConcat(hv_ImageWidth).TupleConcat(hv_ImageHeight);
        }

        /// <summary>
        /// Finds the plate's marks in each image and calibrates focus, kappa and centre from the
        /// start parameters (Sx and Sy stay). Gives the camera parameters, the pose of the plate in
        /// the first image (x, y, z in m, rotations in degrees, type 0), the RMS error in pixels,
        /// the images the plate was found in and crosses on the marks. Null results and Msg tell of a
        /// failure.
        /// </summary>
        public static void CaltabCalib(HTuple StartCamPar, List<HObject> lst_Images, out HTuple CamParam, out HTuple Pose, out HTuple Errors,
            out HObject SelectedImages, out HObject Board, out string Msg, string CaltabFile)
        {
            CamParam = null; Pose = null; Errors = null;
            HOperatorSet.GenEmptyObj(out SelectedImages);
            HOperatorSet.GenEmptyObj(out Board);
            var plate = JsonConvert.DeserializeObject<CaltabDescription>(File.ReadAllText(CaltabFile));
            var model = new List<Point3f>();
            for (int y = 0; y < plate.YNum; y++)
                for (int x = 0; x < plate.XNum; x++)
                    model.Add(new Point3f((float)(x * plate.MarkDist / 1000), (float)(y * plate.MarkDist / 1000), 0));
            var objectPoints = new List<List<Point3f>>();
            var imagePoints = new List<List<Point2f>>();
            foreach (HObject image in lst_Images)
            {
                TAlgorithm.HObject2Mat(image, out Mat gray);
                if (gray.Channels() != 1) Cv2.CvtColor(gray, gray, ColorConversionCodes.BGR2GRAY);
                if (!Cv2.FindCirclesGrid(gray, new Size(plate.XNum, plate.YNum), out Point2f[] centers, FindCirclesGridFlags.SymmetricGrid))
                    continue;
                objectPoints.Add(model);
                imagePoints.Add(centers.ToList());
                HOperatorSet.ConcatObj(SelectedImages, image, out SelectedImages);
                HOperatorSet.GenCrossContourXld(out HObject crosses, centers.Select(p => (double)p.Y).ToArray(), centers.Select(p => (double)p.X).ToArray(), 20, 0);
                HOperatorSet.ConcatObj(Board, crosses, out Board);
            }
            if (imagePoints.Count == 0)
            {
                Msg = "标定图片中未找到标定板";
                return;
            }
            double focus = StartCamPar[1].D, sx = StartCamPar[3].D, sy = StartCamPar[4].D;
            var camera = new double[,] { { focus / sx, 0, StartCamPar[5].D }, { 0, focus / sy, StartCamPar[6].D }, { 0, 0, 1 } };
            var dist = new double[5];
            double rms = Cv2.CalibrateCamera(objectPoints, imagePoints, new Size(StartCamPar[7].I, StartCamPar[8].I), camera, dist,
                out Vec3d[] rvecs, out Vec3d[] tvecs,
                CalibrationFlags.UseIntrinsicGuess | CalibrationFlags.FixAspectRatio | CalibrationFlags.ZeroTangentDist | CalibrationFlags.FixK2 | CalibrationFlags.FixK3);
            // OpenCV's k1 (normalised radius) turns into the division model's kappa (radius in metres): kappa = k1 / f².
            double f = camera[0, 0] * sx;
            gen_cam_par_area_scan_division(f, dist[0] / (f * f), sx, sy, camera[0, 2], camera[1, 2], StartCamPar[7], StartCamPar[8], out CamParam);
            Cv2.Rodrigues(new[] { rvecs[0].Item0, rvecs[0].Item1, rvecs[0].Item2 }, out double[,] rot, out _);
            // Rotations about x, then y, then z: R = Rx(a)·Ry(b)·Rz(c).
            double b = Math.Asin(Math.Max(-1, Math.Min(1, rot[0, 2])));
            double a = Math.Atan2(-rot[1, 2], rot[2, 2]), c = Math.Atan2(-rot[0, 1], rot[0, 0]);
            Pose = new double[] { tvecs[0].Item0, tvecs[0].Item1, tvecs[0].Item2, a * 180 / Math.PI, b * 180 / Math.PI, c * 180 / Math.PI, 0 };
            Errors = rms;
            Msg = $"标定成功,{imagePoints.Count}张图片,误差{rms:F3}像素";
        }
    }
}
