using DaldaRel.Alogrithms;
using DaldaRel.Alogrithms.OpenCvSharp;
using LB_VisionControls;
using OpenCvSharp;
using Xunit;
using ZXing;
using static DaldaRel.App.StepCommands;

namespace DaldaRel.Tests
{
    public class OpenCvToolTests
    {
        /// <summary>A 40x28 plate (200) with a dark hole and a dark notch, turned deg counter-clockwise (as seen) about c.</summary>
        static void Part(Mat m, Point2f c, double deg)
        {
            double a = deg * Math.PI / 180;
            // P maps part coordinates to the image, where y grows downward. For example, deg 90
            // gives P(20, 0) = (c.X, c.Y - 20), straight up.
            OpenCvSharp.Point P(double x, double y) => new OpenCvSharp.Point(c.X + x * Math.Cos(a) + y * Math.Sin(a), c.Y - x * Math.Sin(a) + y * Math.Cos(a));
            Cv2.FillConvexPoly(m, new[] { P(-20, -14), P(20, -14), P(20, 14), P(-20, 14) }, Scalar.All(200));
            // The hole and the notch make the plate look different when turned 180°, so each copy
            // has one pose.
            Cv2.Circle(m, P(-8, 0), 6, Scalar.All(60), -1);
            Cv2.FillConvexPoly(m, new[] { P(6, -14), P(14, -14), P(14, 0), P(6, 0) }, Scalar.All(60));
        }

        static List<double> Out(IProcess step, string key) => (List<double>)step.Params.Outputs[key];

        [Fact]
        public void TemplateFindsEachTurnedCopyAndKeepsItsSettings()
        {
            // 48x36 leaves a 4 px border around the 40x28 plate.
            var template = new Mat(36, 48, MatType.CV_8UC1, Scalar.Black);
            Part(template, new Point2f(24, 18), 0);
            // Copies beyond 500 px and at both ends of the default angle range (-5..5).
            var scene = new Mat(600, 800, MatType.CV_8UC3, Scalar.Black);
            var placed = new[] { (x: 150, y: 120, deg: 0), (x: 600, y: 450, deg: 5), (x: 400, y: 250, deg: -5) };
            foreach (var p in placed) Part(scene, new Point2f(p.x, p.y), p.deg);

            var tool = (FindModelTool)Create("OpenCvSharp_模板匹配工具");
            Assert.True(tool.CreateModel(template));
            tool.InputImage = scene;
            Assert.True(tool.Run(), tool.Msg);
            Assert.Equal(3, tool.Params.Outputs["Count"]);
            Assert.Equal(3, Out(tool, "CenterX").Count);
            foreach (var p in placed)
            {
                // Output order is not assumed, so each copy is found by its X within 1 px.
                int i = Out(tool, "CenterX").FindIndex(x => Math.Abs(x - p.x) <= 1);
                Assert.True(i >= 0, $"no match at {p.x}");
                Assert.Equal(p.y, Out(tool, "CenterY")[i], 0);
                // Phi is in radians; 5° is about 0.0873.
                Assert.Equal(p.deg * Math.PI / 180, Out(tool, "Phi")[i], 3);
                Assert.True(Out(tool, "Score")[i] > 0.9);
            }

            // Add replaces the value of an existing key, so these inputs can be changed and reset
            // between runs.
            tool.Params.Inputs.Add("NumMatches", 1);
            Assert.True(tool.Run());
            Assert.Equal(new List<double> { 150 }, Out(tool, "CenterX"));
            // 0 lifts the match limit again. With no angle range only pose 0 is searched, so only
            // the unturned copy at 150 is required.
            tool.Params.Inputs.Add("NumMatches", 0);
            tool.Params.Inputs.Add("AngleStart", 0.0);
            tool.Params.Inputs.Add("AngleExtent", 0.0);
            Assert.True(tool.Run());
            Assert.Contains(150, Out(tool, "CenterX"));
            Assert.All(Out(tool, "Phi"), phi => Assert.Equal(0, phi));
            List<double> atZero = Out(tool, "CenterX");
            // Asking for more matches than exist fails the run and resets Count to 0.
            tool.Params.Inputs.Add("MinCount", 4);
            Assert.False(tool.Run());
            Assert.Equal(0, tool.Params.Outputs["Count"]);

            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            tool.strProcessName = "Find1";
            Assert.True(tool.Save(dir));
            var loaded = (FindModelTool)Create("OpenCvSharp_模板匹配工具");
            Assert.True(loaded.Load(Path.Combine(dir, "Find1.json")));
            Assert.Equal(4, ProcessParams.ConvertToInt32(loaded.Params.Inputs["MinCount"]));
            Assert.Equal(0.0, Convert.ToDouble(loaded.Params.Inputs["AngleExtent"]));
            // A norm of 0 means the template comes back pixel for pixel.
            Assert.Equal(0, Cv2.Norm(template, loaded.ModelID.hoImage));
            // MinCount is reset so the run passes. The loaded AngleExtent of 0 should then give
            // the same centres as atZero.
            loaded.Params.Inputs.Add("MinCount", 0);
            loaded.InputImage = scene;
            Assert.True(loaded.Run(), loaded.Msg);
            Assert.Equal(atZero, Out(loaded, "CenterX"));

            // Settings whose template file is gone load no template, not the one loaded before.
            tool.strProcessName = "Find2";
            Assert.True(tool.Save(dir));
            File.Delete(Path.Combine(dir, "Find2", "Find2.bmp"));
            Assert.False(loaded.Load(Path.Combine(dir, "Find2.json")));
            Assert.False(loaded.Run());
            Assert.Equal("未创建模板", loaded.Msg);
        }

        [Fact]
        public void TemplateFindsEveryCopyAtOnePose()
        {
            var template = new Mat(36, 48, MatType.CV_8UC1, Scalar.Black);
            Part(template, new Point2f(24, 18), 0);
            var scene = new Mat(300, 640, MatType.CV_8UC1, Scalar.Black);
            foreach (int x in new[] { 100, 300, 500 }) Part(scene, new Point2f(x, 150), 0);
            var tool = (FindModelTool)Create("OpenCvSharp_模板匹配工具");
            Assert.True(tool.CreateModel(template));
            tool.InputImage = scene;
            Assert.True(tool.Run(), tool.Msg);
            Assert.Equal(new[] { 100.0, 300, 500 }, Out(tool, "CenterX").Select(x => Math.Round(x)).OrderBy(x => x));
            Assert.All(Out(tool, "Phi"), phi => Assert.Equal(0, phi));
            // An even grey scene finds nothing, yet Run still succeeds with Count 0.
            tool.InputImage = new Mat(300, 640, MatType.CV_8UC1, Scalar.All(90));
            Assert.True(tool.Run(), tool.Msg);
            Assert.Equal(0, tool.Params.Outputs["Count"]);
        }

        [Fact]
        public void LineAlongEdgeGivesSubPixelPoints()
        {
            // A vertical edge at x = 149.8 (30 to 200): pixel 150 is 70 % bright.
            var image = new Mat(300, 300, MatType.CV_8UC1, Scalar.All(30));
            Cv2.Rectangle(image, new Rect(151, 0, 149, 300), Scalar.All(200), -1);
            // 30 + 0.7 * 170 = 149. Pixel 150 spans 149.5..150.5, so 70 % bright puts the edge at
            // 149.5 + 0.3 = 149.8.
            Cv2.Rectangle(image, new Rect(150, 0, 1, 300), Scalar.All(30 + 0.7 * 170), -1);
            var tool = Create("OpenCvSharp_找线工具");
            tool.Params.ROI = new HSegment(150, 50, 150, 250);
            tool.InputImage = image;
            Assert.True(tool.Run(), tool.Msg);
            Assert.Equal(66, tool.Params.Outputs["Count"]);
            Assert.All(Out(tool, "X"), x => Assert.Equal(149.8, x, 2));
            Assert.All(Out(tool, "Y"), y => Assert.InRange(y, 50, 250));
            Assert.Equal(149.8, (double)tool.Params.Outputs["CenterX"], 2);
            // 150 is the middle of the segment's y range, 50..250.
            Assert.Equal(150, (double)tool.Params.Outputs["CenterY"], 0);
            // A vertical line is ±90°; only the size is checked.
            Assert.Equal(90, Math.Abs((double)tool.Params.Outputs["Angle"]), 2);

            // x 60 lies in flat dark ground, where there is no edge.
            tool.Params.ROI = new HSegment(60, 50, 60, 250);
            Assert.False(tool.Run());
            Assert.Equal("找线失败", tool.Msg);

            // A linear ramp from x = 145 to 155: the first edge pixel of each profile has no
            // gradient peak to fit, so it is kept as it is.
            image.SetTo(Scalar.All(200));
            // Each pixel rises by 17 from x 145, so x 155 is 30 + 17 * 10 = 200, matching the
            // bright area beyond it.
            for (int x = 0; x < 156; x++) image.ColRange(x, x + 1).SetTo(Scalar.All(30 + 17 * Math.Max(0, x - 145)));
            tool.Params.ROI = new HSegment(150, 50, 150, 250);
            tool.Params.Inputs.Add("边缘位置", "First");
            Assert.True(tool.Run(), tool.Msg);
            Assert.Equal(66, tool.Params.Outputs["Count"]);
            Assert.All(Out(tool, "X"), x => Assert.Equal(155, x));
        }

        static void Code(Mat image, BarcodeFormat format, string text, Rect where)
        {
            // The code is sized to the rectangle. OpenCV's CopyTo into a sub-Mat of another size
            // reallocates the target and leaves image unchanged.
            var code = new BarcodeWriterPixelData { Format = format, Options = { Width = where.Width, Height = where.Height, Margin = 10 } }.Write(text);
            // ZXing pixel data is 4 bytes per pixel; it is turned to grey for the 8-bit image.
            using (var bgra = Mat.FromPixelData(code.Height, code.Width, MatType.CV_8UC4, code.Pixels))
            using (var grey = bgra.CvtColor(ColorConversionCodes.BGRA2GRAY))
                grey.CopyTo(image[where]);
        }

        [Fact]
        public void CodesAreReadAndPickedByHead()
        {
            var image = new Mat(420, 340, MatType.CV_8UC1, Scalar.All(255));
            Code(image, BarcodeFormat.CODE_128, "ABC12345", new Rect(20, 20, 300, 80));
            Code(image, BarcodeFormat.CODE_128, "XYZ987", new Rect(20, 130, 300, 80));
            Code(image, BarcodeFormat.QR_CODE, "HELLO-QR-1", new Rect(20, 240, 160, 160));
            var tool = Create("Z读码工具");
            tool.InputImage = image;
            Assert.True(tool.Run(), tool.Msg);
            Assert.Equal(new[] { "ABC12345", "XYZ987" }, ((List<string>)tool.Params.Outputs["CodeStrings"]).OrderBy(t => t));
            Assert.Equal(2, tool.Params.Outputs["Count"]);

            tool.Params.Inputs.Add("CodeHead", "XYZ");
            Assert.True(tool.Run(), tool.Msg);
            Assert.Equal(new List<string> { "XYZ987" }, tool.Params.Outputs["CodeStrings"]);
            Assert.Equal(1, tool.Params.Outputs["Count"]);
            // "XYZ987" has 6 characters, so a length of 7 leaves no code and the run fails.
            tool.Params.Inputs.Add("CodeLength", 7);
            Assert.False(tool.Run());
            Assert.Equal(0, tool.Params.Outputs["Count"]);

            tool.Params.Inputs.Add("Code2dType", "QRCode");
            // CodeLength 7 is still set, yet the 10-character QR text comes back.
            tool.Params.Inputs.Add("CodeHead", "");
            Assert.True(tool.Run(), tool.Msg);
            Assert.Equal(new List<string> { "HELLO-QR-1" }, tool.Params.Outputs["CodeStrings"]);
        }
    }
}
