using System.Collections.Generic;
using System.IO;

namespace LB_SmartVisionCommon;

/// <summary>
/// Filters of the image enhancement step, in the order they run.
/// </summary>
public enum ImageEnhancementDataType
{
    EdgeEnhancement,
    AutoContrast,
    ScaleImageMax
}

/// <summary>
/// One saved filter: the mask size and factor are used by EdgeEnhancement.
/// </summary>
public class RecordImageEnhancementData
{
    public ImageEnhancementDataType FilterName { get; set; }
    public int MaskWidth { get; set; } = 1;
    public int MaskHight { get; set; } = 1;
    public double Factor { get; set; } = 1.0;
}

/// <summary>
/// The program's saved enhancement filters, kept in &lt;program folder&gt;\Config\ImageEnhancement.json
/// (a JSON list of RecordImageEnhancementData).
/// </summary>
public class ImageEnhancementManager
{
    public static ImageEnhancementManager Instance { get; } = new ImageEnhancementManager();

    private readonly string filePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config", "ImageEnhancement.json");

    private ImageEnhancementManager() { }

    /// <summary>
    /// Reads the file on every call, so edits to it apply to the next run. No file, or a file that
    /// cannot be read, gives an empty list.
    /// </summary>
    public List<RecordImageEnhancementData> GetAllUsers()
    {
        try
        {
            if (File.Exists(filePath))
                return ConfigManager<List<RecordImageEnhancementData>>.LoadConfig<List<RecordImageEnhancementData>>(filePath) ?? new List<RecordImageEnhancementData>();
        }
        catch (Exception ex)
        {
            AsyncLogHelper.Error($"读取图像增强配置失败: {filePath} {ex.Message}");
        }
        return new List<RecordImageEnhancementData>();
    }
}
