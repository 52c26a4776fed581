/*
 * File type codes 1, 2, 4 and 8, each a distinct bit.
 */
namespace MVSDK
{
    /**
        *  文件类型定义
        *  ch: 文件类型定义
        */
    public enum emSdkFileType
    {
        FILE_JPG = 1,
        FILE_BMP = 2,
        FILE_RAW = 4,
        FILE_PNG = 8,
    }
}
