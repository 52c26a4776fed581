namespace MVSDK
{
    /**
      *  帧事件
      *  ch: 帧事件
      */
    public struct tSdkFrameEvent
    {
        public uint uType;          // 事件类型(1:帧开始 2:帧结束)
        public uint uStatus;        // 状态(0:成功 非0:错误)
        public uint uFrameID;       // 帧ID
        public uint uWidth;         // 宽度
        public uint uHeight;        // 高度
        public uint uPixelFormat;   // 图像格式
        public uint TimeStampL;     // 时间戳低32位
        public uint TimeStampH;     // 时间戳高32位
    }
}
