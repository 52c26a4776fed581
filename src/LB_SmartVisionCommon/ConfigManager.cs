using System.IO;
using System.Text;
using Newtonsoft.Json;

namespace LB_SmartVisionCommon;

/// <summary>
/// Reads and writes a settings object of type T as an indented UTF-8 JSON file.
/// </summary>
public static class ConfigManager<T>
{
    private static readonly JsonSerializerSettings settings = new JsonSerializerSettings
    {
        Formatting = Formatting.Indented,
        // Lists the class fills in its constructor are replaced by the file's, not appended to.
        ObjectCreationHandling = ObjectCreationHandling.Replace,
    };

    /// <summary>
    /// Throws when the file is missing or is not valid JSON.
    /// </summary>
    public static TConfig LoadConfig<TConfig>(string path)
    {
        return JsonConvert.DeserializeObject<TConfig>(File.ReadAllText(path, Encoding.UTF8), settings);
    }

    public static void SaveConfig(T config, string path)
    {
        File.WriteAllText(path, JsonConvert.SerializeObject(config, settings), Encoding.UTF8);
    }
}
