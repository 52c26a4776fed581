/*
 * Enumerations for camera setup: brand, IO line, line direction and level, trigger on or off,
 * trigger edge or level, and trigger source. Each member takes an implicit value counting from
 * zero in declaration order.
 */
using System.Diagnostics.CodeAnalysis;

namespace DaldaRel.Cameras
{
    // 相机品牌.
    public enum CameraBrand
    {
        HRCamera, // 华睿相机.
        LBCamera, // 相机.
        HikCamera, // 海康相机.
        HikCodeReader, // 海康码枪.
        MindCamera, // MindVisionCameraDevice.
        MicroCamera, // 小动相机.
        LocalCamera, // 本机相机.
        UNSUPPORTED, // 暂不支持该品牌相机.
    }


    // 用于IO设置
    public enum IOLines
    {
        Line0,
        Line1,
        Line2,
        Line3,
        Line4,
        Line5
    }

    public enum LineMode
    {
        Input,
        Output
    }

    public enum LineStatus
    {
        Hight,
        Low
    }

    public enum TriggerMode
    {
        Off, On
    }

    public enum TriggerPolarity
    {
        RisingEdge,
        FallingEdge,
        HighLevel,
        LowLevel
    }

    public enum TriggerSource
    {
        /// <summary>
        /// Software takes 0, so TriggerSource.Line0 is 1 while IOLines.Line0 is 0, and an integer
        /// cast between the two shifts the line number by one.
        /// </summary>
        Software,
        Line0,
        Line1,
        Line2,
        Line3,
        Line4,
        Line5,
        None,
    }
}
