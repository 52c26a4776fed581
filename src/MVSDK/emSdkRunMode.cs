namespace MVSDK
{
    /**
      *  图像显示过程中的运行状态
      *  ch: 图像显示过程中的运行状态
      */
    public enum emSdkRunMode
    {
        /// <summary>
        /// Play is 0, so default(emSdkRunMode) means running.
        /// </summary>
        RUNMODE_PLAY,   // 继续
        RUNMODE_PAUSE,  // 暂停
        RUNMODE_STOP,   // 停止
    }
}
