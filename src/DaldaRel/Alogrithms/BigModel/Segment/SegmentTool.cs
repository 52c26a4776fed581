/*
 * Runs a segmentation model on an input image, keeps the detected regions that reach per-class
 * thresholds, and publishes their measurements as outputs. The constructor registers the input and
 * output parameter names. LoadModel reads the model inputs, loads the solution file, creates the
 * segmentation module and asks it for region info instead of a mask. Load calls LoadModel after
 * base loading, and TAlgorithmMain calls it when no module exists yet. Run resets state and calls
 * TAlgorithmMain, which checks and crops the image, normalizes the four threshold inputs, runs
 * inference and passes the response to VisualizeSegmentationResult, which fills Record, Msg,
 * Result and the output lists.
 */
using HalconDotNet;
using Newtonsoft.Json.Linq;
using OpenCvSharp;
using SmartMore.ViMo;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Point = OpenCvSharp.Point;

namespace DaldaRel.Alogrithms.BigModel.Segment
{
    /// <summary>
    /// 语义分割算法，相应的初始化需要先加载模型，用LoadModel函数加载，加载完模型即可运行算法
    /// </summary>
    public class SegmentTool : TAlgorithm
    {
        public Dictionary<string,SegmentParam> dicSegmentParam;
        /// <summary>
        /// Holds the loaded model file. LoadModel disposes the module first and then this solution
        /// before loading a new one, so both are replaced together.
        /// </summary>
        private SmartMore.ViMo.Solution solution;
        /// <summary>
        /// Null until LoadModel creates it. TAlgorithmMain checks it for null to decide whether to
        /// load the model before inference.
        /// </summary>
        private ISegmentationModule module;
        /// <summary>
        /// Holds the parameters read from module.Params; LoadModel edits them and assigns them back
        /// to the module.
        /// </summary>
        private SegmentationParams segParams;

        /// <summary>
        /// Cleared at the start of every LoadModel call, then filled with the feature names of
        /// every module info in the loaded solution.
        /// </summary>
        public List<string> SegFeatures = new List<string>();


        /// <summary>
        /// These five fields are refreshed from Params.Inputs in LoadModel; their initial values
        /// match the input defaults set in the constructor.
        /// </summary>
        private string modelPath = string.Empty;
        private string modelID = "0";
        private bool isUseGPU = false;
        private int deviceGPUID = 0;
        private int batchSize = 1;

        public SegmentTool() : base()
        {
            // Holds this class's full namespace-qualified name, so it has to change if the class
            // is moved or renamed.
            strProcessClass = "DaldaRel.Alogrithms.BigModel.Segment.SegmentTool";
            strProcessName = "语义分割工具";
            // LoadModel reads "ModelPath", "ModuleId", "UseGpu", "DeviceId" and "BatchSize" by
            // these exact keys, so a renamed key here has to be renamed there too.
            Params.Inputs.Add("ModelPath", "");//模型路径
            Params.Inputs.Add("ModuleId", "0");//默认0模型管线
            Params.Inputs.Add("UseGpu", false);//是否使用GPU
            Params.Inputs.Add("DeviceId", 0);//GPU设备ID
            Params.Inputs.Add("BatchSize", 1);//推理批大小（每次推理图片数量）
            Params.Inputs.Add("MaxTimeOut", 5000);//最大推理时间，默认5秒

            // The four threshold dictionaries are keyed by the region label string and compared
            // with RegionInfo.Label. An empty dictionary applies no filtering for that measure.
            Params.Inputs.Add("AreaThresholds"      , new Dictionary<string, double>());//缺陷区域最小面积阈值,如果检测到的区域面积小于这个阈值，则认为是噪声区域，自动忽略
            Params.Inputs.Add("LongSideThresholds"  , new Dictionary<string, double>());//缺陷区域最小矩形边长阈值,如果检测到的区域长边小于这个阈值，则认为是噪声区域，自动忽略
            Params.Inputs.Add("ShortSideThresholds" , new Dictionary<string, double>());//缺陷区域最小矩形短边长阈值,如果检测到的区域短边小于这个阈值，则认为是噪声区域，自动忽略
            Params.Inputs.Add("ClassesScoreThresholds", new Dictionary<string, double>());//缺陷分数阈值，{类别：阈值}

            Params.Inputs.Add("ROI", new List<double>());      //检测区域ROI，默认全图



            // The list outputs are parallel: index i in each list describes the same kept region,
            // and Count equals their length.
            Params.Outputs.Add("Count", 0);//输出检测到的缺陷区域数量
            Params.Outputs.Add("ClassID", new List<int>());//输出检测到的缺陷区域的类型，索引与Boxes一一对应
            Params.Outputs.Add("Labels", new List<string>());//输出检测到的缺陷区域的类型，索引与Boxes一一对应
            Params.Outputs.Add("Area", new List<double>());//输出检测到的缺陷区域的面积，索引与Boxes一一对应
            Params.Outputs.Add("LongSide", new List<double>());//输出检测到的缺陷区域的长边列表，索引与Boxes一一对应
            Params.Outputs.Add("ShortSide", new List<double>());//输出检测到的缺陷区域的短边列表，索引与Boxes一一对应
            Params.Outputs.Add("MeanScore", new List<double>());//输出检测到的缺陷区域的得分，索引与Boxes一一对应
            Params.Outputs.Add("X", new List<double>());//输出检测到的缺陷区域的X坐标，索引与Boxes一一对应
            Params.Outputs.Add("Y", new List<double>());//输出检测到的缺陷区域的Y坐标，索引与Boxes一一对应
            Params.Outputs.Add("Height", new List<double>());//输出检测到的缺陷区域的高度，索引与Boxes一一对应
            Params.Outputs.Add("Width", new List<double>());//输出检测到的缺陷区域的宽度，索引与Boxes一一对应
            // Each kept region adds one point list, in the same order as the other outputs.
            Params.Outputs.Add("OuterContours", new List<List<List<Point>>>());//输出检测到的缺陷区域的外轮廓点集合
        }

        /// <summary>
        /// 可视化分割结果并过滤结果
        /// </summary>
        /// <param name="rsp"></param>
        /// <param name="image"></param>
        /// <param name="AreaThresholds"></param>
        /// <param name="LongSideThresholds"></param>
        /// <param name="ShortSideThresholds"></param>
        /// <param name="ClassesScoreThresholds"></param>
        private void VisualizeSegmentationResult(SegmentationResponse rsp, Mat image, Dictionary<string,double>AreaThresholds , Dictionary<string, double> LongSideThresholds, Dictionary<string, double> ShortSideThresholds, Dictionary<string, double> ClassesScoreThresholds)
        {
            // Twenty colors in OpenCV's blue-green-red order, so (0, 0, 255) is red, as its label
            // says.
            List<Scalar> colors = new List<Scalar>
            {
               new Scalar(0, 0, 255),           // Red
                new Scalar(0, 255, 0),           // Green
                new Scalar(255, 0, 0),           // Blue
                new Scalar(255, 255, 0),         // Cyan
                new Scalar(255, 0, 255),         // Magenta
                new Scalar(0, 255, 255),         // Yellow
                new Scalar(128, 0, 0),           // Maroon
                new Scalar(0, 128, 0),           // Dark Green
                new Scalar(0, 0, 128),           // Navy
                new Scalar(128, 128, 0),         // Olive
                new Scalar(128, 0, 128),         // Purple
                new Scalar(0, 128, 128),         // Teal
                new Scalar(255, 165, 0),         // Orange
                new Scalar(255, 192, 203),       // Pink
                new Scalar(147, 112, 219),       // Medium Purple
                new Scalar(255, 99, 71),         // Tomato
                new Scalar(255, 20, 147),        // Deep Pink
                new Scalar(30, 144, 255),        // Dodger Blue
                new Scalar(255, 69, 0),          // Orange Red
                new Scalar(0, 206, 209),         // Medium Turquoise
            };

            // A new Record is made on each call, so contours from an earlier run do not carry
            // over.
            Record = new ObjectRecord();
            int ngCount = 0;//缺陷区域数量
            // The lists below collect only the regions that pass the threshold check.
            List<int> classIDs = new List<int>();
            List<string> labels = new List<string>();//缺陷区域标签集合
            List<double> areas = new List<double>();//缺陷区域面积集合
            List<double> longSides = new List<double>();//缺陷区域长边集合
            List<double> shortSides = new List<double>();//缺陷区域短边集合
            List<double> meanScores = new List<double>();//缺陷区域得分集合
            List<double> xs = new List<double>();//缺陷区域X坐标集合
            List<double> ys = new List<double>();//缺陷区域Y坐标集合
            List<double> heights = new List<double>();//缺陷区域高度
            List<double> widths = new List<double>();//缺陷区域宽度
            List<List<Point>> outerContours = new List<List<Point>>();//外轮廓点集合

            rsp.LabelMap = null;

            // RegionInfos is filled because LoadModel sets WithRegionInfo and the region info
            // flags on the module.
            foreach (var ri in rsp.RegionInfos)
            {
                int area = ri.Area;
                string label = ri.Label;
                float shortSide = ri.ShortSide;
                float longSide = ri.LongSide;
                int id = ri.Id;
                float meanScore = ri.MeanScore;
                Rect rect = ri.BoundingRect;

                var outerContour = new List<List<Point>> { ri.OuterContour.Select(x=>new Point((double)x.X,(double)x.Y)).ToList() };
                // The casts to int truncate toward zero, so a contour point at (12.7, 8.2) becomes
                // (12, 8).
                List<Point> list = ri.OuterContour.Select(x => new Point((int)x.X, (int)x.Y)).ToList();
                // A region is kept only if its area, long side, short side and mean score all
                // reach their class thresholds; a class missing from a dictionary has no threshold
                // there. For example, an area threshold of 50 keeps a region of area 50 and drops
                // one of area 49.
                if ((!AreaThresholds.TryGetValue(label, out double minArea) || area >= minArea)
                    && (!LongSideThresholds.TryGetValue(label, out double minLongSide) || longSide >= minLongSide)
                    && (!ShortSideThresholds.TryGetValue(label, out double minShortSide) || shortSide >= minShortSide)
                    && (!ClassesScoreThresholds.TryGetValue(label, out double minScore) || meanScore >= minScore))
                {
                    // The appends stay in one block so that every output list grows by exactly one
                    // entry per kept region.
                    areas.Add(area);
                    classIDs.Add(id);
                    longSides.Add(longSide);
                    shortSides.Add(shortSide);
                    meanScores.Add(meanScore);
                    labels.Add(label);//将缺陷区域标签加入到Labels列表中
                    xs.Add(rect.X);
                    ys.Add(rect.Y);
                    heights.Add(rect.Height);
                    widths.Add(rect.Width);
                    outerContours.Add(list);//将缺陷区域外轮廓点集合加入到OuterContours列表中

                    // 取模以循环使用颜色
                    int colorIndex = ri.Id % colors.Count;
                    // Example: a region with Id 23 gives 23 % 20 = 3, so it gets (255, 255, 0).
                    var color = colors[colorIndex];

                    // This exception leaves the loop; when it is raised from TAlgorithmMain, the
                    // inner catch there turns it into a failure Msg.
                    if (list == null || list.Count == 0)
                    {
                        throw new ArgumentException("轮廓点集合不能为空或无数据");
                    }
                    // HALCON takes rows before columns, so Y goes into the first tuple and X into
                    // the second.
                    HTuple y = new HTuple();
                    HTuple x = new HTuple();
                    
                    foreach (var point in list)
                    {
                        y.Append(point.Y);
                        x.Append(point.X);
                    }
                    HObject xld = new HObject();
                    // Builds a polygon XLD contour through the truncated points, in contour order.
                    HOperatorSet.GenContourPolygonXld(out xld, y, x);
                    // Overlays for kept regions are stored in Record; OutputImage itself is not
                    // drawn on.
                    Record.AddXld(xld, isBackgound: true);
                }
            }
            // Any kept region makes the run NG. Detections that every threshold removes count as a
            // pass.
            ngCount = areas.Count();
            if (ngCount > 0)
            {
                Msg = "检测到缺陷，NG：" + ngCount.ToString();
                Result = false;
            }
            else
            {
                Msg = "运行成功";
                Result = true;
            }

            // Each output is replaced by a new list object on every call, so a caller still
            // holding an older list does not see the new values.
            Params.Outputs["Count"] = ngCount;
            Params.Outputs["ClassID"] = classIDs;
            Params.Outputs["Area"] = areas;
            Params.Outputs["Labels"] = labels;
            Params.Outputs["LongSide"] = longSides;
            Params.Outputs["ShortSide"] = shortSides;
            Params.Outputs["MeanScore"] = meanScores;
            Params.Outputs["X"] = xs;
            Params.Outputs["Y"] = ys;
            Params.Outputs["Height"] = heights;
            Params.Outputs["Width"] = widths;
            Params.Outputs["OuterContours"] = outerContours;
        }

        /// <summary>
        /// 可视化分割结果并过滤结果
        /// </summary>
        /// <param name="rsp"></param>
        /// <param name="AreaThresholds"></param>
        /// <param name="LongSideThresholds"></param>
        /// <param name="ShortSideThresholds"></param>
        /// <param name="ClassesScoreThresholds"></param>
        private void VisualizeSegmentationResult(SegmentationResponse rsp, Dictionary<string, double> AreaThresholds, Dictionary<string, double> LongSideThresholds, Dictionary<string, double> ShortSideThresholds, Dictionary<string, double> ClassesScoreThresholds)
        {
            

            // Same filtering and output logic as the overload taking a Mat. TAlgorithmMain calls
            // this one, so a change to the filter rules has to be made in both to keep them alike.
            List<Scalar> colors = new List<Scalar>
            {
               new Scalar(0, 0, 255),           // Red
                new Scalar(0, 255, 0),           // Green
                new Scalar(255, 0, 0),           // Blue
                new Scalar(255, 255, 0),         // Cyan
                new Scalar(255, 0, 255),         // Magenta
                new Scalar(0, 255, 255),         // Yellow
                new Scalar(128, 0, 0),           // Maroon
                new Scalar(0, 128, 0),           // Dark Green
                new Scalar(0, 0, 128),           // Navy
                new Scalar(128, 128, 0),         // Olive
                new Scalar(128, 0, 128),         // Purple
                new Scalar(0, 128, 128),         // Teal
                new Scalar(255, 165, 0),         // Orange
                new Scalar(255, 192, 203),       // Pink
                new Scalar(147, 112, 219),       // Medium Purple
                new Scalar(255, 99, 71),         // Tomato
                new Scalar(255, 20, 147),        // Deep Pink
                new Scalar(30, 144, 255),        // Dodger Blue
                new Scalar(255, 69, 0),          // Orange Red
                new Scalar(0, 206, 209),         // Medium Turquoise
            };

            // Recreated per call so that only the current run's contours are shown.
            Record = new ObjectRecord();

            int ngCount = 0;//缺陷区域数量
            List<int> classIDs = new List<int>();
            List<string> labels = new List<string>();//缺陷区域标签集合
            List<double> areas = new List<double>();//缺陷区域面积集合
            List<double> longSides = new List<double>();//缺陷区域长边集合
            List<double> shortSides = new List<double>();//缺陷区域短边集合
            List<double> meanScores = new List<double>();//缺陷区域得分集合
            List<double> xs = new List<double>();//缺陷区域X坐标集合
            List<double> ys = new List<double>();//缺陷区域Y坐标集合
            List<double> heights = new List<double>();//缺陷区域高度
            List<double> widths = new List<double>();//缺陷区域宽度
            List<List<Point>> outerContours = new List<List<Point>>();//外轮廓点集合

            rsp.LabelMap = null;

            // Regions are handled in the order the module returns them, and that order carries
            // over into the outputs.
            foreach (var ri in rsp.RegionInfos)
            {
                int area = ri.Area;
                string label = ri.Label;
                float shortSide = ri.ShortSide;
                float longSide = ri.LongSide;
                int id = ri.Id;
                float meanScore = ri.MeanScore;
                Rect rect = ri.BoundingRect;

                var outerContour = new List<List<Point>> { ri.OuterContour.Select(x => new Point((double)x.X, (double)x.Y)).ToList() };
                // The int casts truncate, for example 5.9 becomes 5.
                List<Point> list = ri.OuterContour.Select(x => new Point((int)x.X, (int)x.Y)).ToList();
                // A region is kept only if its area, long side, short side and mean score all
                // reach their class thresholds; a class missing from a dictionary has no threshold
                // there.
                if ((!AreaThresholds.TryGetValue(label, out double minArea) || area >= minArea)
                    && (!LongSideThresholds.TryGetValue(label, out double minLongSide) || longSide >= minLongSide)
                    && (!ShortSideThresholds.TryGetValue(label, out double minShortSide) || shortSide >= minShortSide)
                    && (!ClassesScoreThresholds.TryGetValue(label, out double minScore) || meanScore >= minScore))
                {
                    areas.Add(area);
                    classIDs.Add(id);
                    longSides.Add(longSide);
                    shortSides.Add(shortSide);
                    meanScores.Add(meanScore);
                    labels.Add(label);//将缺陷区域标签加入到Labels列表中
                    xs.Add(rect.X);
                    ys.Add(rect.Y);
                    heights.Add(rect.Height);
                    widths.Add(rect.Width);
                    outerContours.Add(list);//将缺陷区域外轮廓点集合加入到OuterContours列表中

                    // 取模以循环使用颜色
                    int colorIndex = ri.Id % colors.Count;
                    var color = colors[colorIndex];

                    // The exception propagates to the inner catch in TAlgorithmMain, which sets
                    // Result to false.
                    if (list == null || list.Count == 0)
                    {
                        throw new ArgumentException("轮廓点集合不能为空或无数据");
                    }
                    // Rows (Y) first, then columns (X), as GenContourPolygonXld expects.
                    HTuple y = new HTuple();
                    HTuple x = new HTuple();

                    foreach (var point in list)
                    {
                        y.Append(point.Y);
                        x.Append(point.X);
                    }
                    HObject xld = new HObject();
                    HOperatorSet.GenContourPolygonXld(out xld, y, x);
                    Record.AddXld(xld, isBackgound: true);
                }
            }
            // For example, 5 regions returned with 2 passing gives Count 2, Result false and Msg
            // ending in "2".
            ngCount = areas.Count();
            if (ngCount > 0)
            {
                Msg = "检测到缺陷，NG：" + ngCount.ToString();
                Result = false;
            }
            else
            {
                Msg = "运行成功";
                Result = true;
            }

            // All eleven outputs are set together, so their indices always line up.
            Params.Outputs["Count"] = ngCount;
            Params.Outputs["ClassID"] = classIDs;
            Params.Outputs["Area"] = areas;
            Params.Outputs["Labels"] = labels;
            Params.Outputs["LongSide"] = longSides;
            Params.Outputs["ShortSide"] = shortSides;
            Params.Outputs["MeanScore"] = meanScores;
            Params.Outputs["X"] = xs;
            Params.Outputs["Y"] = ys;
            Params.Outputs["Height"] = heights;
            Params.Outputs["Width"] = widths;
            Params.Outputs["OuterContours"] = outerContours;
        }

        public override bool Run()
        {
            // The timing covers InitRunParams, any lazy model load and inference, measured in
            // milliseconds.
            var oldTime = DateTime.Now;
            InitRunParams();
            HObject ho_Empty;
            // Starts from an empty HALCON object. Early returns and the inner catch leave it as
            // is; only success replaces it with the cropped image, and the outer catch sets it to
            // null.
            HOperatorSet.GenEmptyObj(out ho_Empty);
            OutputImage = ho_Empty;
            TAlgorithmMain();

            RunTime = (DateTime.Now - oldTime).TotalMilliseconds;
            return Result;
        }

        public override void TAlgorithmMain()
        {
            // Both objects are disposed in the finally block on every path.
            HObject ho_RegionCropped;
            HOperatorSet.GenEmptyObj(out ho_RegionCropped);
            HObject ho_ImageZoom;
            HOperatorSet.GenEmptyObj(out ho_ImageZoom);
            try
            {
                // Null is checked before the type, and each case gets its own message.
                if (InputImage == null)
                {
                    Msg = "输入图片为空";
                    Result = false;
                    return;
                }
                // The image is passed as the request's imageData, which is built from a Mat below.
                if (!(InputImage is Mat))
                {
                    Msg = "输入图片格式不为Mat";
                    Result = false;
                    return;
                }

                // 裁剪检测区域
                object reducedImage = null;
                // The cropped image comes back through reducedImage. If it is not a Mat, orgImage
                // becomes null.
                var reduceDomainImageRun = ReduceDomainImage(InputImage, ref reducedImage);
                // If cropping fails, the run stops before any model load or inference.
                if (reduceDomainImageRun == false)
                {
                    Msg = "裁剪区域失败";
                    Result = false;
                    return;
                }
                var orgImage = reducedImage as Mat;

                // 检查Sol加载的模型是否符合预期
                if (this.module == null)
                {
                    // The return value of LoadModel is not checked here. If it fails, module stays
                    // null and module.Run throws, which the inner catch reports as the failure
                    // Msg.
                    LoadModel();
                    Debug.WriteLine("运行逻辑加载模型");
                }

                // After the region below, each dictionary is non-null whenever no exception was
                // thrown.
                Dictionary<string, double> AreaThresholds = null,
                   LongSideThresholds = null,
                   ShortSideThresholds = null,
                   ClassesScoreThresholds = null;

                #region 参数转换

                // This input may hold a JObject when parameters were read from JSON, a typed
                // dictionary, or a Dictionary<string, object>. Entries whose value cannot be
                // converted are skipped with a debug line, so that label has no area threshold.
                // Any other type makes the "as" cast null, and the foreach then throws into the
                // outer catch.
                var segParamAreaThreshold = Params.Inputs["AreaThresholds"];
                if (segParamAreaThreshold is JObject segAreaThresholdsJObject)
                {
                    // ToObject throws if a value cannot become a double; that failure reaches the
                    // outer catch and fails the run.
                    AreaThresholds = segAreaThresholdsJObject.ToObject<Dictionary<string, double>>();
                }
                else if (segParamAreaThreshold != null)
                {
                    AreaThresholds = segParamAreaThreshold as Dictionary<string, double>;
                    if (AreaThresholds == null)
                    {
                        // Fallback for Dictionary<string, object>: a boxed int 50 or the string
                        // "50" both become 50.0.
                        AreaThresholds = new Dictionary<string, double>();
                        foreach (var keyValuePair in segParamAreaThreshold as Dictionary<string, object>)
                        {
                            try
                            {
                                double convertedValue = Convert.ToDouble(keyValuePair.Value);
                                // Keys come from a dictionary, so Add cannot hit a duplicate here.
                                AreaThresholds.Add(keyValuePair.Key, convertedValue);
                            }
                            catch (Exception ex)
                            {
                                Debug.WriteLine($"转换键 {keyValuePair.Key} 失败：{ex.Message}");
                            }
                        }
                    }
                }
                else { AreaThresholds = new Dictionary<string, double>(); }
                
                // The long side input goes through the same three-way conversion as the area
                // thresholds: a JObject, a typed dictionary, or a per-entry converted object
                // dictionary.
                var segParamLongSideThreshold = Params.Inputs["LongSideThresholds"];
                if (segParamLongSideThreshold is JObject LongSideJObject)
                {
                    LongSideThresholds = LongSideJObject.ToObject<Dictionary<string, double>>();
                }
                else if (segParamLongSideThreshold != null)
                {
                    LongSideThresholds = segParamLongSideThreshold as Dictionary<string, double>;
                    if (LongSideThresholds == null)
                    {
                        LongSideThresholds = new Dictionary<string, double>();
                        foreach (var keyValuePair in segParamLongSideThreshold as Dictionary<string, object>)
                        {
                            try
                            {
                                double convertedValue = Convert.ToDouble(keyValuePair.Value);
                                LongSideThresholds.Add(keyValuePair.Key, convertedValue);
                            }
                            catch (Exception ex)
                            {
                                Debug.WriteLine($"转换键 {keyValuePair.Key} 失败：{ex.Message}");
                            }
                        }
                    }
                }
                else { LongSideThresholds = new Dictionary<string, double>(); }


                // The short side input is converted the same way, and a failed entry again just
                // leaves that label without a threshold.
                var segParamShortSideThreshold = Params.Inputs["ShortSideThresholds"];
                if (segParamShortSideThreshold is JObject segShortSideThresholdsJObject)
                {
                    ShortSideThresholds = segShortSideThresholdsJObject.ToObject<Dictionary<string, double>>();
                }
                else if (segParamShortSideThreshold != null)
                {
                    ShortSideThresholds = segParamShortSideThreshold as Dictionary<string, double>;
                    if (ShortSideThresholds == null)
                    {
                        ShortSideThresholds = new Dictionary<string, double>();
                        foreach (var keyValuePair in segParamShortSideThreshold as Dictionary<string, object>)
                        {
                            try
                            {
                                double convertedValue = Convert.ToDouble(keyValuePair.Value);
                                ShortSideThresholds.Add(keyValuePair.Key, convertedValue);
                            }
                            catch (Exception ex)
                            {
                                Debug.WriteLine($"转换键 {keyValuePair.Key} 失败：{ex.Message}");
                            }
                        }
                    }
                }
                else { ShortSideThresholds = new Dictionary<string, double>(); }

                // Score thresholds are converted the same way, and are compared with each region's
                // MeanScore.
                var segParamClassesScoreThreshold = Params.Inputs["ClassesScoreThresholds"];
                if (segParamClassesScoreThreshold is JObject segClassesScoreThresholdsJObject)
                {
                    ClassesScoreThresholds = segClassesScoreThresholdsJObject.ToObject<Dictionary<string, double>>();
                }
                else if (segParamClassesScoreThreshold != null)
                {
                    ClassesScoreThresholds = segParamClassesScoreThreshold as Dictionary<string, double>;
                    if (ClassesScoreThresholds == null)
                    {
                        ClassesScoreThresholds = new Dictionary<string, double>();
                        foreach (var keyValuePair in segParamClassesScoreThreshold as Dictionary<string, object>)
                        {
                            try
                            {
                                double convertedValue = Convert.ToDouble(keyValuePair.Value);
                                ClassesScoreThresholds.Add(keyValuePair.Key, convertedValue);
                            }
                            catch (Exception ex)
                            {
                                Debug.WriteLine($"转换键 {keyValuePair.Key} 失败：{ex.Message}");
                            }
                        }
                    }
                }
                else { ClassesScoreThresholds = new Dictionary<string, double>(); }

                #endregion

                try
                {
                    // Only the cropped image is sent, with no mask.
                    var req = new SmartMore.ViMo.Request(imageData: orgImage, maskData: null);
                    LB_SmartVisionCommon.AsyncLogHelper.Info("run pipelines");
                    // rsp starts as default and is filled by module.Run through the ref parameter.
                    SegmentationResponse rsp = default;
                    module.Run(ref req, ref rsp);

                    LB_SmartVisionCommon.AsyncLogHelper.Info("inference done");
                    LB_SmartVisionCommon.AsyncLogHelper.Info("do visualize");
                    // The four dictionaries decide which regions reach the outputs and Record.
                    VisualizeSegmentationResult(rsp, AreaThresholds, LongSideThresholds, ShortSideThresholds, ClassesScoreThresholds);
                    // The output is the cropped image without drawing; the contours are in Record.
                    OutputImage = reducedImage;

                }
                catch (Exception ex)
                {
                    // This catch keeps the empty OutputImage set in Run and puts the full
                    // exception text in Msg.
                    this.Msg = "生成OutputImage失败,原因是:" + ex.ToString();
                    Result = false;
                }

                return;
            }
            catch (Exception ex)
            {
                // Errors raised before or around inference, such as a threshold conversion
                // failure, land here and clear OutputImage.
                this.Msg = "运行失败,原因是:" + ex.ToString().TrimEnd();
                this.OutputImage = null;
                Result = false;
            }
            finally
            {
                // Runs on early returns as well, so bCompleted is set after every call.
                this.bCompleted = true;
                ho_RegionCropped.Dispose();
                ho_ImageZoom.Dispose();
            }
        }

        public override bool Save(string filePath = "")
        {
            // Only the base parameters are saved; the model is reloaded from ModelPath by Load.
            return base.Save(filePath);
        }

        public override bool Load(string fullPath = "")
        {
            // The model is loaded only after base.Load succeeds, and the result is true only if
            // both steps succeed.
            if (base.Load(fullPath))
            {
                return LoadModel();
            }
            return false;
        }

        public bool LoadModel(string fullPath = "")
        {
            // A non-blank fullPath is stored in the ModelPath input; otherwise the ModelPath input
            // already stored is used.
            if (!string.IsNullOrEmpty(fullPath) && fullPath.Trim() != "")
            {
                modelPath = fullPath;
                Params.Inputs.Add("ModelPath", fullPath);
            }
            // Cleared first, so a missing file, or a failure before the feature loop, leaves it
            // empty.
            SegFeatures.Clear();

            // A null value becomes false or 0 through the Convert calls. Text that cannot be
            // parsed, such as "abc" for DeviceId, throws here, outside the try below, and reaches
            // the caller.
            modelID = Params.Inputs["ModuleId"]?.ToString() ;
            isUseGPU = Convert.ToBoolean(Params.Inputs["UseGpu"]?.ToString());
            deviceGPUID = Convert.ToInt32(Params.Inputs["DeviceId"]?.ToString() );
            batchSize = Convert.ToInt32(Params.Inputs["BatchSize"]?.ToString());

            // The path actually loaded always comes from the ModelPath input, read after any
            // update above.
            modelPath = Params.Inputs["ModelPath"]?.ToString();

            // File.Exists returns false for a null or empty path, so that case takes the "path
            // missing" branch.
            if (System.IO.File.Exists(modelPath))
            {
                try
                {
                    // The old module is released before its solution, then both fields are nulled.
                    if (this.module != null)
                    {
                        this.module.Dispose();
                        this.module = null;
                    }
                    if (this.solution != null)
                    {
                        this.solution.Dispose();
                        this.solution = null;
                    }
                    if (this.solution == null)
                    {
                        // Creates a new solution and loads it from modelPath, which is passed by
                        // reference.
                        this.solution = new ();
                        LB_SmartVisionCommon.AsyncLogHelper.Info($"load solution from: {Params.Inputs["ModelPath"]}");
                        this.solution.LoadFromFile(ref modelPath);
                    }
                    else
                    {
                        this.solution.Dispose();
                        LB_SmartVisionCommon.AsyncLogHelper.Info($"load solution from: {Params.Inputs["ModelPath"]}");
                        this.solution.LoadFromFile(ref modelPath);
                    }

                    if (this.module==null)
                    {
                        LB_SmartVisionCommon.AsyncLogHelper.Info($"create Module: {modelID}, use gpu: {isUseGPU}, device id: {deviceGPUID}");


                        // Creates the segmentation pipeline named by modelID on the chosen CPU or
                        // GPU device, with the given batch size.
                        this.module = this.solution.CreateModule<ISegmentationModule>(ref modelID, isUseGPU, deviceGPUID, batchSize);
                    }
                    else
                    {
                        this.module.Dispose();
                        LB_SmartVisionCommon.AsyncLogHelper.Info($"create Module: {modelID}, use gpu: {isUseGPU}, device id: {deviceGPUID}");


                        this.module = this.solution.CreateModule<ISegmentationModule>(ref modelID, isUseGPU, deviceGPUID, batchSize);
                    }

                    //配置分割模型参数
                    segParams = this.module.Params;
                    // Turns off the mask and requests region info. The flags cover the contour,
                    // both side lengths and the mean score that VisualizeSegmentationResult reads,
                    // and the edited parameters are assigned back to the module.
                    segParams.WithMask = false;
                    segParams.WithRegionInfo = true;
                    segParams.RegionInfoFlag = SegRegionInfoFlag.OuterContour | SegRegionInfoFlag.ShortSide | SegRegionInfoFlag.LongSide | SegRegionInfoFlag.MeanScore;//只返回最外圈边缘，最小矩形边长，最大矩形边长，区域得分
                    this.module.Params = segParams;

                    //配置特征列表
                    foreach (var moduleInfo in this.solution.ModuleInfoList)
                    {
                        foreach (var feature in moduleInfo.Features.ToList())
                        {
                            SegFeatures.Add(feature);
                        }
                    }



                }
                catch (Exception ex)
                {
                    // A failure here can leave solution loaded but module null, and TAlgorithmMain
                    // will then try LoadModel again on its next run.
                    Msg = "创建分割模型接口失败，请检查参数，" + ex.Message;
                    return false;
                }


            }
            else
            {
                // When the file is missing, the current module and solution are not touched, so a
                // model loaded earlier stays in use.
                Msg = "模型路径不存在";
                return false;
            }
            // True only when the file existed and the module was created with no exception.
            return true;
        }
    }
}
