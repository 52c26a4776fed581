namespace MVSDK
{
    /**
      *  定义了相机的 3 种工作模式
      *  ch: 定义了相机的 3 种工作模式
      */
    public enum emSdkSnapMode
    {
        /// <summary>
        /// Continuous 0, soft trigger 1, external trigger 2.
        /// </summary>
        CONTINUATION,
        SOFT_TRIGGER,
        EXTERNAL_TRIGGER,      
    }
}
