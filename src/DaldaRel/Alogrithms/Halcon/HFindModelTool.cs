/*
 * Runs HALCON shape-based template matching as a pipeline tool and keeps its settings and model on
 * disk. TAlgorithmMain restricts the input image with ReduceDomainImage, converts it to one gray
 * channel, optionally mean-filters it, and searches with the model held in ModelID, picking the
 * anisotropic or local deformable operator from ModelID.Type. Matches scoring at least MinScore
 * become parallel output lists with one rectangle record each, and the match count is then checked
 * against MinCount and MaxCount. CreateModel or Load must fill ModelID before a run, and Save and
 * Load keep the JSON parameters and the model files together in a folder named after the tool.
 */
using HalconDotNet;
using DaldaRel.Alogrithms.Halcon;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;

namespace DaldaRel.Alogrithms.Halcon
{
    public class HFindModelTool : TAlgorithm
    {
        /// <summary>
        /// 模板类型
        /// </summary>
        public enum ModelType
        {
            /// <summary>
            /// Handled by CreateAnisoShapeModel and FindAnisoShapeModel; its model file is saved as
            /// .model, and it is the fallback type in CreateModel and in HModel's load and save.
            /// </summary>
            各向异形模板,
            /// <summary>
            /// Handled by the local deformable operators; its model file gets an extra .dfm suffix
            /// and the search returns no angle, so Phi is 0 for these matches.
            /// </summary>
            局部变形模板
        }
        /// <summary>
        /// 新的亚像素精度组合("max_deformation 3")("smoothing 0.5")("least_squares_high")("least_squares_very_high")("least_squares_high_anisotropic")("least_squares_very_high_anisotropic")("least_squares_high_isotropic")("least_squares_very_high_isotropic")
        /// 亚像素的方式 
        /// </summary> 
        public enum SubPixel
        {
            none,
            interpolation
        }
        public enum Metric
        {
            use_polarity,
            ignore_local_polarity
        }
        /// <summary>
        /// Shared by CreateModel, TAlgorithmMain, Load and Save: it carries the model handle, the
        /// reference image whose size sets each result box, and the model type that picks the
        /// search operator.
        /// </summary>
        public HModel ModelID = new HModel("");  
        /// <summary>
        /// Static, so every instance of this tool shares one lock and only one search runs at a
        /// time in the process.
        /// </summary>
        private static readonly object lockObj = new object();
        /// <summary>
        /// Registers the default inputs and outputs under the keys that TAlgorithmMain reads back
        /// by name; Load replaces this whole set with the saved parameters.
        /// </summary>
        public HFindModelTool()
        {
            strProcessClass = "DaldaRel.Alogrithms.Halcon.HFindModelTool";
            strProcessName = "Halcon2D_模板匹配工具";
            // With the default of 8e3, the anisotropic search gets a shape-model timeout of 7000,
            // which is MaxTimeOut minus 1000.
            MaxTimeOut = 8e3;
            Params.Inputs.Add("ModelType", ModelType.各向异形模板);
            Params.Inputs.Add("AngleStart", -5d);
            Params.Inputs.Add("AngleExtent", 10d);
            Params.Inputs.Add("AngleStep", "auto");
            Params.Inputs.Add("ScaleRMin", 0.9);
            Params.Inputs.Add("ScaleRMax", 1.1);
            Params.Inputs.Add("ScaleCMin", 0.9);
            Params.Inputs.Add("ScaleCMax", 1.1);
            // The search runs at this score minus 0.1, and results below this exact value are
            // dropped afterwards.
            Params.Inputs.Add("MinScore", 0.5);
            Params.Inputs.Add("NumMatches", 0);
            Params.Inputs.Add("MaxOverlap", 0.2);
            // Passed as a string straight to FindAnisoShapeModel; the local deformable search does
            // not use it.
            Params.Inputs.Add("SubPixel", "none");
            // Read back as a string, so this 0 becomes "0" and is then converted to the integer 0;
            // only the text auto is passed through as a string.
            Params.Inputs.Add("NumLevels", 0);
            Params.Inputs.Add("Greediness", 0.8);
            Params.Inputs.Add("ResultType", "");
            // A value above 0 mean-filters the search image with a square window of this size, 7
            // by 7 here, before matching.
            Params.Inputs.Add("ModelMask", 7);
            Params.Inputs.Add("MinCount", 0);
            // Inclusive bounds on the number of kept matches; a count outside them fails the run.
            Params.Inputs.Add("MaxCount", 9999);
            // CenterX holds columns and CenterY holds rows; all four lists are replaced by new
            // ones on each run that reaches the output step.
            Params.Outputs.Add("CenterX", new List<double>());
            Params.Outputs.Add("CenterY", new List<double>());
            Params.Outputs.Add("Phi", new List<double>());
            Params.Outputs.Add("Score", new List<double>());
            Params.Outputs.Add("Count", 0);
        }

        public override void TAlgorithmMain()
        {
            // Held for the whole run, including every early return, so concurrent calls from any
            // instance of the tool wait here.
            lock (lockObj)
            {
                HTuple hv_Row = new HTuple();
                HTuple hv_Column = new HTuple();
                HTuple hv_Angle = new HTuple();
                // These stay empty until a search fills them; the deformable search never fills
                // hv_Angle.
                HTuple hv_Score = new HTuple();
                try
                {
                    //检查图片
                    if (InputImage == null)
                    {
                        Msg = "输入图片为空";
                        Result = false;
                        return;
                    }
                    if (!(InputImage is HObject))
                    {
                        Msg = "输入图片格式不为HObject";
                        Result = false;
                        return;
                    }

                    object inputImage_Roi_obj = null;
                    if (!ReduceDomainImage(InputImage, ref inputImage_Roi_obj))
                    {
                        Msg = "裁剪区域失败";
                        Result = false;
                        return;
                    }
                    HObject inputImage_Roi = inputImage_Roi_obj as HObject;
                    //检查图片是否为灰度图
                    HTuple channels = new HTuple();
                    using (HDevDisposeHelper dh = new HDevDisposeHelper())
                    {
                        try
                        {
                            // An image with more than one channel is converted with Rgb1ToGray and
                            // counted again; an image that still lacks a single channel, or any
                            // exception here, fails the run with a gray-image message.
                            HOperatorSet.CountChannels(inputImage_Roi, out channels);
                            if (channels.TupleInt().I != 1)
                                HOperatorSet.Rgb1ToGray(inputImage_Roi, out inputImage_Roi);

                            HOperatorSet.CountChannels(inputImage_Roi, out channels);
                            if (channels.TupleInt().I != 1)
                            {
                                HOperatorSet.Rgb1ToGray(inputImage_Roi, out inputImage_Roi);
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
                    }
                    //检查模板
                    if (ModelID.hvModel == null || ModelID.hvModel.Length == 0)
                    {
                        Msg = "未创建模板";
                        Result = false;
                        return;
                    }
                    // A fresh record set for each run; each kept match adds exactly one record
                    // below.
                    Record = new MsgRecord();
                    //获取模板基准点
                    HTuple width, height;
                    // The size of the stored reference image, not of the search image, sets the
                    // box drawn around every match.
                    HOperatorSet.GetImageSize(ModelID.hoImage, out width, out height);
                    //获取模板类型,搜索参数
                    ModelType modelType = ModelID.Type;
                    //匹配角度
                    double AngleStart = Convert.ToDouble(Params.Inputs["AngleStart"]);
                    double AngleExtent = Convert.ToDouble(Params.Inputs["AngleExtent"]);
                    //最小分数
                    double MinScore = Convert.ToDouble(Params.Inputs["MinScore"]);
                    //每次最大匹配数量
                    int NumMatches = ProcessParams.ConvertToInt32(Params.Inputs["NumMatches"]);
                    //最大重叠率
                    double MaxOverlap = Convert.ToDouble(Params.Inputs["MaxOverlap"]);
                    //亚像素精度模式
                    string SubPixel = ProcessParams.ConvertToString(Params.Inputs["SubPixel"]);
                    //搜索起始层
                    string NumLevels = ProcessParams.ConvertToString(Params.Inputs["NumLevels"]);
                    //贪婪度
                    double Greediness = Convert.ToDouble(Params.Inputs["Greediness"]);

                    //微调变比系数
                    double ScaleRMin = Convert.ToDouble(Params.Inputs["ScaleRMin"]);
                    double ScaleRMax = Convert.ToDouble(Params.Inputs["ScaleRMax"]);
                    double ScaleCMin = Convert.ToDouble(Params.Inputs["ScaleCMin"]);
                    double ScaleCMax = Convert.ToDouble(Params.Inputs["ScaleCMax"]);

                    //模板掩膜
                    int ModelMask = ProcessParams.ConvertToInt32(Params.Inputs["ModelMask"]);
                    // Filters the already gray, reduced image; CreateModel applies its own
                    // ModelMask argument to the template, so template and search image are
                    // smoothed alike only when the two sizes match.
                    if (ModelMask > 0)
                        HOperatorSet.MeanImage(inputImage_Roi, out inputImage_Roi, ModelMask, ModelMask);

                    switch (modelType)
                    {
                        case ModelType.局部变形模板:
                            // Discards the first three outputs; score, row and column arrive in
                            // that order and no angle is returned. The threshold is lowered by 0.1
                            // when it is above 0.1, so a MinScore of 0.5 searches at 0.4.
                            HOperatorSet.FindLocalDeformableModel(inputImage_Roi, out _, out _, out _,
                            ModelID.hvModel,
                            AngleStart / 180 * Math.PI,
                            AngleExtent / 180 * Math.PI,
                            ScaleRMin,
                            ScaleRMax,
                            ScaleCMin,
                            ScaleCMax,
                            MinScore > 0.1 ? MinScore - 0.1 : MinScore,
                            NumMatches,
                            MaxOverlap,
                            NumLevels == "auto" ? NumLevels : Convert.ToInt32(NumLevels),
                            Greediness,
                            new HTuple(),
                            new HTuple(),
                            new HTuple(),
                            out hv_Score,
                            out hv_Row, out hv_Column);

                            break;
                        case ModelType.各向异形模板:
                            // Set on the model handle itself before every anisotropic search; the
                            // local deformable branch sets no timeout.
                            HOperatorSet.SetShapeModelParam(ModelID.hvModel, "timeout", MaxTimeOut - 1000);
                            // Returns row, column, angle, two scale factors that are discarded,
                            // and score, using the same lowered threshold as the deformable
                            // branch.
                            HOperatorSet.FindAnisoShapeModel(inputImage_Roi,
                            ModelID.hvModel,
                            AngleStart / 180 * Math.PI,
                            AngleExtent / 180 * Math.PI,
                            ScaleRMin,
                            ScaleRMax,
                            ScaleCMin,
                            ScaleCMax,
                            MinScore > 0.1 ? MinScore - 0.1 : MinScore,
                            NumMatches,
                            MaxOverlap,
                            SubPixel,
                           NumLevels == "auto" ? NumLevels : Convert.ToInt32(NumLevels),
                            Greediness,
                            out hv_Row, out hv_Column, out hv_Angle, out _, out _, out hv_Score);
                            break;
                        default:
                            Msg = "不支持的模板";
                            Result = false;
                            return;
                    }


                    List<double> row = new List<double>(), col = new List<double>(), angle = new List<double>(), score = new List<double>();
                    // Example: with MinScore 0.5, scores of 0.45, 0.6 and 0.8 from the lowered
                    // search keep only the last two, so each of the four lists holds two entries.
                    for (int i = 0; i < hv_Row.Length; i++)
                    {
                        if (hv_Score[i].D < MinScore)
                            continue;
                        row.Add(Math.Round(hv_Row[i].D, 3));
                        col.Add(Math.Round(hv_Column[i].D, 3));
                        // A deformable search leaves hv_Angle empty, so its entries take angle 0.
                        if (i >= hv_Angle.Length)
                            angle.Add(0);
                        else
                        angle.Add(Math.Round(hv_Angle[i].D, 3));
                        score.Add(Math.Round(hv_Score[i].D, 3));


                        HObject ho_Rect;
                        // k indexes the entry just added, which differs from i once any match has
                        // been skipped: if match 0 was dropped, match 1 lands at k 0.
                        int k = row.Count - 1;
                        // The box is centered on the match, turned by its angle, with half-lengths
                        // of half the reference width and half the reference height.
                        HOperatorSet.GenRectangle2(out ho_Rect, row[k], col[k], angle[k], width / 2, height / 2);
                        // The record origin is the match center minus half the reference size: a
                        // 100 by 60 reference matched at row 200, column 300 gives row 170, column
                        // 250. The pass flag is always true here, since lower scores were skipped
                        // above.
                        Record.AddRecord("", row[k] - height / 2, col[k] - width / 2, ho_Rect, hv_Score[i].D < MinScore ? false : true);
                    }
                    Params.Outputs["CenterX"] = col;
                    Params.Outputs["CenterY"] = row;
                    Params.Outputs["Phi"] = angle;
                    Params.Outputs["Score"] = score;
                    Params.Outputs["Count"] = score.Count;
                    try
                    {
                        // Publishes the gray, reduced and filtered image that was searched, not
                        // the original input.
                        OutputImage = inputImage_Roi;
                    }
                    catch (Exception ex)
                    {
                        Msg = "生成OutputImage失败,原因是:" + ex.ToString();
                        Result = false;
                        return;
                    }

                    // A timeout message already set on this tool turns the run into a failure and
                    // marks every record false, while the outputs written above are kept.
                    if (Msg == "运行超时")
                    {
                        Result = false;
                        Record.ChangeAll2False();
                        return;
                    }
                    int minCount = ProcessParams.ConvertToInt32(Params.Inputs["MinCount"]);
                    int maxCount = ProcessParams.ConvertToInt32(Params.Inputs["MaxCount"]);
                    // Bounds are inclusive, so with the defaults any count from 0 to 9999 passes.
                    if (row.Count < minCount || row.Count > maxCount)
                    {
                        Msg = $"结果个数超出范围({minCount},{maxCount})";
                        Record.ChangeAll2False();
                        Result = false;
                        return;
                    }

                    // This only pairs an existing true Result with the success message; nothing
                    // here changes a false Result to true.
                    if (Result)
                    {
                        Msg = "运行成功";
                        Result = true;
                    }

                    return;

                }
                catch (Exception ex)
                {

                    // Replaces the output lists with the scalar 0, so consumers see a number
                    // rather than an empty list after a failure.
                    Msg = "运行失败,原因是:" + ex.ToString().TrimEnd();
                    Params.Outputs["CenterX"] = 0;
                    Params.Outputs["CenterY"] = 0;
                    Params.Outputs["Phi"] = 0;
                    Params.Outputs["Score"] = 0;
                    Params.Outputs["Count"] = 0;
                    OutputImage = null;
                    Result = false;
                    return;
                }
                finally
                {
                    // Runs after every return path above, so bCompleted marks the end of both
                    // successful and failed runs.
                    bCompleted = true;
                }
            }
        }
        /// <summary>
        /// 开始创建模板
        /// </summary>
        /// <returns></returns>
        public bool CreateModel(HObject Template,
            ModelType modelType = ModelType.各向异形模板, string NumLevels = "auto",
            double AngleStart = -5, double AngleExtent = 10, string AngleStep = "auto",
            double ScaleRMin = 0.9, double ScaleRMax = 1.1, string ScaleRStep = "auto",
            double ScaleCMin = 0.9, double ScaleCMax = 1.1, string ScaleCStep = "auto",
            string Optimization = "none", string Metric = "ignore_local_polarity",
            string Contrast = "auto", int MinContrast = 10, int ModelMask = 0)
        {
            // Builds a new model from Template and, on success, overwrites ModelID's handle,
            // reference image and type; any exception, such as non-numeric NumLevels or step text,
            // makes it return false.
            try
            {
                // Smooths the template before the model is built, and this smoothed image is the
                // one stored as the reference image.
                if (ModelMask > 0)
                    HOperatorSet.MeanImage(Template, out Template, ModelMask, ModelMask);
                switch (modelType)
                {
                    case ModelType.局部变形模板:
                        // NumLevels goes through Int16 and then Int32, so its text must be a
                        // number in Int16 range; step texts other than auto must parse as doubles.
                        // Angles are converted from degrees as in the search.
                        HOperatorSet.CreateLocalDeformableModel(
                             Template,
                             NumLevels == "auto" ? NumLevels : Convert.ToInt32(Convert.ToInt16(NumLevels)),
                             AngleStart / 180 * Math.PI,
                             AngleExtent / 180 * Math.PI,
                             AngleStep == "auto" ? AngleStep : Convert.ToDouble(AngleStep),
                             ScaleRMin,
                             ScaleRMax,
                          ScaleRStep == "auto" ? ScaleRStep : Convert.ToDouble(ScaleRStep),
                            ScaleCMin,
                            ScaleCMax,
                            ScaleCStep == "auto" ? ScaleCStep : Convert.ToDouble(ScaleCStep),
                             Optimization, //none
                            Metric,//ignore_local_polarity
                             Contrast,
                             MinContrast, //自动识别'auto'时有效
                            new HTuple(),//default
                                             new HTuple(),//default
                            out ModelID.hvModel
                            );
                        // Stores a separate copy of the template, so later changes to the caller's
                        // image object do not touch the reference.
                        ModelID.hoImage = Template.CopyObj(1, -1);
                        ModelID.Type = ModelType.局部变形模板;
                        return true;
                    case ModelType.各向异形模板:
                    // Any other type value also builds an anisotropic model.
                    default:
                        HOperatorSet.CreateAnisoShapeModel(Template,
                            NumLevels == "auto" ? NumLevels : Convert.ToInt32(Convert.ToInt16(NumLevels)),
                            AngleStart / 180 * Math.PI,
                            AngleExtent / 180 * Math.PI,
                            AngleStep == "auto" ? AngleStep : Convert.ToDouble(AngleStep),
                            ScaleRMin,
                            ScaleRMax,
                         ScaleRStep == "auto" ? ScaleRStep : Convert.ToDouble(ScaleRStep),
                           ScaleCMin,
                           ScaleCMax,
                           ScaleCStep == "auto" ? ScaleCStep : Convert.ToDouble(ScaleCStep),
                            Optimization, //none
                           Metric,//ignore_local_polarity
                            Contrast,
                            MinContrast, //自动识别'auto'时有效
                            out ModelID.hvModel
                            );
                        ModelID.hoImage = Template.CopyObj(1, -1);
                        ModelID.Type = ModelType.各向异形模板;
                        return true;
                }
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Treats the file name as the tool name and reads
        /// &lt;dir&gt;\&lt;name&gt;\&lt;name&gt;.json. For ".\x\T.json" this becomes
        /// &lt;StartupPath&gt;\x\T\T.json. A missing file writes a default anisotropic setup and
        /// counts as success.
        /// </summary>
        public override bool Load(string fullPath)
        {
            try
            {
                if (string.IsNullOrEmpty(fullPath)) return false;
                // Only requires .json somewhere in the path, not as the extension.
                if (!fullPath.Contains(".json"))
                {
                    System.Diagnostics.Debug.WriteLine("文件路径不完整");
                    return false;
                }
                // Relative paths are resolved against the program folder.
                if (fullPath.StartsWith(".\\"))//替换为绝对路径
                {
                    if (fullPath.Length >= 2)
                    {
                        // 去掉前缀 ".\"
                        fullPath = Path.Combine(System.Windows.Forms.Application.StartupPath, fullPath.Substring(2));
                        System.Diagnostics.Debug.WriteLine("修改后的字符串: " + fullPath);
                    }
                }
                string directory = Path.GetDirectoryName(fullPath);
                strProcessName = Path.GetFileNameWithoutExtension(fullPath);
                fullPath = $@"{directory}\{strProcessName}\{strProcessName}.json";
                if (!File.Exists(fullPath))
                {
                    System.Diagnostics.Debug.WriteLine("文件不存在创建空文件");
                    // The HModel constructor immediately tries to read the .model and .bmp files
                    // beside this JSON path and leaves the handle null if they are absent.
                    ModelID = new HModel(fullPath, ModelType.各向异形模板, strProcessName);
                    // Save appends the tool name itself, so passing the bare directory targets the
                    // same <dir>\<name> folder.
                    Save(directory);
                    ModelID.Save(fullPath, ModelID.Type);
                    return true;
                }

                string jsonString = string.Empty;
                using (StreamReader reader = new StreamReader(fullPath, System.Text.Encoding.UTF8))
                {
                    jsonString = reader.ReadToEnd();
                    reader.Close();
                }

                // The saved parameters replace the whole Params object, including the defaults set
                // by the constructor.
                Params = JsonConvert.DeserializeObject<ProcessParams>(jsonString);
                if (Params == null) return false;
                Params.FixDeserializedData();
                strProcessName = Path.GetFileNameWithoutExtension(fullPath);
                // Save stores ModelType as its name text; Enum.TryParse also accepts a numeric
                // string, and anything else fails the load.
                if (!System.Enum.TryParse(Params.Inputs["ModelType"].ToString(), out ModelType modelType))
                    return false;
                // ModelID.Load swaps the .json extension for .model, plus .dfm for the deformable
                // type, and reads the .bmp of the same name.
                if (!ModelID.Load(fullPath, modelType)) return false;
                return true;
            }

            catch
            {
                return false;
            }
        }

        public override bool Save(string filePath)
        {
            try
            {
                // Example: with strProcessName T and filePath dir, base.Save receives dir\T and
                // the model files become dir\T\T.model and dir\T\T.bmp, the layout Load expects.
                filePath += @"\" + strProcessName;
                // Add replaces the value of the existing key, so the saved ModelType is the model's
                // kind.
                Params.Inputs.Add("ModelType", ModelID.Type.ToString());
                if (!base.Save(filePath)) return false;
                if (!ModelID.Save(filePath + @"\" + strProcessName + ".json", ModelID.Type)) return false;
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
