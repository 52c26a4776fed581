/*
 * Checks the HALCON measuring and geometry steps on synthetic images or fixed coordinates, and
 * compares their outputs with values worked out from how each image was drawn. Most checks run the
 * step as created and again on the copy Reload returns, and both must give the same numbers.
 * Images go out through OpenCV as PNG files in one temporary folder and come back through HALCON's
 * ReadImage. Lens maps live in the static IProcess.dicHCaltabMaps, keyed by name, so a step finds
 * a map only after a test has stored it there or a calibration step has registered it. Several
 * checks add an input key a second time and rely on Params.Inputs.Add replacing the earlier value.
 */
using DaldaRel.Alogrithms;
using DaldaRel.Alogrithms.Halcon;
using HalconDotNet;
using LB_VisionControls;
using OpenCvSharp;
using Xunit;
using static DaldaRel.App.StepCommands;
using static DaldaRel.Tests.StepFiles;

namespace DaldaRel.Tests
{
    public class HalconMeasureTests
    {
        /// <summary>
        /// One folder per test run, named by a fresh GUID, so files from separate runs do not
        /// collide; Draw creates it on first use.
        /// </summary>
        static readonly string Dir = Path.Combine(Path.GetTempPath(), "HalconMeasureTests", Guid.NewGuid().ToString("N"));

        /// <summary>A grey image (200 where bright, else 40) written as PNG (to file, or a new one) and read back as the host reads it.</summary>
        static HObject Draw(int w, int h, Func<double, double, bool> bright, string file = null)
        {
            // The Mat is disposed when Draw returns, which is harmless because the returned image
            // is read back from the file rather than taken from the Mat.
            using var mat = new Mat(h, w, MatType.CV_8UC1);
            // The Mat has h rows and w columns, and bright is called as (column, row), so in the
            // callers x is the column and y the row; x > 120 leaves column 120 dark and column 121
            // bright, which puts the edge at 120.5.
            for (int r = 0; r < h; r++)
                for (int c = 0; c < w; c++)
                    mat.Set(r, c, bright(c, r) ? (byte)200 : (byte)40);
            Directory.CreateDirectory(Dir);
            // A caller that passes a file keeps the image under that name, as the calibration test
            // does for its plate images.
            file ??= Path.Combine(Dir, Guid.NewGuid().ToString("N") + ".png");
            Cv2.ImWrite(file, mat);
            HOperatorSet.ReadImage(out HObject image, file);
            return image;
        }

        [Fact]
        public void FindLineFitsTheEdgeUnderTheSegment()
        {
            IProcess tool = Create("Halcon2D_找线工具");
            tool.InputImage = Draw(300, 200, (x, y) => x > 120); // edge at column 120.5
            // HSegment takes x1, y1, x2, y2, so the segment runs down column 120 from row 20 to
            // row 180; its midpoint row is 100, and a line fitted from top to bottom is reported
            // at -90 degrees.
            tool.Params.ROI = new HSegment(120, 20, 120, 180);
            // Count must equal this caliper number, and every edge point in X must lie on the
            // edge.
            tool.Params.Inputs.Add("卡尺数量", 5);
            IProcess loaded = Reload(tool, "Halcon2D_找线工具");
            // The reloaded copy gets the same image, so both steps run on identical pixels and
            // must meet the same expected values.
            loaded.InputImage = tool.InputImage;
            foreach (IProcess step in new[] { tool, loaded })
            {
                Assert.True(step.Run(), step.Msg);
                Assert.Equal(5, step.Params.Outputs["Count"]);
                Assert.All((List<double>)step.Params.Outputs["X"], x => Assert.Equal(120.5, x, 0.5));
                Assert.Equal(120.5, (double)step.Params.Outputs["CenterX"], 0.5);
                Assert.Equal(100, (double)step.Params.Outputs["CenterY"], 1.0);
                Assert.Equal(-90, (double)step.Params.Outputs["Angle"], 0.5);
            }
        }

        [Fact]
        public void FindArcFitsTheCircleUnderTheArc()
        {
            IProcess tool = Create("Halcon2D_找弧工具");
            // A filled disk of radius 80 centred at column 150, row 140; pixels at distance
            // exactly 80 are still bright, so the fitted edge lies about half a pixel further out,
            // giving the expected radius 80.5.
            tool.InputImage = Draw(300, 300, (x, y) => (x - 150) * (x - 150) + (y - 140) * (y - 140) <= 80 * 80);
            // Both radii are 80 on the disk's centre, and the last two arguments span 0 to π,
            // which the outputs report back as StartAngle 0 and EndAngle 180 degrees.
            tool.Params.ROI = new HEllipse(150, 140, 0, 80, 80, 0, Math.PI);
            IProcess loaded = Reload(tool, "Halcon2D_找弧工具");
            loaded.InputImage = tool.InputImage;
            foreach (IProcess step in new[] { tool, loaded })
            {
                Assert.True(step.Run(), step.Msg);
                Assert.Equal(6, step.Params.Outputs["Count"]);
                Assert.Equal(150, (double)step.Params.Outputs["CenterX"], 1.0);
                Assert.Equal(140, (double)step.Params.Outputs["CenterY"], 1.0);
                Assert.Equal(80.5, (double)step.Params.Outputs["Radius"], 1.0);
                Assert.Equal(0, (double)step.Params.Outputs["StartAngle"], 1.0);
                Assert.Equal(180, (double)step.Params.Outputs["EndAngle"], 1.0);
            }
        }

        [Fact]
        public void LineStepFollowsTheFixtureItNamesAsItsStepLastMadeIt()
        {
            IProcess line = Create("Halcon2D_找线工具");
            line.Params.ROI = new HSegment(120, 20, 120, 180);
            line.Params.Fixture = new Fixture("PartA"); // saved at 0,0
            // The fixture is attached before Reload, so what is checked is how the reloaded step
            // follows PartA.
            line = Reload(line, "Halcon2D_找线工具");
            IProcess fixture = Create("创建固定跟随");
            fixture.Params.Inputs.Add("X", 30.0);
            fixture.Params.Inputs.Add("Y", 10.0);
            fixture.Params.Inputs.Add("Name", "PartA");
            // Running this step sets PartA to (30, 10). The line step was saved earlier, yet it
            // must use these new values when it runs, not the 0,0 stored with it.
            Assert.True(fixture.Run());

            line.InputImage = Draw(300, 220, (x, y) => x > 150); // edge at column 150.5, 30 on from the ROI
            Assert.True(line.Run(), line.Msg);
            // Both offsets are applied: the ROI moves 30 columns to column 150, where the edge now
            // lies at 150.5, and 10 rows, so it spans rows 30 to 190 with its centre at row 110;
            // the image is 220 rows tall to hold it.
            Assert.Equal(150.5, (double)line.Params.Outputs["CenterX"], 0.5);
            Assert.Equal(110, (double)line.Params.Outputs["CenterY"], 1.0);
        }

        /// <summary>A lens map centred at (320, 240) with 1e-6 per pixel² of distortion: (520, 240) ↦ (512.308, 240), (320, 140) ↦ (320, 140.990).</summary>
        static void AddLensMap(string name)
        {
            // A kappa of 1e4 per square metre with pixels of 1e-5 m gives 1e4 × (1e-5)² = 1e-6 per
            // pixel²; the division model then maps (520, 240), 200 pixels from the centre, to 320
            // + 200 / (1 + 1e-6 × 200²) = 320 + 192.308.
            BaseCalib.gen_cam_par_area_scan_division(0.01, 1e4, 1e-5, 1e-5, 320, 240, 640, 480, out HTuple cam);
            // Steps find the map under this name through their 畸变关系 input.
            IProcess.dicHCaltabMaps[name] = new HCaltabMap(cam, 0.1, new HTuple(new double[] { 0, 0, 1, 0, 0, 0, 0 }));
        }

        [Fact]
        public void SegmentIsCorrectedThroughTheNamedMap()
        {
            AddLensMap("lens");
            IProcess tool = Create("创建线段工具");
            tool.Params.Inputs.Add("P1X", 520);
            tool.Params.Inputs.Add("P1Y", 240);
            tool.Params.Inputs.Add("P2X", 320);
            tool.Params.Inputs.Add("P2Y", 140);
            tool.Params.Inputs.Add("畸变关系", "lens");
            tool.Params.Inputs.Add("是否畸变转换", true);
            IProcess loaded = Reload(tool, "创建线段工具");
            foreach (IProcess step in new[] { tool, loaded })
            {
                Assert.True(step.Run(), step.Msg);
                // Each endpoint is corrected through the map before the midpoint is taken, so x =
                // (512.3077 + 320) / 2 and y = (240 + 140.9901) / 2, both checked to three
                // decimals.
                Assert.Equal((512.3077 + 320) / 2, (double)step.Params.Outputs["CenterX"], 3);
                Assert.Equal((240 + 140.9901) / 2, (double)step.Params.Outputs["CenterY"], 3);
            }
        }

        [Fact]
        public void PerpendicularFootWithAndWithoutTheMap()
        {
            AddLensMap("lens");
            IProcess tool = Create("创建垂线工具");
            tool.Params.Inputs.Add("X", 320);
            tool.Params.Inputs.Add("Y", 140);
            // The segment lies on row 240, which passes through the lens centre, so the foot of
            // the perpendicular from (320, 140) is (320, 240) and the uncorrected length is 100.
            tool.Params.Inputs.Add("HSegment", new HSegment(0, 240, 640, 240));
            IProcess loaded = Reload(tool, "创建垂线工具");
            Assert.True(loaded.Run(), loaded.Msg);
            Assert.Equal(320, (double)loaded.Params.Outputs["FeetX"], 3);
            Assert.Equal(240, (double)loaded.Params.Outputs["FeetY"], 3);
            Assert.Equal(100, (double)loaded.Params.Outputs["Length"], 3);

            // With the map on, the point moves to (320, 140.990), while the segment stays on row
            // 240 because points on the centre row keep their row; the length drops to 99.0099.
            loaded.Params.Inputs.Add("是否畸变转换", true);
            loaded.Params.Inputs.Add("畸变关系", "lens");
            Assert.True(loaded.Run(), loaded.Msg);
            Assert.Equal(240 - 140.9901, (double)loaded.Params.Outputs["Length"], 3);

            // A map name that is not in the dictionary makes Run fail, with a message made of the
            // input key, the name and a fixed suffix.
            loaded.Params.Inputs.Add("畸变关系", "no such lens");
            Assert.False(loaded.Run());
            Assert.Equal("畸变关系no such lens不存在", loaded.Msg);
        }

        [Fact]
        public void IntersectionOfTwoSegmentsAndItsFailures()
        {
            IProcess tool = Create("线线交点工具");
            // The base segment lies on y = x and the other on y = 200 − x, so their lines cross at
            // right angles at (100, 100).
            tool.Params.Inputs.Add("基准线段", new HSegment(0, 0, 100, 100));
            tool.Params.Inputs.Add("相交线段", new HSegment(150, 50, 250, -50));
            IProcess loaded = Reload(tool, "线线交点工具");
            Assert.True(loaded.Run(), loaded.Msg);
            Assert.Equal(100, (double)loaded.Params.Outputs["X"], 6);
            Assert.Equal(100, (double)loaded.Params.Outputs["Y"], 6);
            Assert.Equal(90, Math.Abs((double)loaded.Params.Outputs["Angle"]), 6);

            // (100, 100) is an end of the base segment but lies outside the second segment, whose
            // x runs from 150 to 250, so requiring the crossing to lie on both segments makes Run
            // fail.
            loaded.Params.Inputs.Add("要求交点在线段上", true);
            Assert.False(loaded.Run());
            Assert.Equal("两条线段没有交点", loaded.Msg);

            loaded.Params.Inputs.Add("要求交点在线段上", false);
            // y = x + 10 is parallel to the base, so there is no crossing even when it is allowed
            // to lie off the segments, and the message is the same.
            loaded.Params.Inputs.Add("相交线段", new HSegment(0, 10, 100, 110));
            Assert.False(loaded.Run());
            Assert.Equal("两条线段没有交点", loaded.Msg);
        }

        [Fact]
        public void CalibrationFromDotGridsCorrectsTheImageAndIsKept()
        {
            // Plates of 7 × 7 dots seen through a lens centred at (320, 240) whose division model
            // has 3e-7 per pixel² (kappa 52083 m⁻² at 2.4 µm pixels); each pixel shows the plate
            // where its undistorted position lies.
            const double k = 3e-7;
            // ox and oy shift the grid and s is the dot spacing. Each pixel's undistorted position
            // is snapped to the nearest of the 7 × 7 grid points (indices clamped to 0..6), and
            // the pixel is dark only within s/4 of that dot centre, since (s/4)² = s²/16.
            Func<double, double, bool> Plate(double ox, double oy, double s) => (x, y) =>
            {
                double f = 1 / (1 + k * ((x - 320) * (x - 320) + (y - 240) * (y - 240)));
                double u = 320 + (x - 320) * f - ox, v = 240 + (y - 240) * f - oy;
                double i = Math.Max(0, Math.Min(6, Math.Round(u / s))), j = Math.Max(0, Math.Min(6, Math.Round(v / s)));
                return (u - i * s) * (u - i * s) + (v - j * s) * (v - j * s) > s * s / 16;
            };
            // Each view is (offset x, offset y, spacing), and the grid spans 6 × spacing; for the
            // first view 155 + 330 = 485 and 75 + 330 = 405, inside the 640 × 480 frame, and the
            // other three views fit as well.
            var views = new[] { (155.0, 75.0, 55.0), (40.0, 30.0, 50.0), (300.0, 150.0, 48.0), (60.0, 180.0, 45.0) };
            string plates = Path.Combine(Dir, "plates"), saved = Path.Combine(Dir, "caltab"), view = Path.Combine(Dir, "view.png"), corrected = Path.Combine(Dir, "corrected.png");
            Directory.CreateDirectory(plates);
            for (int n = 0; n < views.Length; n++)
                Draw(640, 480, Plate(views[n].Item1, views[n].Item2, views[n].Item3), Path.Combine(plates, $"plate{n}.png"));
            // The plate folder is calibrated as a 7 × 7 grid with the remaining settings given as
            // key=value pairs, and the result is saved to the caltab folder for the next command
            // to load.
            Assert.Contains("calibrated=True", Command(0, "run", "畸变矫正工具", "--calibrate", plates, "XNum=7", "YNum=7", "MarkDist=10", "Focus=4", "Width=640", "Height=480", "--save", saved));

            Draw(640, 480, Plate(155, 75, 55), view);
            // A fresh view of the first plate, corrected with the saved settings, must come out as
            // a 640 × 480 single-channel image written to the corrected path.
            Assert.Contains("OutputImage = 640x480, 1 channel(s)", Command(0, "run", "畸变矫正工具", view, "--load", Path.Combine(saved, "Halcon2D_畸变矫正工具.json"), "--out", corrected));
            // Loading registers the map in the static dictionary under the step's own name, and
            // IsCaltab must be set on it.
            Assert.True(IProcess.dicHCaltabMaps["Halcon2D_畸变矫正工具"].IsCaltab);
            Assert.True(Cv2.FindCirclesGrid(Cv2.ImRead(corrected, ImreadModes.Grayscale), new Size(7, 7), out Point2f[] dots));
            // Every dot in the corrected image must lie within one pixel of the undistorted grid
            // 155 + 55i, 75 + 55j; IEEERemainder gives the signed distance to the nearest grid
            // line, so 210.4 − 155 = 55.4 leaves 0.4.
            Assert.All(dots, p => Assert.True(Math.Abs(Math.IEEERemainder(p.X - 155, 55)) < 1 && Math.Abs(Math.IEEERemainder(p.Y - 75, 55)) < 1, $"{p}"));

            // Calibrated again after loading: other steps get the new map, not the one it released.
            Assert.Contains("calibrated=True", Command(0, "run", "畸变矫正工具", "--load", Path.Combine(saved, "Halcon2D_畸变矫正工具.json"), "--calibrate", plates,
                "XNum=7", "YNum=7", "MarkDist=10", "Focus=4", "Width=640", "Height=480"));
            // The replacing map must still hold the calibration images.
            Assert.NotEmpty(IProcess.dicHCaltabMaps["Halcon2D_畸变矫正工具"].GetCaltbImages());
        }
    }
}
