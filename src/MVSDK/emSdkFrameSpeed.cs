namespace MVSDK
{
   /// <summary>
   /// 高速模式下一帧图像传输过程中，图像传输层共有几个buffer（软件出队到入队直接经过的buffer数）
   /// </summary>
    public enum emSdkFrameSpeed
    {
        /// <summary>
        /// The enum value is not the buffer count: 0→1, 1→4, 2→8, 3→32.
        /// </summary>
        FRAME_SPEED_LOW,         // 1
        FRAME_SPEED_NORMAL,      // 4   兼容 FRAM_SPEED_MIDDLE
        FRAME_SPEED_HIGH,       //  8   兼容 FRAM_SPEED_FAST
        FRAME_SPEED_SUPER,      //  32  兼容 FRAM_SPEED_VERY_FAST
    }
}
