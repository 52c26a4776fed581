/*
 * Loads and saves a PlcConfig through ConfigManager. Loading never throws: it returns a fresh
 * default PlcConfig when the file is missing or reading fails. Saving creates the target directory
 * first.
 */
using System.IO;
using LB_SmartVisionCommon;

namespace DaldaRel.Communicators.SiemensS7;

public static class S7ConfigService
{
    public static PlcConfig LoadConfig(string ConfigFilePath)
    {
        try
        {
            if (!File.Exists(ConfigFilePath))
            {
                return new PlcConfig();
            }
            return ConfigManager<PlcConfig>.LoadConfig<PlcConfig>(ConfigFilePath);
        }
        catch
        {
            return new PlcConfig();
        }
    }

    public static void SaveConfig(PlcConfig config, string ConfigFilePath)
    {
        string dir = Path.GetDirectoryName(ConfigFilePath);
        // GetDirectoryName gives an empty string for a bare file name, which means the current
        // directory, so nothing needs creating.
        if (dir != "" && !Directory.Exists(dir))
        {
            Directory.CreateDirectory(dir);
        }
        ConfigManager<PlcConfig>.SaveConfig(config, ConfigFilePath);
    }
}
