/*
 * Runs rotation- and scale-tolerant grey-level template matching on an input image and publishes
 * the centres, angles and scores of the matches as tool outputs. TAlgorithmMain converts the input
 * to a single-channel Mat, reduces it to the tool's region and reads the search parameters. It
 * then calls MultiAngleTemplateMatch, which rotates and resizes the stored template for each pose,
 * collects the local score peaks and thins them with rotated-box non-maximum suppression. The
 * template lives in ModelID, set by CreateModel or Load, so one of these must succeed before a
 * run. Save and Load keep the parameters and the template bitmap together in a folder named after
 * the tool.
 */
using HalconDotNet;
using LB_SmartVisionCommon;
using DaldaRel.Alogrithms.OpenCvSharp;
using Microsoft.Win32;
using Newtonsoft.Json;
using OpenCvSharp;
using OpenCvSharp.Extensions;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Policy;
using System.Text;
using System.Threading.Tasks;
using System.Runtime.InteropServices;
using System.Drawing.Drawing2D;
using Point = OpenCvSharp.Point;
using Size = OpenCvSharp.Size;

namespace DaldaRel.Alogrithms.OpenCvSharp
{
    /// <summary>
    /// Only ModelType.灰度匹配 is matched; any other stored type makes a run fail with an
    /// unsupported-model message.
    /// </summary>
    public class FindModelTool : TAlgorithm
    {
        /// <summary>
        /// 锁对象，用于同步多线程执行
        /// </summary>
        private static readonly object lockObj = new object();

        /// <summary>
        /// Holds the template image; TAlgorithmMain fails with "未创建模板" while its image is null or
        /// empty.
        /// </summary>
        public OModel ModelID = new OModel();

        public FindModelTool()
        {
            strProcessClass = this.GetType().ToString();
            strProcessName = "OpenCvSharp_模板匹配工具";
            // Defaults give angles -5 to +5 degrees and scales 0.9 to 1.1; Greediness is the
            // number of intervals these ranges are cut into.
            Params.Inputs.Add("ModelType", ModelType.灰度匹配);
            Params.Inputs.Add("AngleStart", -5.0);
            Params.Inputs.Add("AngleExtent", 10.0);
            Params.Inputs.Add("AngleStep", "auto");
            Params.Inputs.Add("ScaleRMin", 0.9);
            Params.Inputs.Add("ScaleRMax", 1.1);
            Params.Inputs.Add("ScaleCMin", 0.9);
            Params.Inputs.Add("ScaleCMax", 1.1);
            Params.Inputs.Add("MinScore", 0.5);
            // After NMS the results are sorted by descending score, so a positive value keeps that
            // many best matches.
            Params.Inputs.Add("NumMatches", 0);//需要找到的匹配数量 0代表全找
            Params.Inputs.Add("MaxOverlap", 0.2);
            Params.Inputs.Add("SubPixel", "none");
            Params.Inputs.Add("NumLevels", 0);
            Params.Inputs.Add("Greediness", 2);
            Params.Inputs.Add("ResultType", "");

            // MinCount and MaxCount bound the number of accepted matches; a count outside them
            // turns the run NG even though outputs are already written.
            Params.Inputs.Add("MinCount", 0);//最小个数（小于最小个数则判断为NG）
            Params.Inputs.Add("MaxCount", 9999); //最大个数（大于最大个数则判断为NG）

            // On success these hold one list entry per match, in the same order; on failure they
            // are replaced by the scalar 0.
            Params.Outputs.Add("CenterX", new List<double>());
            Params.Outputs.Add("CenterY", new List<double>());
            Params.Outputs.Add("Phi", new List<double>());
            Params.Outputs.Add("Score", new List<double>());
            Params.Outputs.Add("Count", 0);
        }

        /// <summary>
        /// 算法处理主函数
        /// </summary>
        public override void TAlgorithmMain()
        {
            // The lock is static, so runs of every FindModelTool instance are serialised, not only
            // runs of this one.
            lock (lockObj)
            {
                try
                {
                    if (InputImage == null)
                    {
                        Msg = "输入图片为空";
                        Result = false;
                        return;
                    }
                    // A Bitmap input is replaced by a cloned Mat so the temporary from ToMat can
                    // be disposed; if conversion throws, the input stays a Bitmap and the Mat
                    // check below rejects it.
                    if (InputImage is System.Drawing.Bitmap)
                    {
                        try
                        {
                            using (var srcMat = BitmapConverter.ToMat(InputImage as System.Drawing.Bitmap))
                            {
                                InputImage = null;
                                InputImage = srcMat.Clone();
                            }
                        }
                        catch (Exception ex)
                        {
                        }
                    }
                    if (!(InputImage is Mat))
                    {
                        Msg = "输入图片格式不为Mat";
                        Result = false;
                        return;
                    }
                    object outputImage = null;
                    // The base class crops or masks the input to the tool's region; matching works
                    // on its output, not on the original image.
                    if (!base.ReduceDomainImage(InputImage, ref outputImage))
                    {
                        Msg = "裁剪区域失败";
                        Result = false;
                        return;
                    }
                    Mat mat = outputImage as Mat;

                    try
                    {
                        // Colour input is converted in place to one channel; any exception here,
                        // including from the conversion, is reported as a failed grey conversion.
                        if (mat.Channels() != 1)
                            Cv2.CvtColor(mat, mat, ColorConversionCodes.BGR2GRAY);
                        if (mat.Channels() != 1)
                        {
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

                    if (ModelID.hoImage == null || ModelID.hoImage.Empty())
                    {
                        Msg = "未创建模板";
                        Result = false;
                        return;
                    }

                    //准备记录工具向量记录
                    this.Record = new ObjectRecord();
                    // Width and Height are the unscaled template size, used later only to draw the
                    // result rectangles.
                    ModelType Type = ModelID.Type;
                    int Width = ModelID.Width;
                    int Height = ModelID.Height;
                    double angleStart = Convert.ToDouble(Params.Inputs["AngleStart"]);
                    double angleExtent = Convert.ToDouble(Params.Inputs["AngleExtent"]);
                    double minScore = Convert.ToDouble(Params.Inputs["MinScore"]);
                    int numMatches = ProcessParams.ConvertToInt32(Params.Inputs["NumMatches"]);
                    double maxOverlap = Convert.ToDouble(Params.Inputs["MaxOverlap"]);
                    string subPixel = ProcessParams.ConvertToString(Params.Inputs["SubPixel"]);
                    string numLevels = ProcessParams.ConvertToString(Params.Inputs["NumLevels"]);
                    double greediness = Convert.ToDouble(Params.Inputs["Greediness"]);

                    double scaleRMin = Convert.ToDouble(Params.Inputs["ScaleRMin"]);  // 行缩放下限 (x轴)
                    double scaleRMax = Convert.ToDouble(Params.Inputs["ScaleRMax"]);  // 行缩放上限 (x轴)
                    double scaleCMin = Convert.ToDouble(Params.Inputs["ScaleCMin"]);  // 列缩放下限 (y轴)
                    double scaleCMax = Convert.ToDouble(Params.Inputs["ScaleCMax"]);  // 列缩放上限 (y轴)
                                                                                      // 统一缩放范围（取交集）
                    double finalScaleMin = scaleCMin > scaleRMin ? scaleRMin : scaleCMin; // 交集下限
                    // The search range uses the lower of the two minima and the lower of the two
                    // maxima; with the defaults both give 0.9 to 1.1.
                    double finalScaleMax = scaleRMax > scaleCMax ? scaleCMax : scaleRMax; // 交集上限

                    // Greediness divides the range into equal steps: 1.1 - 0.9 over 2 gives 0.1,
                    // so scales near 0.9, 1.0 and 1.1 are tried.
                    double scaleStep = (finalScaleMax - finalScaleMin) / greediness;

                    List<MatchResult> results = new List<MatchResult>();
                    switch (Type)
                    {
                        // With the defaults the angle step is 10 / 2 = 5, giving the three angles
                        // -5, 0 and 5 degrees.
                        case ModelType.灰度匹配:
                            // 参数设置
                            results = MultiAngleTemplateMatch(
                                mat,
                                ModelID.hoImage,
                                startAngle: angleStart,          // 起始角度
                                endAngle: angleStart + angleExtent,            // 结束角度
                                angleStep: angleExtent / greediness,               // 角度步进 
                                scaleStart: finalScaleMin,        // 尺度起始
                                scaleEnd: finalScaleMax,            // 尺度结束
                                scaleStep: scaleStep,          // 尺度步进
                                threshold: minScore,          // 匹配阈值
                                NMS: maxOverlap            // 非极大值抑制阈值
                            );
                            // NumMatches 0 or below keeps every match that survived the threshold
                            // and NMS.
                            if (numMatches > 0) results = results.Take(numMatches).ToList();
                            break;
                        default:
                            Msg = "不支持的模板";
                            Result = false;
                            return;
                    }

                    List<double> CenterX = new List<double>();
                    List<double> CenterY = new List<double>();
                    List<double> Phi = new List<double>();
                    List<double> Score = new List<double>();
                    // Each match becomes one entry in each output list and one Halcon rectangle in
                    // Record, so indices line up across all of them.
                    for (int i = 0; i < results.Count; i++)
                    {
                        CenterX.Add(results[i].RotatedRect.Center.X);
                        CenterY.Add(results[i].RotatedRect.Center.Y);
                        Score.Add(results[i].Score);
                        // RotatedRect.Angle is in degrees; Phi is reported in radians, e.g. 5
                        // degrees becomes about 0.0873.
                        Phi.Add(results[i].RotatedRect.Angle / 180f * Math.PI);
                        HObject rectangle;
                        // GenRectangle2 takes row before column and half side lengths; the half
                        // lengths come from integer division, so a 101-pixel-wide template gives
                        // 50.
                        HOperatorSet.GenRectangle2(out rectangle, CenterY[i], CenterX[i], Phi[i], Width / 2, Height / 2);
                        Record.AddRecord(rectangle, true);
                    }
                    Params.Outputs["CenterX"] = CenterX;
                    Params.Outputs["CenterY"] = CenterY;
                    Params.Outputs["Phi"] = Phi;
                    Params.Outputs["Score"] = Score;
                    Params.Outputs["Count"] = Score.Count;

                    try
                    {
                        // The output image is the grey, region-reduced Mat that was searched, not
                        // the original input.
                        OutputImage = mat;
                    }
                    catch (Exception ex)
                    {
                        Msg = "生成OutputImage失败,原因是:" + ex.ToString();
                        Result = false;
                        return;
                    }

                    //判断是否执行成功
                    if (Msg == "运行超时")
                    {
                        // A timeout message already in Msg overrides the results: every recorded
                        // shape is marked false and the run fails.
                        Result = false;
                        Record.ChangeAll2False();
                        return;
                    }

                    int minCount = ProcessParams.ConvertToInt32(Params.Inputs["MinCount"]);
                    int maxCount = ProcessParams.ConvertToInt32(Params.Inputs["MaxCount"]);
                    // Example: MinCount 1 with no match found makes the run NG with the message
                    // "结果个数超出范围(1,9999)".
                    if (CenterX.Count < minCount || CenterX.Count > maxCount)
                    {
                        Msg = string.Format("结果个数超出范围({0},{1})", minCount, maxCount);
                        Record.ChangeAll2False();
                        Result = false;
                        return;
                    }

                    Msg = "运行成功";
                    Result = true;
                    return;
                }
                catch (Exception ex)
                {
                    // Any exception not caught earlier, including one thrown by OpenCV during
                    // matching, ends the run here with the message text.
                    Msg = "运行失败,原因是:" + ex.ToString().TrimEnd();
                    OutputImage = null;
                    Result = false;
                    return;
                }
                finally
                {
                    // Runs after every return above, so every failed run leaves scalar zeros in
                    // place of the result lists.
                    if (!Result)
                    {
                        Params.Outputs["CenterX"] = 0;
                        Params.Outputs["CenterY"] = 0;
                        Params.Outputs["Phi"] = 0;
                        Params.Outputs["Score"] = 0;
                        Params.Outputs["Count"] = 0;
                    }
                    // Set on every exit path, successful or not, including the early returns.
                    bCompleted = true;
                }
            }
        }

        /// <summary>
        /// One candidate match before or after suppression; the search methods here fill all three
        /// properties.
        /// </summary>
        public class MatchResult
        {
            /// <summary>
            /// Centre is in pixels of the searched image; Size is the rotated template's canvas;
            /// Angle is the rotation in degrees.
            /// </summary>
            public RotatedRect RotatedRect { get; set; }
            /// <summary>
            /// TM_CCOEFF_NORMED score at the match position, at least the threshold used.
            /// </summary>
            public double Score { get; set; }
            /// <summary>
            /// Factor applied to the template width and height before rotation.
            /// </summary>
            public double Scale { get; set; }
        }


        //无Mask
        /// <summary>
        /// 多角度模板匹配
        /// </summary>
        /// <param name="source">源图像</param>
        /// <param name="template">模板图像</param>
        /// <param name="startAngle">起始角度（度）</param>
        /// <param name="endAngle">结束角度（度）</param>
        /// <param name="angleStep">角度步进（度）</param>
        /// <param name="scaleStart">尺度起始比例</param>
        /// <param name="scaleEnd">尺度结束比例</param>
        /// <param name="scaleStep">尺度步进比例</param>
        /// <param name="threshold">匹配阈值</param>
        /// <param name="NMS"></param>
        /// <returns></returns>
        public static List<MatchResult> MultiAngleTemplateMatch(
            Mat source,
            Mat template,
            double startAngle = 0,
            double endAngle = 360,
            double angleStep = 10,
            double scaleStart = 0.5,
            double scaleEnd = 2.0,
            double scaleStep = 0.1,
            double threshold = 0.8, double NMS = 0.3)
        {
            // Results come from every scale and angle combination and are merged by one NMS pass
            // at the end, so the same object found at several poses yields one entry.
            var allMatches = new List<MatchResult>();

            // 角度序列
            double[] angles = GenerateAngleSequence(startAngle, endAngle, angleStep);

            // 尺度序列
            double[] scales = GenerateScaleSequence(scaleStart, scaleEnd, scaleStep);

            // 遍历每个尺度
            foreach (double scale in scales)
            {
                // Resize truncates the new size to whole pixels, e.g. a 100-pixel template at
                // scale 0.9 becomes 90 pixels wide.
                Mat ResizeMat = new Mat();
                if (scale != 1)
                {
                    // 调整模板尺度
                    Cv2.Resize(template, ResizeMat,
                        new Size(template.Width * scale, template.Height * scale),
                        0, 0, InterpolationFlags.Linear);
                }
                else
                {
                    ResizeMat = template.Clone();
                }
                // 检查调整后的模板是否大于源图像
                if (ResizeMat.Width > source.Width || ResizeMat.Height > source.Height)
                {
                    // A template larger than the image at this scale is skipped; only the
                    // unrotated size is checked here.
                    continue;
                }

                // 遍历每个角度
                foreach (double angle in angles)
                {
                    // 旋转模板
                    using (Mat rotatedTemplate = RotateImageForTemplateMatching(
                               ResizeMat, angle, 1.0))
                    {

                        // RotateImageForTemplateMatching returns an empty Mat on failure, so that
                        // pose is skipped.
                        if (rotatedTemplate.Empty())
                        {
                            continue;
                        }

                        // 在当前尺度和角度下匹配模板
                        using (Mat result = new Mat())
                        {
                            // 使用归一化相关系数匹配
                            Cv2.MatchTemplate(source, rotatedTemplate, result,
                                TemplateMatchModes.CCoeffNormed);

                            // 寻找匹配位置: every local peak of the score (the maximum of its 3x3
                            // neighbourhood) is a location, so each copy of the template at this
                            // pose is found; the NMS below keeps one hit per object.
                            using (Mat peaks = new Mat())
                            using (Mat high = new Mat())
                            using (Mat<Point> locations = new Mat<Point>())
                            {
                                // A null kernel makes Dilate use a 3x3 square, so each pixel of
                                // peaks becomes its neighbourhood maximum.
                                Cv2.Dilate(result, peaks, null);
                                // Pixels equal to their neighbourhood maximum become 255; a flat
                                // top of equal scores yields several neighbouring points, left for
                                // NMS to merge.
                                Cv2.Compare(result, peaks, peaks, CmpTypes.EQ);
                                // 如果匹配度超过阈值
                                Cv2.Compare(result, InputArray.Create(threshold), high, CmpTypes.GE);
                                // Keeps only peaks whose score reaches the threshold.
                                Cv2.BitwiseAnd(peaks, high, peaks);
                                Cv2.FindNonZero(peaks, locations);
                                foreach (Point maxLoc in locations.ToArray())
                                {
                                    // The MatchTemplate result is 32-bit float, so At<float> reads
                                    // the score at the peak.
                                    double maxVal = result.At<float>(maxLoc.Y, maxLoc.X);
                                    // 创建RotatedRect
                                    RotatedRect rotatedRect = new RotatedRect(
                                        new Point2f(maxLoc.X + rotatedTemplate.Width / 2f,
                                            maxLoc.Y + rotatedTemplate.Height / 2f),
                                        new Size2f(rotatedTemplate.Width, rotatedTemplate.Height),
                                        (float)angle);

                                    // The top-left match position plus half the rotated canvas
                                    // size gives the centre in source coordinates.
                                    allMatches.Add(new MatchResult
                                    {
                                        RotatedRect = rotatedRect,
                                        Score = maxVal,
                                        Scale = scale
                                    });
                                }
                            }
                        }
                    }
                }
            }
            // 应用旋转框 NMS
            return ApplyRotatedNMS(allMatches, NMS);
        }


        /// <summary>
        /// Searches the given scale and angle arrays in parallel and keeps at most one best
        /// location per combination; no NMS is applied, so the caller receives overlapping matches.
        /// </summary>
        public static List<MatchResult> MultiScaleAngleTemplateMatchFullParallel(
    Mat source, Mat template, double[] scales, double[] angles, double threshold = 0.8)
        {
            // 线程安全的结果集合
            var allMatches = new ConcurrentBag<MatchResult>();

            // 生成所有（scale, angle）组合
            var combinations = from scale in scales
                               from angle in angles
                               select new { scale, angle };

            // 并行处理所有组合
            Parallel.ForEach(combinations, combination =>
            {
                try
                {
                    // A combination that throws is logged to the debug output and skipped; the
                    // others still run.
                    ProcessScaleAngleCombination(source, template,
                        combination.scale, combination.angle, threshold, allMatches);
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Debug.WriteLine($"处理尺度 {combination.scale}, 角度 {combination.angle} 时出错: {ex.Message}");
                }
            });

            // ConcurrentBag gives no ordering, so the list order can differ between calls.
            return allMatches.ToList();
        }

        /// <summary>
        /// Adds the single best match for one scale and angle to the shared bag if its score
        /// reaches the threshold.
        /// </summary>
        private static void ProcessScaleAngleCombination(Mat source, Mat template,
    double scale, double angle, double threshold, ConcurrentBag<MatchResult> allMatches)
        {
            Mat scaledTemplate = new Mat();

            // 应用尺度变换
            if (scale != 1.0)
            {
                Cv2.Resize(template, scaledTemplate,
                    new Size(template.Width * scale, template.Height * scale),
                    0, 0, InterpolationFlags.Linear);
            }
            else
            {
                scaledTemplate = template.Clone();
            }

            // 验证缩放后模板尺寸
            if (scaledTemplate.Width > source.Width || scaledTemplate.Height > source.Height)
                return;

            // 应用角度变换
            using (Mat rotatedTemplate = RotateImageForTemplateMatching(scaledTemplate, angle, 1.0))
            {
                if (rotatedTemplate.Empty())
                    return;

                // 执行模板匹配
                using (Mat result = new Mat())
                {
                    Cv2.MatchTemplate(source, rotatedTemplate, result,
                        TemplateMatchModes.CCoeffNormed);
                    // MinMaxLoc yields only the global maximum, so a second copy of the template
                    // at this pose is not reported here.
                    Cv2.MinMaxLoc(result, out _, out double maxVal, out _, out Point maxLoc);

                    if (maxVal >= threshold)
                    {
                        RotatedRect rotatedRect = new RotatedRect(
                            new Point2f(maxLoc.X + rotatedTemplate.Width / 2f,
                                maxLoc.Y + rotatedTemplate.Height / 2f),
                            new Size2f(rotatedTemplate.Width, rotatedTemplate.Height),
                            (float)angle);

                        allMatches.Add(new MatchResult
                        {
                            RotatedRect = rotatedRect,
                            Score = maxVal,
                            Scale = scale
                        });
                    }
                }
            }
        }

        /// <summary>
        /// 旋转模板图像
        /// </summary>
        /// <param name="template">原始模板</param>
        /// <param name="angle">旋转角度（度）</param>
        /// <param name="scale">缩放比例</param>
        /// <returns>旋转后的模板</returns>
        public static Mat RotateImageForTemplateMatching(Mat template, double angle, double scale = 1.0)
        {
            // Embeds the template in a black canvas large enough for the rotated content, then
            // rotates around the canvas centre so no corner is cut off.
            if (template.Empty())
                return new Mat();

            try
            {
                // 计算旋转后的边界大小
                double rad = angle * Math.PI / 180.0;
                // Absolute sine and cosine give the size of the bounding box for any angle,
                // positive or negative.
                double sin = Math.Abs(Math.Sin(rad));
                double cos = Math.Abs(Math.Cos(rad));

                // Example: a 100x50 template at 30 degrees gives ceil(100*0.866 + 50*0.5) = 112
                // wide and ceil(100*0.5 + 50*0.866) = 94 high.
                int newWidth = (int)Math.Ceiling((template.Width * cos + template.Height * sin) * scale);
                int newHeight = (int)Math.Ceiling((template.Width * sin + template.Height * cos) * scale);

                // 创建新画布（保持原始通道数和类型）
                Mat newCanvas = new Mat(newHeight, newWidth, template.Type(), Scalar.Black);

                // 计算模板在新画布中的位置（居中）
                int x = (newWidth - template.Width) / 2;
                // For that example the template is copied at offset (6, 22); integer division puts
                // any odd extra pixel on the right or bottom.
                int y = (newHeight - template.Height) / 2;
                Rect roi = new Rect(x, y, template.Width, template.Height);

                // 将模板复制到画布中心
                using (Mat roiMat = new Mat(newCanvas, roi))
                {
                    // The black border stays part of the template that MatchTemplate compares, so
                    // the corners of the rotated canvas count in the score.
                    template.CopyTo(roiMat);
                }

                // 计算旋转中心（新画布的中心）
                Point2f center = new Point2f(newWidth / 2f, newHeight / 2f);

                // 计算旋转矩阵
                using (Mat rotationMatrix = Cv2.GetRotationMatrix2D(center, angle, scale))
                {
                    // 执行旋转
                    Mat rotated = new Mat();
                    // The output keeps the canvas size; areas uncovered by the rotation are filled
                    // with black.
                    Cv2.WarpAffine(newCanvas, rotated, rotationMatrix,
                        new Size(newWidth, newHeight),
                        InterpolationFlags.Linear,
                        BorderTypes.Constant,
                        Scalar.Black);

                    // 确保输出型匹配输入型
                    if (rotated.Type() != template.Type())
                    {
                        // A type conversion path that returns a new Mat and releases both
                        // intermediates; the caller owns the returned Mat either way.
                        Mat converted = new Mat();
                        rotated.ConvertTo(converted, template.Type(), 1.0, 0);
                        rotated.Dispose();
                        newCanvas.Dispose();
                        return converted;
                    }

                    newCanvas.Dispose();
                    return rotated;
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine("旋转图像时出错: " + ex.Message);
                return new Mat();
            }
        }



        /// <summary>
        /// 旋转框非极大值抑制
        /// </summary>
        /// <param name="matches">匹配结果</param>
        /// <param name="overlapThreshold">重叠阈值</param>
        /// <returns>筛选后的旋转矩形</returns>
        private static List<MatchResult> ApplyRotatedNMS(List<MatchResult> matches, double overlapThreshold)
        {
            // Greedy suppression: the best remaining match is kept and every remaining match
            // overlapping it by more than the threshold is dropped, until none remain.
            var selected = new List<MatchResult>();
            // Sorting by descending score makes the result list ordered best first, which
            // TAlgorithmMain relies on when taking NumMatches.
            var boxes = new List<MatchResult>(matches.OrderByDescending(m => m.Score));
            while (boxes.Count > 0)
            {
                var current = boxes[0];
                selected.Add(current);
                boxes.RemoveAt(0);
                // Iterating backwards lets RemoveAt run without shifting the indices still to be
                // visited.
                for (int i = boxes.Count - 1; i >= 0; i--)
                {
                    double overlap = CalculateRotatedOverlap(current.RotatedRect, boxes[i].RotatedRect);
                    // The comparison is strict: with threshold 0.2 an overlap of exactly 0.2 is
                    // kept. An empty input returns an empty list.
                    if (overlap > overlapThreshold)
                    {
                        boxes.RemoveAt(i);
                    }
                }
            }

            return selected;
        }

        /// <summary>
        /// 计算旋转矩形交集比例
        /// </summary>
        /// <param name="rect1">旋转矩形1</param>
        /// <param name="rect2">旋转矩形2</param>
        /// <returns></returns>
        private static double CalculateRotatedOverlap(RotatedRect rect1, RotatedRect rect2)
        {
            // 获取旋转矩形的四个顶点
            Point2f[] vertices1 = rect1.Points();
            // Computes intersection over union by rasterising both rotated rectangles into masks
            // and counting pixels, so results are approximate to the pixel.
            Point2f[] vertices2 = rect2.Points();

            // 创建掩码来计算交集
            Rect box = Cv2.BoundingRect(vertices1.Concat(vertices2));
            // Masks cover the joint bounding box plus two pixels so both polygons fit after
            // shifting to the box origin.
            using (Mat mask1 = new Mat(box.Height + 2, box.Width + 2, MatType.CV_8UC1, Scalar.Black))
            {
                using (Mat mask2 = new Mat(box.Height + 2, box.Width + 2, MatType.CV_8UC1, Scalar.Black))
                {
                    // 将旋转矩形转换为多边形
                    var points1 = vertices1.Select(p => new Point(p.X - box.X, p.Y - box.Y)).ToArray();
                    // Vertices are shifted to the box origin and converted to integer pixel
                    // coordinates before filling.
                    Cv2.FillConvexPoly(mask1, points1, Scalar.White);

                    var points2 = vertices2.Select(p => new Point(p.X - box.X, p.Y - box.Y)).ToArray();
                    Cv2.FillConvexPoly(mask2, points2, Scalar.White);

                    // 计算交集
                    using (Mat intersection = new Mat())
                    {
                        Cv2.BitwiseAnd(mask1, mask2, intersection);

                        double area1 = Cv2.CountNonZero(mask1);
                        double area2 = Cv2.CountNonZero(mask2);
                        double intersectionArea = Cv2.CountNonZero(intersection);
                        // Example: two 10x10 axis-aligned boxes offset by 5 pixels overlap by
                        // about 50 of 150 pixels, a ratio near 0.33, which exceeds the default
                        // 0.2.
                        double unionArea = area1 + area2 - intersectionArea;

                        return intersectionArea / unionArea;
                    }
                }
            }
        }

        /// <summary>
        /// 生成角度序列
        /// </summary>
        private static double[] GenerateAngleSequence(double start, double end, double step)
        {
            // A step of zero or below returns only the start angle.
            List<double> sequence = new List<double>();
            if (step <= 0) return new[] { start };
            // The 1e-9 tolerance keeps the end angle despite floating-point drift, e.g. -5, 0, 5
            // for a step of 5; a start above the end gives an empty array.
            for (double angle = start; angle <= end + 1e-9; angle += step)
            {
                sequence.Add(angle);
            }
            return sequence.ToArray();
        }

        /// <summary>
        /// 生成尺度序列
        /// </summary>
        private static double[] GenerateScaleSequence(double start, double end, double step)
        {
            // Example: equal scale bounds give a step of zero and so a single scale; bounds in
            // reverse order give no scales and therefore no matches.
            List<double> sequence = new List<double>();
            if (step <= 0)
            {
                if (start <= end)
                    sequence.Add(start);
                return sequence.ToArray();
            }
            // Unlike the angle loop, the end test has no tolerance, so accumulated rounding can
            // leave out the last scale.
            for (double scale = start; scale <= end; scale += step)
            {
                sequence.Add(scale);
            }
            return sequence.ToArray();
        }







        /// <summary>
        /// 创建模板方法
        /// </summary>
        /// <param name="Template"></param>
        /// <param name="modelType"></param>
        /// <param name="NumLevels"></param>
        /// <param name="AngleStart"></param>
        /// <param name="AngleExtent"></param>
        /// <param name="AngleStep"></param>
        /// <param name="ScaleRMin"></param>
        /// <param name="ScaleRMax"></param>
        /// <param name="ScaleRStep"></param>
        /// <param name="ScaleCMin"></param>
        /// <param name="ScaleCMax"></param>
        /// <param name="ScaleCStep"></param>
        /// <param name="Optimization"></param>
        /// <param name="Metric"></param>
        /// <param name="Contrast"></param>
        /// <param name="MinContrast"></param>
        /// <returns></returns>
        public bool CreateModel(Mat Template, ModelType modelType = ModelType.灰度匹配, string NumLevels = "auto", double AngleStart = -5, double AngleExtent = 10, string AngleStep = "auto", double ScaleRMin = 0.9, double ScaleRMax = 1.1, string ScaleRStep = "auto", double ScaleCMin = 1.1, double ScaleCMax = 0.9, string ScaleCStep = "auto", string Optimization = "none", string Metric = "ignore_local_polarity", string Contrast = "auto", int MinContrast = 10)
        {
            // Only the template image and model type are stored; any failure returns false and
            // leaves ModelID as it was.
            try
            {
                // A null or empty template is stored as an empty Mat, which TAlgorithmMain later
                // rejects as "no model created".
                if (Template == null || Template.Empty()) Template = new Mat();
                switch (modelType)
                {
                    case ModelType.灰度匹配:
                        ModelID.hoImage = Template.Clone();
                        ModelID.Type = ModelType.灰度匹配;
                        return true;
                    // Every other type is also stored as 灰度匹配.
                    default:
                        ModelID.hoImage = Template.Clone();
                        ModelID.Type = ModelType.灰度匹配;
                        return true;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 加载工具参数及模板
        /// </summary>
        public override bool Load(string fullPath)
        {
            // Resolves a path to a .json file into the tool's own folder, reads the parameters and
            // then loads the template bitmap next to them.
            try
            {
                if (string.IsNullOrEmpty(fullPath)) return false;
                if (!fullPath.Contains(".json"))
                {
                    Debug.WriteLine("文件路径不完整");
                    return false;
                }
                // A leading ".\" is resolved against the application's startup folder.
                if (fullPath.StartsWith(".\\"))
                {
                    if (fullPath.Length >= 2)
                    {
                        fullPath = Path.Combine(System.Windows.Forms.Application.StartupPath, fullPath.Substring(2));
                        Debug.WriteLine("修改后的字符串: " + fullPath);
                    }
                }
                string dirPath = Path.GetDirectoryName(fullPath);
                strProcessName = Path.GetFileNameWithoutExtension(fullPath);
                // Example: "D:\cfg\Tool1.json" becomes "D:\cfg\Tool1\Tool1.json", and the tool is
                // renamed to Tool1.
                fullPath = Path.Combine(dirPath, strProcessName, strProcessName + ".json");
                // A missing file is created from the current parameters with an empty model, and
                // the load counts as successful.
                if (!File.Exists(fullPath))
                {
                    Debug.WriteLine("文件不存在创建空文件");
                    ModelID = new OModel(fullPath, ModelType.灰度匹配, strProcessName);
                    Save(dirPath);
                    ModelID.Save(fullPath, ModelID.Type);
                    return true;
                }

                string strJson = string.Empty;
                using (StreamReader streamReader = new StreamReader(fullPath, Encoding.UTF8))
                {
                    strJson = streamReader.ReadToEnd();
                    streamReader.Close();
                }
                Params = JsonConvert.DeserializeObject<ProcessParams>(strJson);
                if (Params == null) return false;
                // Called right after deserialisation; the tool's name is then set again from the
                // resolved file.
                Params.FixDeserializedData();
                strProcessName = Path.GetFileNameWithoutExtension(fullPath);
                // ModelType is stored as its enum name, as written by Save; an unparsable value
                // fails the load.
                if (!Enum.TryParse(Params.Inputs["ModelType"].ToString(), out ModelType modelType)) return false;
                // Loads the template from the .bmp beside the json; a missing or empty bitmap
                // makes Load return false.
                if (!ModelID.Load(fullPath, modelType)) return false;
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 保存工具参数及模板
        /// </summary>
        public override bool Save(string filePath)
        {
            // Writes the parameters via the base class into a subfolder named after the tool, then
            // the template bitmap into the same folder.
            try
            {
                filePath = Path.Combine(filePath, strProcessName);
                // The model type is stored by name so Load can parse it back with Enum.TryParse.
                Params.Inputs.Add("ModelType", ModelID.Type.ToString());
                if (!base.Save(filePath) || !ModelID.Save(Path.Combine(filePath, strProcessName + ".json"), ModelID.Type)) return false;
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Values are persisted by name in the parameters; 灰度匹配 is the default and the only type
        /// handled by CreateModel and TAlgorithmMain.
        /// </summary>
        public enum ModelType
        {
            灰度匹配 = 0,
            MatchShape,
            基于形状,
            基于模板匹配,
            金字塔模板,
        }
    }
}
