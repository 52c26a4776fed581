/*
 * Counts tyres on a production line from a stream of per-image pass/fail results, treating each
 * image result as one step of the current tyre. Settings such as images per tyre and the judge
 * rule, and all outputs, live in the Params input and output collections. Typed properties read
 * and write them, falling back to the same defaults InitParams seeds. Each Run reads the bool
 * result from InputImage, copies the current settings into a TyreStatistics object and adds the
 * image result to it. It then copies the returned per-tyre result and the running totals back into
 * the outputs. Reset, Load, Clone and Dispose each replace, reset or clear that statistics object.
 */
using System;
using LB_SmartVisionCommon;

namespace DaldaRel.Processes
{
    /// <summary>
    /// 轮胎计数流程
    /// 用于统计产线上轮胎的检测结果，每8张图片为一个轮胎
    /// </summary>
    public class TyreCounterProcess : BaseProcess
    {
        #region 私有变量

        /// <summary>
        /// 轮胎统计器实例
        /// </summary>
        private TyreStatistics _tyreStatistics;

        #endregion

        #region 流程参数

        /// <summary>
        /// 每个轮胎的图片数量（默认8张）
        /// </summary>
        public int ImagesPerTyre
        {
            get
            {
                // The value is stored untyped, so it is converted on every read. A missing key
                // gives 8, the same default InitParams adds, and a value Convert cannot turn into
                // an int throws here.
                if (Params.Inputs.ContainsKey("ImagesPerTyre"))
                    return Convert.ToInt32(Params.Inputs["ImagesPerTyre"]);
                return 8;
            }
            // Writing the setting does not reach the statistics object at once. Run copies it over
            // on its next call, and Load and Clone pass it to a new object.
            set { Params.Inputs["ImagesPerTyre"] = value; }
        }

        /// <summary>
        /// 轮胎判定规则
        /// </summary>
        public TyreJudgeRule JudgeRule
        {
            get
            {
                // The rule is kept as its enum name, for example "AnyNG", and parsed back on each
                // read. A name that is not a TyreJudgeRule member makes Enum.Parse throw, which
                // inside Run ends as a failed run.
                if (Params.Inputs.ContainsKey("JudgeRule"))
                    return (TyreJudgeRule)Enum.Parse(typeof(TyreJudgeRule), Params.Inputs["JudgeRule"].ToString());
                return TyreJudgeRule.AnyNG;
            }
            // Stored with ToString so the getter's Enum.Parse can read it back.
            set { Params.Inputs["JudgeRule"] = value.ToString(); }
        }

        /// <summary>
        /// 自动重置（达到一个轮胎后自动重置）
        /// </summary>
        public bool AutoReset
        {
            get
            {
                if (Params.Inputs.ContainsKey("AutoReset"))
                    return Convert.ToBoolean(Params.Inputs["AutoReset"]);
                return true;
            }
            set { Params.Inputs["AutoReset"] = value; }
        }

        #endregion

        #region 输出参数

        /// <summary>
        /// 当前轮胎编号（输出）
        /// </summary>
        public int CurrentTyreID
        {
            get
            {
                // Output getters follow the same pattern as the inputs: they convert the stored
                // value or return the default InitParams seeds, here tyre 1.
                if (Params.Outputs.ContainsKey("CurrentTyreID"))
                    return Convert.ToInt32(Params.Outputs["CurrentTyreID"]);
                return 1;
            }
            // Only UpdateOutputs writes the outputs, through these private setters.
            private set { Params.Outputs["CurrentTyreID"] = value; }
        }

        /// <summary>
        /// 当前轮胎的图片序号（输出）
        /// </summary>
        public int CurrentImageIndex
        {
            get
            {
                if (Params.Outputs.ContainsKey("CurrentImageIndex"))
                    return Convert.ToInt32(Params.Outputs["CurrentImageIndex"]);
                return 0;
            }
            private set { Params.Outputs["CurrentImageIndex"] = value; }
        }

        /// <summary>
        /// 判定是否完成一个轮胎（输出）
        /// </summary>
        public bool IsTyreComplete
        {
            get
            {
                if (Params.Outputs.ContainsKey("IsTyreComplete"))
                    return Convert.ToBoolean(Params.Outputs["IsTyreComplete"]);
                return false;
            }
            private set { Params.Outputs["IsTyreComplete"] = value; }
        }

        /// <summary>
        /// 完成的轮胎判定结果（输出）
        /// True = OK, False = NG
        /// </summary>
        public bool TyreResult
        {
            get
            {
                if (Params.Outputs.ContainsKey("TyreResult"))
                    return Convert.ToBoolean(Params.Outputs["TyreResult"]);
                return false;
            }
            private set { Params.Outputs["TyreResult"] = value; }
        }

        /// <summary>
        /// 累计轮胎总数（输出）
        /// </summary>
        public int TyreTotal
        {
            get
            {
                if (Params.Outputs.ContainsKey("TyreTotal"))
                    return Convert.ToInt32(Params.Outputs["TyreTotal"]);
                return 0;
            }
            private set { Params.Outputs["TyreTotal"] = value; }
        }

        /// <summary>
        /// 累计OK轮胎数（输出）
        /// </summary>
        public int TyreOK
        {
            get
            {
                if (Params.Outputs.ContainsKey("TyreOK"))
                    return Convert.ToInt32(Params.Outputs["TyreOK"]);
                return 0;
            }
            private set { Params.Outputs["TyreOK"] = value; }
        }

        /// <summary>
        /// 累计NG轮胎数（输出）
        /// </summary>
        public int TyreNG
        {
            get
            {
                if (Params.Outputs.ContainsKey("TyreNG"))
                    return Convert.ToInt32(Params.Outputs["TyreNG"]);
                return 0;
            }
            private set { Params.Outputs["TyreNG"] = value; }
        }

        /// <summary>
        /// OK轮胎率（输出）
        /// </summary>
        public double TyreRateOK
        {
            get
            {
                // Holds whatever the statistics object reports, because the rate is not computed
                // in this class.
                if (Params.Outputs.ContainsKey("TyreRateOK"))
                    return Convert.ToDouble(Params.Outputs["TyreRateOK"]);
                return 0;
            }
            private set { Params.Outputs["TyreRateOK"] = value; }
        }

        #endregion

        #region 输入缓存

        /// <summary>
        /// 当前图片的检测结果（由上一个流程传入）
        /// </summary>
        private bool _inputImageResult = true;

        #endregion

        #region 构造函数

        public TyreCounterProcess()
        {
            strProcessClass = "DaldaRel.Processes.TyreCounterProcess";
            strProcessName = "轮胎计数";
            // The statistics object starts from its parameterless constructor here. Load and Clone
            // later rebuild it from the stored settings.
            _tyreStatistics = new TyreStatistics();
            InitParams();
        }

        private void InitParams()
        {
            // Each key is added only when absent, so values already in Params are kept and only
            // gaps get the defaults.
            if (!Params.Inputs.ContainsKey("ImagesPerTyre"))
                Params.Inputs.Add("ImagesPerTyre", 8);

            if (!Params.Inputs.ContainsKey("JudgeRule"))
                Params.Inputs.Add("JudgeRule", TyreJudgeRule.AnyNG.ToString());

            if (!Params.Inputs.ContainsKey("AutoReset"))
                Params.Inputs.Add("AutoReset", true);

            if (!Params.Outputs.ContainsKey("CurrentTyreID"))
                Params.Outputs.Add("CurrentTyreID", 1);

            if (!Params.Outputs.ContainsKey("CurrentImageIndex"))
                Params.Outputs.Add("CurrentImageIndex", 0);

            if (!Params.Outputs.ContainsKey("IsTyreComplete"))
                Params.Outputs.Add("IsTyreComplete", false);

            if (!Params.Outputs.ContainsKey("TyreResult"))
                Params.Outputs.Add("TyreResult", false);

            if (!Params.Outputs.ContainsKey("TyreTotal"))
                Params.Outputs.Add("TyreTotal", 0);

            if (!Params.Outputs.ContainsKey("TyreOK"))
                Params.Outputs.Add("TyreOK", 0);

            if (!Params.Outputs.ContainsKey("TyreNG"))
                Params.Outputs.Add("TyreNG", 0);

            if (!Params.Outputs.ContainsKey("TyreRateOK"))
                Params.Outputs.Add("TyreRateOK", 0.0);
        }

        #endregion

        #region 运行方法

        /// <summary>
        /// 运行轮胎计数流程
        /// 输入：检测结果（bool类型）
        /// 输出：轮胎统计结果
        /// </summary>
        public override bool Run()
        {
            // The start time is taken before the try so that RunTime is recorded on both the
            // success and the failure path.
            DateTime startTime = DateTime.Now;

            try
            {
                // 获取输入的检测结果
                GetInputResult();

                // 更新统计器配置
                _tyreStatistics.ImagesPerTyre = ImagesPerTyre;
                // Settings are copied into the statistics object on every run, so a changed
                // ImagesPerTyre or JudgeRule applies from the next image without building a new
                // object.
                _tyreStatistics.JudgeRule = JudgeRule;

                // 添加当前图片结果并判定
                TyreCountResult result = _tyreStatistics.AddImageResult(_inputImageResult, null);

                // 更新输出参数
                UpdateOutputs(result);

                // Result and Msg describe the run itself, while the tyre verdict goes to the
                // TyreResult output. An NG tyre therefore still gives a successful run carrying
                // the statistics object's message.
                Result = true;
                Msg = result.Message;
                RunTime = (DateTime.Now - startTime).TotalMilliseconds;
                return true;
            }
            catch (Exception ex)
            {
                // Any exception, such as a bad stored setting, becomes a failed run with the error
                // text in Msg instead of being thrown to the caller.
                Result = false;
                Msg = $"轮胎计数运行失败: {ex.Message}";
                RunTime = (DateTime.Now - startTime).TotalMilliseconds;
                return false;
            }
        }

        /// <summary>
        /// 获取输入的检测结果
        /// 支持从上一个流程的结果中获取
        /// </summary>
        private void GetInputResult()
        {
            // Only a boxed bool is used as the image result. A null InputImage or a value of any
            // other type is recorded as OK.
            if (this.InputImage is bool result)
            {
                // 直接作为bool结果使用
                _inputImageResult = result;
            }
            else
            {
                // 默认为OK
                _inputImageResult = true;
            }
        }

        /// <summary>
        /// 更新输出参数
        /// </summary>
        private void UpdateOutputs(TyreCountResult result)
        {
            // A TyreID of zero or less means the result carries no tyre number. In that case the
            // ID comes from the statistics object, and a default result after a reset still shows
            // the current tyre. After Dispose a fresh statistics object gives the default values.
            var statistics = _tyreStatistics ?? new TyreStatistics();
            CurrentTyreID = result.TyreID > 0 ? result.TyreID : statistics.CurrentTyreID;
            // The image index, completion flag and verdict come straight from the result, so for
            // an empty TyreCountResult they take its default values.
            CurrentImageIndex = result.CurrentImageIndex;
            IsTyreComplete = result.IsTyreComplete;
            TyreResult = result.TyreResult;
            // Totals come from the statistics object rather than from the result, so they reflect
            // its current state even when ResetTyreCount passes an empty result.
            TyreTotal = statistics.TyreTotal;
            TyreOK = statistics.TyreOK;
            TyreNG = statistics.TyreNG;
            TyreRateOK = statistics.TyreRateOK;
        }

        /// <summary>
        /// 初始化运行参数
        /// </summary>
        public override void InitRunParams()
        {
            // Clears the cached input back to OK before a new run. The statistics object and its
            // counts are left as they are.
            base.InitRunParams();
            _inputImageResult = true;
        }

        /// <summary>
        /// 重置轮胎计数
        /// </summary>
        public void ResetTyreCount()
        {
            // With no statistics object, as after Dispose, the reset is skipped and UpdateOutputs
            // falls back to a fresh object for the outputs.
            _tyreStatistics?.Reset();
            // An empty TyreCountResult is passed so the per-image outputs take its defaults, while
            // the tyre ID and totals come from the statistics object.
            UpdateOutputs(new TyreCountResult());
        }

        /// <summary>
        /// 获取统计信息
        /// </summary>
        public string GetStatisticsInfo()
        {
            // Returns a fixed message when the statistics object is null, which is the case after
            // Dispose.
            return _tyreStatistics?.GetStatisticsInfo() ?? "统计器未初始化";
        }

        /// <summary>
        /// 获取当前进度信息
        /// </summary>
        public string GetProgressInfo()
        {
            return _tyreStatistics?.GetProgressInfo() ?? "统计器未初始化";
        }

        #endregion

        #region 序列化方法

        public override bool Load(string fullPath = null)
        {
            // The statistics object is replaced only when base.Load reports success. The new
            // object is built from the ImagesPerTyre and JudgeRule values then in Params, and the
            // previous object's counts are dropped with it. On failure the old object and its
            // counts stay.
            bool result = base.Load(fullPath);

            // 重新初始化统计器
            if (result)
            {
                _tyreStatistics = new TyreStatistics(ImagesPerTyre, JudgeRule);
            }

            return result;
        }

        public override bool Save(string filePath = null)
        {
            return base.Save(filePath);
        }

        public override object Clone()
        {
            // The clone gets its own Params with copies of the inputs and outputs, so the two run
            // apart, and its own statistics object, so its counts start at zero.
            TyreCounterProcess clone = (TyreCounterProcess)this.MemberwiseClone();
            // ROI and Fixture are assigned as they are, so if they are reference objects the clone
            // shares them with the original. MemberwiseClone has already copied the other fields,
            // including the cached input result.
            clone.Params = new ProcessParams { ROI = Params.ROI, Fixture = Params.Fixture };
            foreach (var item in Params.Inputs) clone.Params.Inputs.Add(item.Name, item.Value);
            foreach (var item in Params.Outputs) clone.Params.Outputs.Add(item.Name, item.Value);
            // Built from this instance's settings, which match the inputs just copied into the
            // clone.
            clone._tyreStatistics = new TyreStatistics(ImagesPerTyre, JudgeRule);
            return clone;
        }

        public override void Dispose()
        {
            // ResetTyreCount, GetStatisticsInfo and GetProgressInfo check for null, so they keep
            // working after this.
            _tyreStatistics = null;
            base.Dispose();
        }

        #endregion
    }
}
