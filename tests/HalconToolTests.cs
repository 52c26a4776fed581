/*
 * Checks the HALCON inspection steps and the image conversion steps on images drawn with OpenCV or
 * encoded with ZXing, converting between Mat, Bitmap and HObject through TAlgorithm and
 * BitmapConverter. Template steps get their models from Model, which trains one template on a
 * single drawn mark. Many checks then run both the step and its copy from Reload and expect the
 * same outputs. Steps take their settings from Params.Inputs, where adding a key again replaces
 * its value, and report through Params.Outputs, Msg and Record. The enhancement test writes a
 * configuration file under the program folder and removes it afterwards.
 */
using System.Drawing;
using DaldaRel.Alogrithms;
using DaldaRel.Alogrithms.Halcon;
using HalconDotNet;
using LB_SmartVisionCommon;
using Newtonsoft.Json;
using OpenCvSharp;
using OpenCvSharp.Extensions;
using Xunit;
using ZXing;
using static DaldaRel.App.StepCommands;
using static DaldaRel.Tests.StepFiles;

namespace DaldaRel.Tests
{
    public class HalconToolTests
    {
        /// <summary>
        /// A w×h grey image at level bg; marks (x, y, kind) are centred at (x, y): kind 0 an L of
        /// two bars, kind 1 a ring with a dot.
        /// </summary>
        static Mat Draw(int w, int h, int bg, params (int x, int y, int kind)[] marks)
        {
            // The background and the marks are flat grey levels (marks at 230), so a match depends
            // only on shape.
            var img = new Mat(h, w, MatType.CV_8UC1, Scalar.All(bg));
            foreach (var (x, y, kind) in marks)
                if (kind == 0)
                {
                    // The L's upright is a 10 × 31 bar from column x−15 to x−6 and rows y−15 to
                    // y+15; its foot is a 31 × 10 bar over columns x−15 to x+15 and rows y+6 to
                    // y+15.
                    Cv2.Rectangle(img, new Rect(x - 15, y - 15, 10, 31), Scalar.All(230), -1);
                    Cv2.Rectangle(img, new Rect(x - 15, y + 6, 31, 10), Scalar.All(230), -1);
                }
                else
                {
                    // A ring of radius 13 and line width 4, with a filled dot of radius 3 placed 5
                    // pixels right of and 5 above the centre.
                    Cv2.Circle(img, x, y, 13, Scalar.All(230), 4);
                    Cv2.Circle(img, x + 5, y - 5, 3, Scalar.All(230), -1);
                }
            return img;
        }

        static HObject H(Mat mat)
        {
            TAlgorithm.Mat2HObject(mat, out HObject image);
            return image;
        }

        static Mat AsMat(object image)
        {
            // A Mat is returned as the same object and a Bitmap is copied into a new Mat; anything
            // else is cast to HObject, so any other type throws InvalidCastException.
            if (image is Mat mat) return mat;
            if (image is Bitmap bitmap) return BitmapConverter.ToMat(bitmap);
            TAlgorithm.HObject2Mat((HObject)image, out mat);
            return mat;
        }

        static HFindModelTool Model(int kind, HFindModelTool.ModelType type, string name)
        {
            var tool = (HFindModelTool)Create("Halcon2D_模板匹配工具");
            tool.strProcessName = name;
            // The template is trained on a 41 × 41 patch with the mark centred at (20, 20); the
            // assert stops the test at once if training fails.
            Assert.True(tool.CreateModel(H(Draw(41, 41, 40, (20, 20, kind))), type, ModelMask: 7));
            return tool;
        }

        [Theory]
        [InlineData(HFindModelTool.ModelType.各向异形模板)]
        [InlineData(HFindModelTool.ModelType.局部变形模板)]
        public void ModelFindsEachCopyAndSurvivesSaveAndLoad(HFindModelTool.ModelType type)
        {
            IProcess step = Model(0, type, "Halcon2D_模板匹配工具");
            step.Params.Inputs.Add("MinScore", 0.7);
            // A step that was never given a model must fail to run.
            Assert.False(Create("Halcon2D_模板匹配工具").Run());
            foreach (IProcess s in new[] { step, Reload(step) })
            {
                // Two L marks at (50, 40) and (150, 75) plus a ring at (100, 80); the ring does
                // not match the L model, so exactly two results come back.
                s.InputImage = H(Draw(200, 120, 40, (50, 40, 0), (150, 75, 0), (100, 80, 1)));
                Assert.True(s.Run(), s.Msg);
                Assert.Equal(2, s.Params.Outputs["Count"]);
                var x = (List<double>)s.Params.Outputs["CenterX"];
                var y = (List<double>)s.Params.Outputs["CenterY"];
                // Results come in no fixed order, so the one with the smaller x is taken as the
                // mark at (50, 40).
                int first = x[0] < x[1] ? 0 : 1;
                Assert.Equal(50, x[first], 1.0);
                Assert.Equal(40, y[first], 1.0);
                Assert.Equal(150, x[1 - first], 1.0);
                Assert.Equal(75, y[1 - first], 1.0);
                // Both copies are drawn unrotated, so every angle must be within 0.02 of zero.
                Assert.All((List<double>)s.Params.Outputs["Phi"], a => Assert.Equal(0, a, 0.02));
                Assert.All((List<double>)s.Params.Outputs["Score"], v => Assert.True(v > 0.9));
            }
        }

        [Fact]
        public void ModelsLoadAPathRelativeToTheProgramFolder()
        {
            // dir is a fresh folder name, and full places that folder inside the program's startup
            // folder.
            string dir = Guid.NewGuid().ToString("N"), full = Path.Combine(System.Windows.Forms.Application.StartupPath, dir);
            var multi = (HFindMultiModelTool)Create("Halcon2D_多模板匹配工具");
            multi.HFindModelTools.Add(Model(0, HFindModelTool.ModelType.各向异形模板, "L"));
            // The model named L that goes into the multi tool is a different object from the one
            // saved on its own. The lone model is saved as L.json and the multi tool under its own
            // name, which are the file names the loads below use.
            Assert.True(Model(0, HFindModelTool.ModelType.各向异形模板, "L").Save(full) && multi.Save(full));
            try
            {
                foreach (var (name, file) in new[] { ("Halcon2D_模板匹配工具", "L"), ("Halcon2D_多模板匹配工具", "Halcon2D_多模板匹配工具") })
                {
                    IProcess step = Create(name);
                    // The path starts with .\ and names only the new folder, so it resolves only
                    // if it is taken relative to the program folder.
                    Assert.True(step.Load($".\\{dir}\\{file}.json"));
                    step.InputImage = H(Draw(100, 80, 40, (50, 40, 0)));
                    Assert.True(step.Run(), step.Msg);
                    Assert.Equal(1, step.Params.Outputs["Count"]);
                }
            }
            finally
            {
                // The folder is removed even when an assert fails.
                Directory.Delete(full, true);
            }
        }

        [Fact]
        public void MultiModelNamesTheModelOfEachMatchAndKeepsItsModels()
        {
            var step = (HFindMultiModelTool)Create("Halcon2D_多模板匹配工具");
            step.HFindModelTools.Add(Model(0, HFindModelTool.ModelType.各向异形模板, "L"));
            step.HFindModelTools.Add(Model(1, HFindModelTool.ModelType.各向异形模板, "Ring"));
            foreach (IProcess s in new[] { step, Reload(step) })
            {
                // A ring at (50, 50) and an L at (140, 45), so each model has exactly one mark of
                // its own to find.
                s.InputImage = H(Draw(200, 100, 40, (50, 50, 1), (140, 45, 0)));
                Assert.True(s.Run(), s.Msg);
                Assert.Equal(2, s.Params.Outputs["Count"]);
                var x = (List<double>)s.Params.Outputs["CenterX"];
                // The record's Msg tuple holds one string per match, in the same order as CenterX,
                // and each string carries the name of the model that matched (".Ring-" or ".L-");
                // that shared index ties each x to its model.
                HTuple msg = ((MsgRecord)s.Record).Msg;
                var names = Enumerable.Range(0, msg.Length).Select(i => msg[i].S).ToArray();
                int ring = Array.FindIndex(names, n => n.Contains(".Ring-"));
                Assert.Equal(50, x[ring], 1.0);
                Assert.Equal(140, x[1 - ring], 1.0);
                Assert.Contains(".L-", names[1 - ring]);
            }

            // A MinScore below 0.5 also finds a weaker match: a thin bar like the L's foot.
            Mat bar = Draw(200, 100, 40, (50, 50, 0));
            // A 31 × 3 bar over columns 135 to 165 and rows 70 to 72, centred on column 150. It
            // has the width of the L's foot but is much thinner, so it can only reach a lower
            // score.
            bar[new Rect(135, 70, 31, 3)].SetTo(Scalar.All(230));
            // This runs on the original step. At 0.4 one result must be centred within 2 pixels of
            // column 150.
            step.Params.Inputs.Add("MinScore", 0.4);
            step.InputImage = H(bar);
            Assert.True(step.Run(), step.Msg);
            Assert.Contains((List<double>)step.Params.Outputs["CenterX"], x => Math.Abs(x - 150) < 2);
        }

        static Mat Codes(params (BarcodeFormat format, string text, int x, int y, int w, int h)[] codes)
        {
            // Codes are drawn in black on a white canvas of 300 columns by 220 rows.
            var img = new Mat(220, 300, MatType.CV_8UC1, Scalar.All(255));
            foreach (var (format, text, x0, y0, w, h) in codes)
            {
                // ZXing's matrix is indexed [column, row], so bits[c, r] sets the pixel at column
                // x0 + c, row y0 + r.
                var bits = new MultiFormatWriter().encode(text, format, w, h);
                for (int r = 0; r < bits.Height; r++)
                    for (int c = 0; c < bits.Width; c++)
                        if (bits[c, r]) img.Set(y0 + r, x0 + c, (byte)0);
            }
            return img;
        }

        [Fact]
        public void CodeReaderReadsQrAndBarCodesAndPicksOneByHeadAndLength()
        {
            IProcess step = Create("Halcon2D_读码工具");
            step.Params.Inputs.Add("Code2dType", "QRCode");
            // A 200 × 200 QR code at (50, 10) covers rows 10 to 209 of the 220-row canvas.
            step.InputImage = H(Codes((BarcodeFormat.QR_CODE, "DaldaRel-QR-0001", 50, 10, 200, 200)));
            Assert.True(step.Run(), step.Msg);
            Assert.Equal(new List<string> { "DaldaRel-QR-0001" }, step.Params.Outputs["CodeStrings"]);
            Assert.Equal(1, step.Params.Outputs["Count"]);

            step.Params.Inputs.Add("Code2dType", "BarCode");
            // Three Code 128 labels, each 50 rows tall, start at rows 10, 80 and 150, so none
            // overlap.
            step.InputImage = H(Codes((BarcodeFormat.CODE_128, "AB4567", 20, 10, 260, 50), (BarcodeFormat.CODE_128, "CD45", 20, 80, 260, 50),
                (BarcodeFormat.CODE_128, "CD4567", 20, 150, 260, 50)));
            Assert.True(step.Run(), step.Msg);
            // Decoded strings come in no set order, so they are sorted before the comparison.
            Assert.Equal(new[] { "AB4567", "CD45", "CD4567" }, ((List<string>)step.Params.Outputs["CodeStrings"]).OrderBy(s => s));
            // Head CD drops AB4567, and length 6 then drops CD45, leaving one code.
            step.Params.Inputs.Add("CodeHead", "CD");
            step.Params.Inputs.Add("CodeLength", 6);
            Assert.True(step.Run(), step.Msg);
            Assert.Equal(new List<string> { "CD4567" }, step.Params.Outputs["CodeStrings"]);
            Assert.Equal(1, step.Params.Outputs["Count"]);

            // The reloaded copy keeps the BarCode settings. A cleared head and a minimum of one
            // code on a blank canvas make the run fail with Count 0.
            IProcess blank = Reload(step);
            blank.Params.Inputs.Add("CodeHead", "");
            blank.Params.Inputs.Add("MinCount", 1);
            blank.InputImage = H(Codes());
            Assert.False(blank.Run());
            Assert.Equal(0, blank.Params.Outputs["Count"]);
        }

        [Fact]
        public void EnhancementOutputIsTheConfiguredFilter()
        {
            // The file sits under Config in the base directory. A new step is created after each
            // write, so each step sees a file listing one filter with a 5 × 5 mask.
            string config = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config", "ImageEnhancement.json");
            Directory.CreateDirectory(Path.GetDirectoryName(config));
            // Left half 100, right half 150.
            Mat img = Draw(60, 40, 100);
            img[new Rect(30, 0, 30, 40)].SetTo(Scalar.All(150));
            try
            {
                foreach (ImageEnhancementDataType filter in Enum.GetValues(typeof(ImageEnhancementDataType)))
                {
                    File.WriteAllText(config, JsonConvert.SerializeObject(new[] { new RecordImageEnhancementData { FilterName = filter, MaskWidth = 5, MaskHight = 5 } }));
                    IProcess step = Create("Halcon2D_图像增强工具");
                    step.InputImage = H(img);
                    Assert.True(step.Run(), step.Msg);
                    Cv2.MinMaxLoc(AsMat(step.OutputImage), out double min, out double max);
                    // Edge enhancement overshoots on both sides of the 100/150 step, so its range
                    // goes past both levels; every other filter must give a result whose minimum
                    // is 0 and maximum 255.
                    if (filter == ImageEnhancementDataType.EdgeEnhancement)
                        Assert.True(min < 100 && max > 150, $"{min}..{max}");
                    else
                        Assert.Equal((0.0, 255.0), (min, max));
                }
            }
            finally
            {
                // Deleted in finally so that other tests and later runs start without the file.
                File.Delete(config);
            }
            // A colour Bitmap keeps its channels: pure red becomes the grey of red.
            var red = new Bitmap(8, 8);
            using (var g = Graphics.FromImage(red)) g.Clear(Color.Red);
            IProcess fromBitmap = Create("Halcon2D_图像增强工具");
            fromBitmap.InputImage = red;
            Assert.True(fromBitmap.Run(), fromBitmap.Msg);
            // Pure red is (255, 0, 0), and its grey by the 0.299 red weighting is 0.299 × 255 ≈
            // 76, hence the range 75 to 77.
            Assert.InRange(AsMat(fromBitmap.OutputImage).At<byte>(4, 4), 75, 77);
        }

        [Fact]
        public void ImageConvertsBetweenFormatsAndToEachChannel()
        {
            var bgr = new Mat(4, 4, MatType.CV_8UC3, new Scalar(50, 100, 200));
            // The same pixel (B 50, G 100, R 200) is offered in all three forms, and every input
            // form runs against every output form, nine runs in all.
            var inputs = new Dictionary<string, object> { ["Bitmap"] = bgr.ToBitmap(), ["HObject"] = H(bgr), ["Mat"] = bgr };
            IProcess step = Create("单图像处理工具");
            foreach (var input in inputs)
                foreach (string output in inputs.Keys)
                {
                    step.Params.Inputs.Add("输入格式", input.Key);
                    step.Params.Inputs.Add("输出格式", output);
                    step.InputImage = input.Value;
                    Assert.True(step.Run(), step.Msg);
                    // An HObject output is matched with is, so a derived HALCON type still counts;
                    // the other outputs must be exactly Bitmap or Mat.
                    Assert.Equal(output, step.OutputImage is HObject ? "HObject" : step.OutputImage.GetType().Name);
                    // Whatever path the conversion took, the pixel must come back as the same BGR
                    // triple.
                    Assert.Equal(new Vec3b(50, 100, 200), AsMat(step.OutputImage).At<Vec3b>(1, 1));
                }

            // HALCON's hue of a byte image spans 0..255, OpenCV's 0..180.
            var expected = new Dictionary<string, int> { ["Gray"] = 124, ["ChannelR"] = 200, ["ChannelG"] = 100, ["ChannelB"] = 50, ["ChannelH"] = 14, ["ChannelS"] = 191, ["ChannelV"] = 200 };
            step.Params.Inputs.Add("输入格式", "Mat");
            step.Params.Inputs.Add("是否后处理", true);
            foreach (string output in inputs.Keys)
                foreach (var channel in expected)
                {
                    step.Params.Inputs.Add("输出格式", output);
                    step.Params.Inputs.Add("后处理格式", channel.Key);
                    Assert.True(step.Run(), step.Msg);
                    Mat result = AsMat(step.OutputImage);
                    Assert.Equal(1, result.Channels());
                    // Worked values for R 200, G 100, B 50: grey 0.299·200 + 0.587·100 + 0.114·50
                    // ≈ 124; hue 60·(100 − 50)/(200 − 50) = 20 degrees, which is 20/360·255 ≈ 14
                    // on HALCON's scale and 20/2 = 10 on OpenCV's; saturation (200 − 50)/200·255 ≈
                    // 191; value 200. Only a Mat output with ChannelH gives OpenCV's 10.
                    Assert.Equal(output == "Mat" && channel.Key == "ChannelH" ? 10 : channel.Value, result.At<byte>(1, 1), 1.0);
                }

            step.Params.Inputs.Add("输出格式", "HObject");
            step.Params.Inputs.Add("后处理格式", "ChannelR");
            step.Params.Inputs.Add("斜率", 0.5);
            // Slope and intercept map the red value 200 to 0.5 × 200 + 10 = 110.
            step.Params.Inputs.Add("截距", 10.0);
            // Reload must carry the formats, the post-process and the linear settings; the
            // reloaded step is given the Mat directly, matching the Mat input format set earlier.
            IProcess loaded = Reload(step);
            loaded.InputImage = bgr;
            Assert.True(loaded.Run(), loaded.Msg);
            Assert.Equal(110, AsMat(loaded.OutputImage).At<byte>(1, 1));

            // A Mat that is not three-channel passes a channel post-process unchanged, as HObject does.
            loaded.Params.Inputs.Add("输出格式", "Mat");
            loaded.InputImage = new Mat(4, 4, MatType.CV_8UC4, new Scalar(50, 100, 200, 255));
            Assert.True(loaded.Run(), loaded.Msg);
            // The reloaded ChannelR post-process is still on, yet the four-channel Mat comes back
            // with all four channels as they were.
            Assert.Equal(4, ((Mat)loaded.OutputImage).Channels());
            Assert.Equal(new Vec4b(50, 100, 200, 255), ((Mat)loaded.OutputImage).At<Vec4b>(1, 1));
            loaded.Params.Inputs.Add("后处理格式", "Gray");
            loaded.InputImage = new Mat(4, 4, MatType.CV_8UC1, Scalar.All(70));
            // The slope and intercept are still set and would have given 45, yet the
            // single-channel pixel stays 70.
            Assert.True(loaded.Run(), loaded.Msg);
            Assert.Equal(70, ((Mat)loaded.OutputImage).At<byte>(1, 1));
        }

        [Fact]
        public void DepthImageBecomesPointCloudAndBack()
        {
            var depth = new Mat(2, 3, MatType.CV_8UC1);
            // Row 0 holds 0, 20, 30 and row 1 holds 40, 200, 60.
            depth.SetArray(new byte[] { 0, 20, 30, 40, 200, 60 });
            IProcess step = Create("点云转换工具");
            step.InputImage = H(depth);
            Assert.True(step.Run(), step.Msg);
            // (column, row, depth) of the pixels within 0.8..180.
            var cloud = (HTuple)step.Params.Outputs["ConvertImage"];
            // 0 and 200 fall outside the kept range, so four points remain, listed row by row as
            // (1, 0, 20), (2, 0, 30), (0, 1, 40), (2, 1, 60).
            Assert.Equal(new double[] { 1, 0, 20, 2, 0, 30, 0, 1, 40, 2, 1, 60 }, Enumerable.Range(0, cloud.Length).Select(i => cloud[i].D));

            step.Params.Inputs.Add("输入格式", "PointsCloud");
            step.Params.Inputs.Add("输出格式", "DeepImage");
            step.InputImage = cloud;
            Assert.True(step.Run(), step.Msg);
            Mat back = AsMat(step.OutputImage);
            back.GetArray(out byte[] pixels);
            // Converting back puts each depth at its column and row; the two dropped pixels have
            // no point and come back as 0, so the 200 is lost.
            Assert.Equal(new byte[] { 0, 20, 30, 40, 0, 60 }, pixels);

            step.InputImage = depth;
            // With the input format still PointsCloud, a Mat input makes Run fail.
            Assert.False(step.Run());
        }

        [Fact]
        public void SegmentationReportsAndDrawsRegionsAboveTheThresholds()
        {
            IProcess step = Create("语义分割工具");
            // An empty file at this path is enough for the step to run; once the file is deleted
            // at the end, Run fails and Count is 0.
            string model = Path.GetTempFileName();
            step.Params.Inputs.Add("ModelPath", model);
            step.Params.Inputs.Add("AreaThresholds", new Dictionary<string, double> { ["1"] = 100 });
            step.Params.Inputs.Add("LongSideThresholds", new Dictionary<string, double> { ["1"] = 10 });
            // Thresholds are keyed by class label, all for class 1 here.
            step.Params.Inputs.Add("ShortSideThresholds", new Dictionary<string, double> { ["1"] = 5 });
            Mat img = Draw(200, 100, 0);
            img[new Rect(20, 30, 40, 20)].SetTo(Scalar.All(255));
            // The 40 × 20 block (area 800, long side 40, short side 20) passes every threshold.
            // The 6 × 6 square (area 36) fails the area and long-side thresholds, so only the
            // block is reported.
            img[new Rect(120, 40, 6, 6)].SetTo(Scalar.All(255));
            foreach (IProcess s in new[] { step, Reload(step) })
            {
                s.InputImage = img;
                // A run that finds a defect returns false, so false is the expected result here.
                Assert.False(s.Run());
                Assert.StartsWith("检测到缺陷", s.Msg);
                Assert.Equal(1, s.Params.Outputs["Count"]);
                Assert.Equal(new List<double> { 800 }, s.Params.Outputs["Area"]);
                Assert.Equal(new List<string> { "1" }, s.Params.Outputs["Labels"]);
                Assert.Equal(40, ((List<double>)s.Params.Outputs["LongSide"])[0], 1.0);
                Assert.Equal(20, ((List<double>)s.Params.Outputs["ShortSide"])[0], 1.0);
                Assert.Equal((20.0, 30.0, 40.0, 20.0), (((List<double>)s.Params.Outputs["X"])[0], ((List<double>)s.Params.Outputs["Y"])[0],
                    ((List<double>)s.Params.Outputs["Width"])[0], ((List<double>)s.Params.Outputs["Height"])[0]));
                Assert.True(((List<double>)s.Params.Outputs["MeanScore"])[0] > 0.5);
                // The OK record holds one drawn object, matching the one reported region.
                Assert.Equal(1, s.Record.RecordObject_OK.CountObj());
            }

            // Without thresholds every region counts; a class score threshold drops the dim one.
            IProcess plain = Create("语义分割工具");
            plain.Params.Inputs.Add("ModelPath", model);
            // The square is dimmed to 150. With no thresholds it still counts as a region, but it
            // is dropped once class 1 needs a score of 0.8.
            img[new Rect(120, 40, 6, 6)].SetTo(Scalar.All(150));
            plain.InputImage = img;
            Assert.False(plain.Run());
            Assert.Equal(2, plain.Params.Outputs["Count"]);
            plain.Params.Inputs.Add("ClassesScoreThresholds", new Dictionary<string, double> { ["1"] = 0.8 });
            Assert.False(plain.Run());
            Assert.Equal(new List<double> { 800 }, plain.Params.Outputs["Area"]);

            File.Delete(model);
            IProcess noModel = Create("语义分割工具");
            noModel.Params.Inputs.Add("ModelPath", model);
            noModel.InputImage = img;
            Assert.False(noModel.Run());
            Assert.Equal(0, noModel.Params.Outputs["Count"]);
        }
    }
}
