namespace MVSDK
{
    /*
      *  自动曝光的参考窗口类型
      *  ch: 自动曝光的参考窗口类型
      */
    public enum emSdkRefWintype
    {
        /// <summary>
        /// Auto-exposure window 0, white-balance window 1.
        /// </summary>
        REF_WIN_AUTO_EXPOSURE, // 自动曝光窗口
        REF_WIN_WHITE_BALANCE  // 自动白平衡窗口
    }
}
