/*
 * Searches one image with several stored shape templates and merges all hits into one set of
 * outputs, and saves or loads that set of templates with its own parameters. TAlgorithmMain first
 * makes the image single-channel. It then gathers every anisotropic model into one handle tuple
 * for a single FindAnisoShapeModels call, while each locally deformable model runs through its own
 * Run. Both paths append to the same coordinate, angle and score lists and to Record. Load
 * rebuilds HFindModelTools from the ModelsFullPath list that Save writes, and both use a folder
 * named after strProcessName.
 */
using HalconDotNet;
using System.Diagnostics;
using System.Drawing.Design;
using System.Text.Json.Serialization;

namespace DaldaRel.Alogrithms.Halcon
{
    public class HFindMultiModelTool : TAlgorithm
    {
        /// <summary>
        /// Sub-tools, one per template; Load replaces this list, and Save writes each entry into
        /// this tool's folder.
        /// </summary>
        public List<HFindModelTool> HFindModelTools = new List<HFindModelTool>();

        public HFindMultiModelTool()
        {
            strProcessClass = "DaldaRel.Alogrithms.Halcon.HFindMultiModelTool";
            strProcessName = "Halcon2D_多模板匹配工具";
            MaxTimeOut = 10000;

            // Save fills this with each sub-tool's json path, and Load reads it back to recreate
            // the sub-tools.
            Params.Inputs.Add("ModelsFullPath", new List<string>());//设置要创建的模板的参数
            Params.Inputs.Add("ModelType", "各向异形模板");
            Params.Inputs.Add("AngleStart", -5.0);
            Params.Inputs.Add("AngleExtent", 10.0);
            Params.Inputs.Add("AngleStep", "auto"); //角度搜索步长。如果使用auto，算子会自动计算最佳步长。
            Params.Inputs.Add("ScaleRMin", 0.90);
            Params.Inputs.Add("ScaleRMax", 1.10);
            Params.Inputs.Add("ScaleCMin", 0.90);
            Params.Inputs.Add("ScaleCMax", 1.10);
            Params.Inputs.Add("MinScore", 0.5);
            // Passed as NumMatches to FindAnisoShapeModels, where 0 asks Halcon for every match it
            // finds.
            Params.Inputs.Add("NumMatches", 0);
            Params.Inputs.Add("MaxOverlap", 0.2);
            Params.Inputs.Add("SubPixel", "none");
            // Read back as a string at run time: "auto" is passed through, and any other value is
            // parsed as an integer, so 0 becomes the integer 0.
            Params.Inputs.Add("NumLevels", 0);
            Params.Inputs.Add("Greediness", 0.8);

            Params.Inputs.Add("ResultType", "");
            // MinCount and MaxCount bound the total number of merged hits from all models, checked
            // inclusively after the search.
            Params.Inputs.Add("MinCount", 0);
            Params.Inputs.Add("MaxCount", 9999);

            Params.Outputs.Add("CenterX", new List<double>());
            Params.Outputs.Add("CenterY", new List<double>());
            Params.Outputs.Add("Phi", new List<double>());
            Params.Outputs.Add("Score", new List<double>());
            Params.Outputs.Add("Count", 0);
        }

        /// <summary>
        /// Static, so runs of every instance of this class are serialized, not just repeated runs
        /// of one instance.
        /// </summary>
        private static readonly object lockObj = new object();

        public override void TAlgorithmMain()
        {
            lock (lockObj)
            {
                try
                {
                    /***********************************前置检查*************************************************/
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
                    object Image = null;
                    // The reduced image is written to Image; if the reduction fails the run stops
                    // before any search.
                    if (!base.ReduceDomainImage(InputImage, ref Image))
                    {
                        Msg = "裁剪区域失败";
                        Result = false;
                        return;
                    }
                    // A new record per run, so boxes from an earlier run are not reported again.
                    Record = new MsgRecord();

                    if (!(HFindModelTools.Count > 0))
                    {
                        Msg = "未创建模板";
                        Result = false;
                        return;
                    }
                    HObject grayImage = Image as HObject;

                    // Converts a multi-channel image to gray, then counts channels again; an image
                    // that is still not single-channel, or any exception here, ends the run as
                    // failed.
                    HTuple hv_Channels = new HTuple();
                    using (HDevDisposeHelper dh = new HDevDisposeHelper())
                    {
                        try
                        {
                            HOperatorSet.CountChannels(grayImage, out hv_Channels);
                            if ((int)(hv_Channels.TupleInt()) != 1)
                            {
                                HOperatorSet.Rgb1ToGray(grayImage, out grayImage);
                            }
                            HOperatorSet.CountChannels(grayImage, out hv_Channels);
                            if ((int)(hv_Channels.TupleInt()) != 1)
                            {
                                HOperatorSet.Rgb1ToGray(grayImage, out grayImage);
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


                    List<double> Rows = new List<double>();
                    List<double> Columns = new List<double>();
                    List<double> Angles = new List<double>();
                    List<double> Scores = new List<double>();
                    // Parameters are read from Params.Inputs on each run, so edits take effect on
                    // the next run; angles here are in degrees.
                    double angleStart = Convert.ToDouble(Params.Inputs["AngleStart"]);
                    double angleExtent = Convert.ToDouble(Params.Inputs["AngleExtent"]);
                    double minScore = Convert.ToDouble(Params.Inputs["MinScore"]);
                    int numMatches = ProcessParams.ConvertToInt32(Params.Inputs["NumMatches"]);
                    double maxOverlap = Convert.ToDouble(Params.Inputs["MaxOverlap"]);
                    string subPixel = ProcessParams.ConvertToString(Params.Inputs["SubPixel"]);
                    string numLevels = ProcessParams.ConvertToString(Params.Inputs["NumLevels"]);
                    double greediness = Convert.ToDouble(Params.Inputs["Greediness"]);
                    double scaleRMin = Convert.ToDouble(Params.Inputs["ScaleRMin"]);
                    double scaleRMax = Convert.ToDouble(Params.Inputs["ScaleRMax"]);
                    double scaleCMin = Convert.ToDouble(Params.Inputs["ScaleCMin"]);
                    double scaleCMax = Convert.ToDouble(Params.Inputs["ScaleCMax"]);


                    // anisoID stays null until the first anisotropic model is met, and null skips
                    // the combined search. ModelNames, Widths and Heights are filled in the same
                    // order as anisoID, so findId maps back to them. Example: sub-tools A
                    // (anisotropic), B (deformable), C (anisotropic) give anisoID [A, C], and
                    // findId 1 means C.
                    HTuple anisoID = null;
                    HTuple deformableIDs = null;
                    List<string> ModelNames = new List<string>();
                    List<double> Widths = new List<double>();
                    List<double> Heights = new List<double>();
                    foreach (var model in HFindModelTools)
                    {
                        if (model.ModelID.Type == HFindModelTool.ModelType.各向异形模板)
                        {
                            if (model.ModelID.hvModel == null)
                            {
                                Msg = $"{model.strProcessName}的模板为空";
                                Result = false;
                                return;
                            }
                            if (anisoID == null) anisoID = new HTuple();
                            // The per-model timeout is MaxTimeOut minus 1000 ms, so the default
                            // 10000 gives 9000 ms.
                            HOperatorSet.SetShapeModelParam(model.ModelID.hvModel, "timeout", MaxTimeOut - 1000);
                            anisoID = anisoID.TupleConcat(model.ModelID.hvModel);
                            ModelNames.Add(model.ModelID.ModelName);
                            Widths.Add(model.ModelID.Width);
                            Heights.Add(model.ModelID.Height);
                        }
                        else if (model.ModelID.Type == HFindModelTool.ModelType.局部变形模板)
                        {
                            if (deformableIDs == null) deformableIDs = new HTuple();
                            deformableIDs = deformableIDs.TupleConcat(model.ModelID.hvModel);

                            // The deformable sub-tool searches the same gray image with its own
                            // parameters, and its hits are appended unchanged from its
                            // CenterX/CenterY/Phi/Score outputs.
                            model.InputImage = grayImage;
                            if (model.Run())
                            {
                                // The template image size gives the half-lengths of the result box
                                // drawn for each hit.
                                HOperatorSet.GetImageSize(model.ModelID.hoImage, out HTuple _width, out HTuple _height);

                                List<double> rows = model.Params.Outputs["CenterX"] as List<double>;
                                List<double> columns = model.Params.Outputs["CenterY"] as List<double>;
                                List<double> angles = model.Params.Outputs["Phi"] as List<double>;
                                List<double> scores = model.Params.Outputs["Score"] as List<double>;

                                for (int j = 0; j < rows.Count; j++)
                                {
                                    Rows.Add(rows[j]);
                                    Columns.Add(columns[j]);
                                    Angles.Add(angles[j]);
                                    Scores.Add(scores[j]);

                                    // Each hit's box uses the sub-tool's CenterY value as the row
                                    // and its CenterX value as the column, matching the swap in
                                    // the anisotropic branch.
                                    HOperatorSet.GenRectangle2(out HObject rec, columns[j], rows[j], angles[j], _width / 2, _height / 2);
                                    Record.AddRecord($"{strProcessName}.{model.ModelID.ModelName}-{j}", columns[j] - _height / 2, rows[j] - _width / 2, rec);
                                }
                            }

                        }
                    }
                    if (anisoID != null)
                    {
                        // Angles go to Halcon in radians: the default start of -5° becomes about
                        // -0.0873 and the extent of 10° about 0.1745. A NumLevels string that is
                        // neither "auto" nor an integer throws and is reported by the outer catch.
                        HOperatorSet.FindAnisoShapeModels(grayImage, anisoID,
                        new HTuple(angleStart / 180 * Math.PI), new HTuple(angleExtent / 180 * Math.PI), new HTuple(scaleRMin),
                        new HTuple(scaleRMax), new HTuple(scaleCMin), new HTuple(scaleCMax), new HTuple(minScore), new HTuple(numMatches), new HTuple(maxOverlap), new HTuple(subPixel),
                        numLevels == "auto" ? new HTuple(numLevels) : new HTuple(Convert.ToInt32(numLevels)), new HTuple(greediness), out HTuple findRows,
                        out HTuple findColumns, out HTuple angles, out HTuple scaleR, out HTuple scaleC, out HTuple scores, out HTuple findId);


                        // findId holds, per hit, the index of the matching model within anisoID.
                        for (int i = 0; i < findId.Length; i++)
                        {
                            // The search already takes MinScore as its minimum score; hits
                            // below it are skipped here as well.
                            if (scores[i].D < minScore) continue;
                            int modelIndex = findId[i].I;

                            // Halcon's row goes into Columns, which is published as CenterY, and
                            // its column goes into Rows, published as CenterX, so CenterX carries
                            // x and CenterY carries y.
                            Columns.Add(Math.Round(findRows[i].D, 3));
                            Rows.Add(Math.Round(findColumns[i].D, 3));
                            if (i >= angles.Length) Angles.Add(0);
                            else Angles.Add(Math.Round(angles[i].D, 3));
                            Scores.Add(Math.Round(scores[i].D, 3));

                            HOperatorSet.GenRectangle2(out HObject rec, findRows[i].D, findColumns[i].D, angles[i].D, Widths[modelIndex] / 2, Heights[modelIndex] / 2);
                            // The label suffix i counts hits across all anisotropic models, not
                            // per model, so names stay unique within one run.
                            Record.AddRecord($"{strProcessName}.{ModelNames[modelIndex]}-{i}", findRows[i] - Heights[modelIndex] / 2, findColumns[i] - Widths[modelIndex] / 2, rec);
                        }
                    }

                    // The merged lists replace the outputs, with deformable hits first, then
                    // anisotropic hits.
                    Params.Outputs["CenterX"] = Rows;
                    Params.Outputs["CenterY"] = Columns;
                    Params.Outputs["Phi"] = Angles;
                    Params.Outputs["Score"] = Scores;
                    Params.Outputs["Count"] = Scores.Count;

                    try
                    {
                        OutputImage = grayImage;
                    }
                    catch (Exception E)
                    {
                        Msg = "生成OutputImage失败,原因是:" + E.ToString();
                        Result = false;
                        return;
                    }
                    // If Msg already holds the timeout text at this point, the run fails and every
                    // record is marked false, although the outputs were already written.
                    if (Msg == "运行超时")
                    {
                        Result = false;
                        Record.ChangeAll2False();
                        return;
                    }

                 

                    int MinCount = ProcessParams.ConvertToInt32(Params.Inputs["MinCount"]);
                    int MaxCount = ProcessParams.ConvertToInt32(Params.Inputs["MaxCount"]);
                    // With the defaults 0 and 9999, any count from 0 to 9999 passes; a count
                    // outside the range fails and marks all records false.
                    if (Rows.Count < MinCount || Rows.Count > MaxCount)
                    {
                        Msg = $"结果个数超出范围({MinCount},{MaxCount})";
                        Result = false;
                        Record.ChangeAll2False();
                        return;
                    }


                    Msg = "运行成功";
                    Result = true;
                    return;
                }
                catch (Exception E)
                {
                    Msg = "运行失败,原因是:" + E.ToString().TrimEnd();
                    OutputImage = null;
                    Result = false;
                    return;
                }
                finally
                {
                    // On any failure the list outputs are replaced by the scalar 0, so consumers
                    // must not assume a List<double>. bCompleted is set whether or not the run
                    // succeeded.
                    if (!Result)
                    {
                        Params.Outputs["CenterX"] = 0;
                        Params.Outputs["CenterY"] = 0;
                        Params.Outputs["Phi"] = 0;
                        Params.Outputs["Score"] = 0;
                        Params.Outputs["Count"] = 0;
                    }
                    bCompleted = true;
                }
            }
        }
        /// <summary>
        /// Returns false for an empty path, a path without ".json", or any exception.
        /// </summary>
        public override bool Load(string fullPath)
        {
            try
            {
                if (string.IsNullOrEmpty(fullPath))
                {
                    return false;
                }
                if (!fullPath.Contains(".json"))
                {
                    Debug.WriteLine("文件路径不完整");
                    return false;
                }

                // A path starting with ".\" is made absolute under the application's startup
                // folder.
                if (fullPath.StartsWith(".\\"))
                {
                    if (fullPath.Length >= 2)
                    {
                        fullPath = Path.Combine(System.Windows.Forms.Application.StartupPath, fullPath.Substring(2));
                        Debug.WriteLine("修改后的字符串: " + fullPath);
                    }
                }
                // The json file actually read sits in a subfolder named after the file. Example:
                // "C:\T\Find.json" reads "C:\T\Find\Find.json", and strProcessName becomes "Find".
                string filePath = Path.GetDirectoryName(fullPath);
                strProcessName = Path.GetFileNameWithoutExtension(fullPath);
                fullPath = filePath + "\\" + strProcessName + "\\" + strProcessName + ".json";

                // When that file is missing, a folder is written with the current defaults and
                // Load reports success.
                if (!File.Exists(fullPath))
                {
                    Debug.WriteLine("文件不存在创建空文件");
                    Save(filePath);
                    return true;
                }
                string jsonStr = string.Empty;
                using (StreamReader sr = new StreamReader(fullPath, System.Text.Encoding.UTF8))
                {
                    jsonStr = sr.ReadToEnd();
                    sr.Close();
                }
                Params = Newtonsoft.Json.JsonConvert.DeserializeObject<ProcessParams>(jsonStr);
                if (Params == null) return false;
                //反序列后的数据类型有问题,需要手动转换
                Params.FixDeserializedData();

                // Sub-tools loaded earlier are discarded before the list is rebuilt from the json.
                HFindModelTools.Clear();
                HFindModelTools = new List<HFindModelTool>();

                // The deserialized value is not a List<string>, so it is converted through a
                // JArray to recover the paths.
                var ModelsFullPaths = Newtonsoft.Json.Linq.JArray.FromObject(Params.Inputs["ModelsFullPath"]).ToObject<List<string>>();
                foreach (string modelPath in ModelsFullPaths)
                {
                    HFindModelTool tool = new HFindModelTool();
                    tool.Load(modelPath);
                    // Each sub-tool is named after its model, which is also the name used in
                    // record labels.
                    tool.strProcessName = tool.ModelID.ModelName;
                    HFindModelTools.Add(tool);
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Writes everything under filePath\strProcessName and returns false on any exception.
        /// </summary>
        public override bool Save(string filePath)
        {
            try
            {
                string path = filePath + "\\" + strProcessName;
                // The folder is deleted recursively first, so model files from templates no longer
                // in the list do not remain.
                if (Directory.Exists(path)) Directory.Delete(path, true);


                List<string> modelPaths = new List<string>();
                foreach (var tool in HFindModelTools)
                {
                    tool.Save(path);
                    // The recorded path matches where the sub-tool was saved, under this tool's
                    // folder and named after its model.
                    modelPaths.Add(path + "\\" + tool.ModelID.ModelName + ".json");
                    // After saving, each sub-tool's input image is disposed and cleared, so later
                    // users of that sub-tool see a null InputImage.
                    if (tool.InputImage != null && tool.InputImage is HalconDotNet.HObject)
                    {
                        ((HalconDotNet.HObject)tool.InputImage).Dispose();//将inputImage释放掉
                        tool.InputImage = null;
                    }
                }

                // The paths are stored before base.Save so that they are written into this tool's
                // json.
                Params.Inputs["ModelsFullPath"] = modelPaths;
                filePath = filePath + "\\" + strProcessName;
                //Save父类
                base.Save(filePath);
                return true;
            }
            catch
            {
                return false;
            }
        }
    }

}
