/*
 * Header carried with each image frame: pixel format, byte count, size, trigger flag, capture
 * time, and the exposure, gain and processing settings used for that frame.
 */
namespace MVSDK
{
    /**
      *  图像帧头信息
      *  ch: 图像帧头信息
      */
    public struct tSdkFrameHead
    {
        public uint uiMediaType;    // 图像格式
        public uint uBytes;         // 图像数据字节数
        public int iWidth;          // 宽度
        public int iHeight;         // 高度
        public int iWidthZoomSw;    // 软件缩放的宽度,不需要进行软件裁剪的图像，此变量设置为0
        public int iHeightZoomSw;   // 软件缩放的高度,不需要进行软件裁剪的图像，此变量设置为0
        public int bIsTrigger;      // 指示是否为触发帧
        /// <summary>
        /// At 0.1 ms per tick, 10000 ticks is one second. As a 32-bit uint the value wraps after
        /// 2^32 ticks, about 119 hours.
        /// </summary>
        public uint uiTimeStamp;    // 该帧的采集时间，单位0.1毫秒
        public uint uiExpTime;      // 当前图像的曝光值，单位为微秒us
        public float fAnalogGain;   // 当前图像的模拟增益倍数
        public int iGamma;          // 该帧图像的伽马设定值，仅当LUT模式为动态参数生成时有效，其余模式下为-1
        public int iContrast;       // 该帧图像的对比度设定值，仅当LUT模式为动态参数生成时有效，其余模式下为-1
        public int iSaturation;     // 该帧图像的饱和度设定值，对于黑白相机无意义，为0
        public float fRgain;        // 该帧图像处理的红色数字增益倍数，对于黑白相机无意义，为1
        public float fGgain;        // 该帧图像处理的绿色数字增益倍数，对于黑白相机无意义，为1
        public float fBgain;        // 该帧图像处理的蓝色数字增益倍数，对于黑白相机无意义，为1
    }
}
