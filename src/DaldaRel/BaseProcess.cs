using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace DaldaRel
{
    /// <summary>
    /// A step that keeps its settings as JSON of its Params: Save(folder) writes
    /// folder\&lt;strProcessName&gt;.json, Load(file) reads that file back. TAlgorithm, the tools'
    /// base, is one.
    /// </summary>
    public abstract class BaseProcess : IProcess
    {
        public override void InitRunParams()
        {
            Result = true;
            Msg = "运行成功";
            RunTime = 0;
            bCompleted = false;
            // A step follows the fixture it names as its fixture step last made it.
            if (!string.IsNullOrEmpty(Params.Fixture?.strName) && dicFixtures.TryGetValue(Params.Fixture.strName, out Fixture fixture)) Params.Fixture = fixture;
        }

        public override void Dispose()
        {
            Record?.Dispose();
        }

        /// <summary>Reads fullPath (a leading .\ means the program's folder) into the step's Params.</summary>
        public override bool Load(string fullPath)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(fullPath)) return false;
                if (fullPath.StartsWith(@".\") || fullPath.StartsWith("./"))
                    fullPath = Path.Combine(Application.StartupPath, fullPath.Substring(2));
                ProcessParams loaded = JsonConvert.DeserializeObject<ProcessParams>(File.ReadAllText(fullPath, Encoding.UTF8));
                if (loaded == null) return false;
                loaded.FixDeserializedData();
                // An input written as a JSON object (a segment, a dictionary) takes back the type of the step's default.
                foreach (var item in loaded.Inputs)
                    if (item.Value is JObject o && Params.Inputs.Get(item.Name)?.Value is object d) item.Value = o.ToObject(d.GetType());
                Params = loaded;
                strProcessName = Path.GetFileNameWithoutExtension(fullPath);
                return true;
            }
            catch (Exception ex)
            {
                LB_SmartVisionCommon.AsyncLogHelper.Error($"读取{fullPath}失败:{ex.Message}");
                return false;
            }
        }

        /// <summary>Writes the step's Params to filePath\&lt;strProcessName&gt;.json (indented, camelCase, UTF-8).</summary>
        public override bool Save(string filePath)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(filePath)) return false;
                var settings = new JsonSerializerSettings
                {
                    Formatting = Formatting.Indented,
                    ContractResolver = new DefaultContractResolver { NamingStrategy = new CamelCaseNamingStrategy() },
                    ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
                    // Images and other runtime objects among the outputs are not settings: skip what cannot be written.
                    Error = (sender, e) => e.ErrorContext.Handled = true
                };
                Directory.CreateDirectory(filePath);
                File.WriteAllText(Path.Combine(filePath, strProcessName + ".json"), JsonConvert.SerializeObject(Params, settings), Encoding.UTF8);
                return true;
            }
            catch (Exception ex)
            {
                LB_SmartVisionCommon.AsyncLogHelper.Error($"保存{filePath}失败:{ex.Message}");
                return false;
            }
        }
    }
}
