namespace MVSDK
{
    /**
      *  相机光源工作的频率类型（有的相机不支持）
      *  ch: 相机光源工作的频率类型（有的相机不支持）
      */
    public enum emSdkLightFrequency
    {
        /// <summary>
        /// Value 0 is 50 Hz and 1 is 60 Hz. Only relevant on cameras that support it.
        /// </summary>
        LIGHT_FREQUENCY_50HZ,   // 50Hz 交流光源
        LIGHT_FREQUENCY_60HZ,   // 60Hz 交流光源
    }
}
