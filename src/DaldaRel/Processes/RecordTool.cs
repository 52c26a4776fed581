using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DaldaRel.Alogrithms;
using HalconDotNet;
using Newtonsoft.Json.Linq;

namespace DaldaRel.Processes
{
    /// <summary>
    /// One text to draw. Each field is a literal or the name of one of the step's inputs, whose
    /// value is used instead: Text (shown), Shape (an HObject input drawn with it), Result ("OK",
    /// "NG" or a true/false input), X and Y (image column and row).
    /// </summary>
    public class UserRecord
    {
        public string Text = string.Empty;
        public string Shape = string.Empty;
        public string Result = "OK";
        public string X = "0";
        public string Y = "0";
    }

    /// <summary>
    /// 创建绘制工具: turns its records into a MsgRecord (texts at points, OK or NG, with their
    /// shapes) for the editors and the host to draw. Inputs are named values the records refer to.
    /// </summary>
    public class RecordTool : BaseProcess
    {
        private List<UserRecord> records = new List<UserRecord>();

        public RecordTool()
        {
            strProcessName = "创建绘制工具";
            strProcessClass = "DaldaRel.Processes.RecordTool";
            Record = new MsgRecord();
        }

        public Dictionary<string, object> GetInputs() => Params.Inputs.GetAllByName();

        public void SetInputs(Dictionary<string, object> inputs)
        {
            Params.Inputs.Clear();
            foreach (var item in inputs)
                Params.Inputs.Add(item.Key, item.Value);
        }

        /// <summary>
        /// The records keyed by their row number, from 1.
        /// </summary>
        public Dictionary<int, UserRecord> GetRecords() => records.Select((r, i) => new { r, i }).ToDictionary(x => x.i + 1, x => x.r);

        public void AddRecord(UserRecord record) => records.Add(record);

        public void RemoveLastRecord()
        {
            if (records.Count > 0) records.RemoveAt(records.Count - 1);
        }

        public void ClearRecord() => records.Clear();

        private object Resolve(string text) => !string.IsNullOrEmpty(text) && Params.Inputs.ContainsKey(text) ? Params.Inputs[text] : text;

        public override bool Run()
        {
            DateTime startTime = DateTime.Now;
            InitRunParams();
            var msgRecord = new MsgRecord();
            try
            {
                foreach (UserRecord r in records)
                {
                    string result = ProcessParams.ConvertToString(Resolve(r.Result));
                    bool ok = result.Equals("OK", StringComparison.OrdinalIgnoreCase) || result.Equals("True", StringComparison.OrdinalIgnoreCase);
                    msgRecord.AddRecord(ProcessParams.ConvertToString(Resolve(r.Text)), ProcessParams.ConvertToDouble(Resolve(r.Y)), ProcessParams.ConvertToDouble(Resolve(r.X)), Resolve(r.Shape) as HObject, ok);
                }
            }
            catch (Exception ex)
            {
                Result = false;
                Msg = $"运行失败:{ex.Message}";
            }
            Record = msgRecord;
            OutputImage = InputImage;
            RunTime = (DateTime.Now - startTime).TotalMilliseconds;
            return Result;
        }

        /// <summary>
        /// The records go into the step's settings file as "records".
        /// </summary>
        public override bool Save(string filePath)
        {
            if (!base.Save(filePath)) return false;
            string file = Path.Combine(filePath, strProcessName + ".json");
            JObject json = JObject.Parse(File.ReadAllText(file));
            json["records"] = JToken.FromObject(records);
            File.WriteAllText(file, json.ToString());
            return true;
        }

        public override bool Load(string fullPath)
        {
            if (!base.Load(fullPath)) return false;
            JToken saved = JObject.Parse(File.ReadAllText(fullPath))["records"];
            records = saved?.ToObject<List<UserRecord>>() ?? new List<UserRecord>();
            return true;
        }

        public override object Clone()
        {
            var clone = (RecordTool)MemberwiseClone();
            clone.records = records.ToList();
            return clone;
        }
    }
}
