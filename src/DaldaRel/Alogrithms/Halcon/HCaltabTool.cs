/*
 * Corrects lens distortion in images using a calibration map that is built from calibration-board
 * images. Calibration images are collected through AddCaltbImage or LoadCaltbImages. Caltb checks
 * their sizes, calls BaseCalib to produce a board description, builds start camera parameters and
 * calibrates, then replaces HCaltabMap and saves it. Run converts the input to a single channel
 * and applies the current map. Load and Save keep Params as JSON in a folder named after the step
 * and the map beside it, and publish the map in the static IProcess.dicHCaltabMaps under the step
 * name.
 */
using HalconDotNet;
using LB_VisionControls;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing.Design;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace DaldaRel.Alogrithms.Halcon
{
    public class HCaltabTool : TAlgorithm
    {
        /// <summary>
        /// Default folder. It is replaced through the FilePath setter, which Load and Save both
        /// call.
        /// </summary>
        private string _filePath = @"C:\Name\";
        /// <summary>
        /// Supplies the parameters for Caltb(List) and the size defaults for CheckCaltbImage. It is
        /// rebuilt by Load and after a successful calibration, but the constructors only fill
        /// Params.Inputs and do not fill it.
        /// </summary>
        public HCaltabParam HCaltabParam = new HCaltabParam();
        /// <summary>
        /// Holds the calibration result and the stored calibration images. Caltb disposes it and
        /// replaces it with a new instance.
        /// </summary>
        private HCaltabMap HCaltabMap = new HCaltabMap();


        /// <summary>
        /// Seeds Params.Inputs with default board and camera values. Caltb scales them, so Focus 12
        /// becomes 0.012 and Sx 2.4 becomes 0.0000024 in the start parameters.
        /// </summary>
        public HCaltabTool()
        {
            strProcessClass = "DaldaRel.Alogrithms.Halcon.HCaltabTool";
            strProcessName = "Halcon2D_畸变矫正工具";

            Params.Inputs.Add("XNum", 7);
            Params.Inputs.Add("YNum", 7);
            Params.Inputs.Add("MarkDist", 12.5);
            Params.Inputs.Add("DiameterRatio", 0.5);
            Params.Inputs.Add("Focus", 12);
            Params.Inputs.Add("Kappa", 0);
            Params.Inputs.Add("Sx", 2.4);
            Params.Inputs.Add("Sy", 2.4);
            Params.Inputs.Add("Width", 5472);
            Params.Inputs.Add("Height", 3648);
        }

        /// <summary>
        /// Takes its parameters from the source's HCaltabParam, not from its Params.Inputs. The
        /// copy keeps the map from the field initializer instead of sharing the source's map.
        /// </summary>
        public HCaltabTool(HCaltabTool HCaltab)
        {
            Record.AddXld(HCaltab.Record.RecordObject_OK.Clone());
            Record.AddXld(HCaltab.Record.RecordObject_NG.Clone());

            strProcessClass = "DaldaRel.Alogrithms.Halcon.HCaltabTool";
            strProcessName = HCaltab.strProcessName + "(Copy)";

            Params.Inputs.Add("XNum", HCaltab.HCaltabParam.XNum);
            Params.Inputs.Add("YNum", HCaltab.HCaltabParam.YNum);
            Params.Inputs.Add("MarkDist", HCaltab.HCaltabParam.MarkDist);
            Params.Inputs.Add("DiameterRatio", HCaltab.HCaltabParam.DiameterRatio);
            Params.Inputs.Add("Focus", HCaltab.HCaltabParam.Focus);
            Params.Inputs.Add("Kappa", HCaltab.HCaltabParam.Kappa);
            Params.Inputs.Add("Sx", HCaltab.HCaltabParam.Sx);
            Params.Inputs.Add("Sy", HCaltab.HCaltabParam.Sy);
            Params.Inputs.Add("Width", HCaltab.HCaltabParam.Width);
            Params.Inputs.Add("Height", HCaltab.HCaltabParam.Height);
        }

        /// <summary>
        /// Errors are swallowed so that disposal never throws. The images are cleared before the
        /// map itself is disposed.
        /// </summary>
        public override void Dispose()
        {
            try
            {
                ClearCaltbImages();
                if (HCaltabMap != null)
                    HCaltabMap.Dispose();
                if (Record != null)
                    Record.Dispose();
            }
            catch
            {
            }
        }


        /// <summary>
        /// Run refuses to correct images while this is false.
        /// </summary>
        public bool IsCaltab
        {
            get
            {
                return HCaltabMap.IsCaltab;
            }
        }
        public string FilePath
        {
            get
            {
                return _filePath;
            }
            set
            {
                // Keeps HCaltabParam.FilePath equal to the folder that the map is loaded from and
                // saved to.
                _filePath = value;
                HCaltabParam.FilePath = value;
            }
        }

        public HObject Image
        {
            get
            {
                // Returns the first stored calibration image, or null when none are stored.
                if (HCaltabMap.GetCaltbImages().Count > 0)
                    return HCaltabMap.GetCaltbImages()[0];
                else
                    return null;
            }
        }

        public bool GetCaltbImage(HObject OriImage, out HObject CaltbImage)
        {
            // Preset to the input so that a caller still gets the original image, with false, when
            // the map throws.
            CaltbImage = OriImage;
            try
            {
                return HCaltabMap.GetCaltbImage(OriImage, out CaltbImage);
            }
            catch
            {
                return false;
            }
        }

        public bool GetCaltbPoint(HPoint OriPoint, out HPoint CaltbPoint)
        {
            // Preset to a copy of the input point for the same reason as in GetCaltbImage.
            CaltbPoint = new HPoint(OriPoint);
            try
            {
                return HCaltabMap.GetCaltbPoint(OriPoint, out CaltbPoint);
            }
            catch
            {
                return false;
            }
        }

        #region 运行
        /// <summary>
        /// Checks the input, crops it to its domain, makes it single-channel and applies the map.
        /// Msg and Result describe the outcome on every path.
        /// </summary>
        public override bool Run()
        {
            DateTime dtStart = System.DateTime.Now;
            InitRunParams();

            // An empty object rather than null is left as the output by early failures. Only the
            // outer catch sets the output to null.
            HOperatorSet.GenEmptyObj(out HObject EmptyImage);
            OutputImage = EmptyImage;

            try
            {
                if (InputImage == null)
                {
                    Msg = "输入图片为空";
                    Result = false;
                    return Result;
                }

                if (InputImage is not HObject)
                {
                    Msg = "输入图片格式不为HObject";
                    Result = false;
                    return Result;
                }

                object objTempImage = null;
                // ReduceDomainImage fills objTempImage, which is used from here on instead of
                // InputImage.
                if (!ReduceDomainImage(InputImage, ref objTempImage))
                {
                    Msg = "裁剪区域失败";
                    Result = false;
                    return Result;
                }

                // Record is reset on each run.
                Record = new ObjectRecord();
                HObject tempImage = objTempImage as HObject;
                HTuple ChannelsCount = new HTuple();
                using (new HDevDisposeHelper())
                {
                    try
                    {
                        // A 3-channel image is converted by Rgb1ToGray and passes the second
                        // count. An image that still does not have one channel fails.
                        HOperatorSet.CountChannels(tempImage, out ChannelsCount);
                        if (ChannelsCount.TupleInt() != 1)
                            HOperatorSet.Rgb1ToGray(tempImage, out tempImage);
                        HOperatorSet.CountChannels(tempImage, out ChannelsCount);
                        if (ChannelsCount.TupleInt() != 1)
                        {
                            HOperatorSet.Rgb1ToGray(tempImage, out tempImage);
                            Msg = "输入图片不为灰度图";
                            Result = false;
                            return Result;
                        }
                    }
                    catch
                    {
                        Msg = "输入图片不为灰度图且转换失败";
                        Result = false;
                        return Result;
                    }
                }

                // A null or uncalibrated map stops the run before any correction is attempted.
                if (HCaltabMap == null || !HCaltabMap.IsCaltab)
                {
                    Msg = "未进行标定，无法矫正畸变";
                    Result = false;
                    return Result;
                }

                // tempImage is replaced by the corrected image. On failure it keeps the
                // uncorrected one.
                if (!GetCaltbImage(tempImage, out tempImage))
                {
                    Msg = "矫正畸变失败";
                    Result = false;
                    return Result;
                }

                try
                {
                    OutputImage = tempImage;
                }
                catch (Exception ex)
                {
                    Msg = "生成OutputImage失败,原因是:" + ex.ToString();
                    Result = false;
                    return Result;
                }

                Msg = "运行成功";
                Result = true;
                return Result;
            }
            catch (Exception ex)
            {
                Msg = "运行失败,原因是:" + ex.ToString().TrimEnd();
                OutputImage = null;
                Result = false;
                return Result;
            }
            finally
            {
                // Runs on every return path, so RunTime is also recorded for early failures.
                RunTime = (DateTime.Now - dtStart).TotalMilliseconds;
            }
        }
        #endregion 运行

        public bool AddCaltbImage(HObject image)
        {
            try
            {
                if (image == null || !image.IsInitialized())
                    return false;
                // CopyObj(1, -1) copies all objects, so the caller can dispose its own image
                // afterwards.
                HCaltabMap.AddCaltbImage(image.CopyObj(1, -1));
                return true;
            }
            catch
            {
                return false;
            }
        }
        public bool LoadCaltbImages()
        {
            try
            {
                // Existing images are cleared first, so a failed load leaves the map without
                // images.
                ClearCaltbImages();
                return HCaltabMap.LoadCaltbImages(FilePath);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Only makes sure FilePath exists as a directory. Creation errors are ignored and the
        /// result is true in every case.
        /// </summary>
        public bool SaveCaltbImages()
        {
            if (!Directory.Exists(FilePath))
            {
                try
                {
                    Directory.CreateDirectory(FilePath);
                }
                catch
                { }
            }
            return true;
        }

        public void ClearCaltbImages()
        {
            HCaltabMap.ClearCaltbImages();
        }

        /// <summary>
        /// A null list means the map's stored images are checked. If Width or Height is 0, both
        /// come from HCaltabParam. An empty list returns true. A null or uninitialised image
        /// returns false without setting Msg.
        /// </summary>
        public bool CheckCaltbImage(List<HObject> lst_Images = null, int Width = 0, int Height = 0)
        {
            if (lst_Images == null)
                lst_Images = HCaltabMap.GetCaltbImages();
            if (Width == 0 || Height == 0)
            {
                Width = HCaltabParam.Width;
                Height = HCaltabParam.Height;
            }

            foreach (var image in lst_Images)
            {
                if (image == null || !image.IsInitialized())
                    return false;
                HalconDotNet.HOperatorSet.GetImageSize(image, out HTuple imageWidth, out HTuple imageHeight);
                if (imageWidth.Length == 0 || imageHeight.Length == 0)
                {
                    Msg = "标定图片长度为空";
                    return false;
                }
                // For example, a 2736*1824 image checked against 5472*3648 fails with a message
                // naming both sizes.
                if (imageWidth.I != Width || imageHeight.I != Height)
                {
                    Msg = $"标定图片长度{imageWidth.I}*{imageHeight.I}与相机参数{Width}*{Height}不符";
                    return false;
                }
            }

            return true;
        }

        public bool CreateCaltbFile(int XNum, int YNum, double MarkDist, double DiameterRatio, out string FilePath)
        {
            // The out parameter hides the property, so the property is read explicitly through
            // this and handed back to the caller.
            FilePath = this.FilePath;
            try
            {
                BaseCalib.CreateCaltab(out string _, FilePath, XNum, YNum, MarkDist, DiameterRatio);
                return true;
            }
            catch
            {
                // Any exception from the board generation is reported to the user as an invalid
                // file name.
                MessageBox.Show("文件名称含非法字符，创建标定文件失败");
                return false;
            }
        }

        /// <summary>
        /// Calibrates with copies of the stored images that are valid, and skips null or
        /// uninitialised ones. The int Focus and Kappa are widened to double for the main overload.
        /// </summary>
        public bool Caltb(int XNum, int YNum, double MarkDist, double DiameterRatio, int Focus, int Kappa, double Sx, double Sy, int Width, int Height)
        {
            try
            {
                List<HObject> lst_CaltbImages = new();
                foreach (var image in HCaltabMap.GetCaltbImages())
                {
                    if (image != null && image.IsInitialized())
                        lst_CaltbImages.Add(image.CopyObj(1, -1));
                }
                return Caltb(lst_CaltbImages, XNum, YNum, MarkDist, DiameterRatio, Focus, Kappa, Sx, Sy, Width, Height);
            }
            catch
            {
                return false;
            }
        }

        public bool Caltb(List<HObject> lst_Images)
        {
            try
            {
                // Uses the stored HCaltabParam, so it reflects the last Load or successful
                // calibration.
                return Caltb(lst_Images, HCaltabParam.XNum, HCaltabParam.YNum, HCaltabParam.MarkDist, HCaltabParam.DiameterRatio,
                    HCaltabParam.Focus, HCaltabParam.Kappa, HCaltabParam.Sx, HCaltabParam.Sy, HCaltabParam.Width, HCaltabParam.Height
                    );
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Runs the calibration steps in order: check the image sizes, create the board file in
        /// FilePath, build start parameters, calibrate, then swap the map and save. A failure at
        /// any step returns false, and the map is replaced only once every result is present.
        /// </summary>
        public bool Caltb(List<HObject> lst_Images, int XNum, int YNum, double MarkDist, double DiameterRatio, double Focus, double Kappa, double Sx, double Sy, int Width, int Height)
        {
            try
            {
                if (!CheckCaltbImage(lst_Images, Width, Height))
                    return false;

                BaseCalib.CreateCaltab(out string CaltabFile, FilePath, XNum, YNum, MarkDist, DiameterRatio);

                // The principal point is put at the image centre. For 5472*3648 the centre is
                // 2736, 1824.
                BaseCalib.gen_cam_par_area_scan_division(Focus / 1000.0, Kappa, Sx / 1000000.0, Sy / 1000000.0, Width / 2.0, Height / 2.0, Width, Height, out HTuple StartCamPar);

                BaseCalib.CaltabCalib(
                    StartCamPar, lst_Images,
                    out HTuple CamParam, out HTuple Pose, out HTuple Errors,
                    out HObject SelectedImages, out HObject Board,
                    out Msg, CaltabFile
                    );

                // The previous record is disposed before the results are checked, so a failed
                // calibration also leaves it disposed.
                Record.Dispose();

                if (CamParam == null || Pose == null || Errors == null
                    || SelectedImages == null || !SelectedImages.IsInitialized())
                    return false;

                Record = new ObjectRecord();
                Record.AddXld(Board);

                // The old map is disposed before it is replaced. Holders of the old instance that
                // are not updated through the shared dictionary keep a disposed object.
                HCaltabMap.Dispose();
                HCaltabMap = new HCaltabMap(CamParam, Errors, Pose);
                // Steps that take the map by this step's name from the shared dictionary get the new one.
                if (IProcess.dicHCaltabMaps.ContainsKey(strProcessName))
                    IProcess.dicHCaltabMaps[strProcessName] = HCaltabMap;

                // The list itself is handed to the map. The parameterised overload passes copies,
                // but callers of this overload pass their own images.
                HCaltabMap.AddCaltbImages(lst_Images);

                // Set only after a successful calibration, so the defaults used by Caltb(List)
                // follow the last one that worked.
                HCaltabParam = new HCaltabParam(FilePath, XNum, YNum, MarkDist, DiameterRatio,
                    Focus, Kappa, Sx, Sy, Width, Height);

                // The call's result depends on the map being written to FilePath.
                return HCaltabMap.Save(FilePath);
            }
            catch
            {
                return false;
            }
        }

        #region 保存&读取
        /// <summary>
        /// fullPath's file name gives the step name and the data folder. For example,
        /// D:\Proj\Cal1.x gives the folder D:\Proj\Cal1 and reads D:\Proj\Cal1\Cal1.json.
        /// </summary>
        public override bool Load(string fullPath)
        {
            try
            {
                string directoryPath = Path.GetDirectoryName(fullPath);
                strProcessName = Path.GetFileNameWithoutExtension(fullPath);
                FilePath = Path.Combine(directoryPath, strProcessName);
                fullPath = Path.Combine(FilePath, strProcessName + ".json");
                if (!File.Exists(fullPath))
                {
                    Debug.WriteLine("文件不存在创建空文件");
                    // Save adds the step name to directoryPath again, so the default parameters
                    // land in the same folder that was just checked. The result of Save is ignored
                    // and true is returned.
                    Save(directoryPath);
                    return true;
                }
                string jsonString = string.Empty;
                using (StreamReader sr = new StreamReader(fullPath, Encoding.UTF8))
                {
                    jsonString = sr.ReadToEnd();
                    sr.Close();
                }
                Params = JsonConvert.DeserializeObject<ProcessParams>(jsonString);
                if (Params == null)
                    return false;
                Params.FixDeserializedData();

                // A missing key throws, and the catch turns that into false.
                int XNum = ProcessParams.ConvertToInt32(Params.Inputs["XNum"]);
                int YNum = ProcessParams.ConvertToInt32(Params.Inputs["YNum"]);
                double MarkDist = ProcessParams.ConvertToDouble(Params.Inputs["MarkDist"]);
                double DiameterRatio = ProcessParams.ConvertToDouble(Params.Inputs["DiameterRatio"]);
                double Focus = ProcessParams.ConvertToDouble(Params.Inputs["Focus"]);
                double Kappa = ProcessParams.ConvertToDouble(Params.Inputs["Kappa"]);
                double Sx = ProcessParams.ConvertToDouble(Params.Inputs["Sx"]);
                double Sy = ProcessParams.ConvertToDouble(Params.Inputs["Sy"]);
                int Width = ProcessParams.ConvertToInt32(Params.Inputs["Width"]);
                int Height = ProcessParams.ConvertToInt32(Params.Inputs["Height"]);
                HCaltabParam = new HCaltabParam(FilePath, XNum, YNum, MarkDist, DiameterRatio,
                    Focus, Kappa, Sx, Sy, Width, Height);

                // The map is read from the step folder that the FilePath setter stored above.
                bool loaded = HCaltabMap.Load(FilePath);
                if (loaded)
                {
                    // Other steps get the map by step name from this shared dictionary. The entry
                    // is added or replaced when the map loads or saves successfully, and replaced
                    // when the step is calibrated again.
                    if (!IProcess.dicHCaltabMaps.ContainsKey(strProcessName))
                        IProcess.dicHCaltabMaps.TryAdd(strProcessName, HCaltabMap);
                    else if (IProcess.dicHCaltabMaps.ContainsKey(strProcessName))
                        IProcess.dicHCaltabMaps[strProcessName] = HCaltabMap;
                }
                return loaded;
            }
            catch
            {
                return false;
            }

        }

        /// <summary>
        /// filePath is the parent directory. Parameters go to filePath\name\name.json, and the map
        /// is saved in that same folder.
        /// </summary>
        public override bool Save(string filePath)
        {
            try
            {
                // Rejects null, empty and whitespace-only paths.
                if (string.IsNullOrEmpty(filePath) || filePath.Trim() == "")
                {
                    Debug.WriteLine("文件路径不完整");
                    return false;
                }
                filePath = Path.Combine(filePath, strProcessName);
                string jsonString = string.Empty;
                // Params is written indented, with camelCase property names.
                var settings = new JsonSerializerSettings
                {
                    Formatting = Formatting.Indented,
                    ContractResolver = new DefaultContractResolver
                    {
                        NamingStrategy = new CamelCaseNamingStrategy()
                    }
                };
                jsonString = JsonConvert.SerializeObject(Params, settings);
                // 检查指定的目录是否存在
                if (!Directory.Exists(filePath))
                {
                    try
                    {
                        // A failure here is ignored, but WriteAllText then throws and Save returns
                        // false.
                        Directory.CreateDirectory(filePath);
                    }
                    catch (Exception)
                    {
                    }
                }
                File.WriteAllText(Path.Combine(filePath, strProcessName + ".json"), jsonString, Encoding.UTF8);

                // Points FilePath and HCaltabParam.FilePath at the step folder, so later
                // calibrations and loads use it.
                FilePath = filePath;
                bool saved = HCaltabMap.Save(FilePath);
                if (saved)
                {
                    if (!IProcess.dicHCaltabMaps.ContainsKey(strProcessName))
                        IProcess.dicHCaltabMaps.TryAdd(strProcessName, HCaltabMap);
                    else if (IProcess.dicHCaltabMaps.ContainsKey(strProcessName))
                        IProcess.dicHCaltabMaps[strProcessName] = HCaltabMap;
                }
                return saved;
            }
            catch
            {
                return false;
            }
        }
        #endregion
    }
}
