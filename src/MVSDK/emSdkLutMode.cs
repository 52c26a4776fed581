namespace MVSDK
{
    /*
     *  LUT调色板模式的定义
     *  ch: LUT调色板模式的定义
     */
    public enum emSdkLutMode  
    {
        /// <summary>
        /// Implicit values 0 to 2 select how the LUT is produced.
        /// </summary>
        LUTMODE_PARAM_GEN, // 参数生成模式
        LUTMODE_PRESET,    // 预设LUT, 此处默认为SDK内置伽马标准曲线
        LUTMODE_USER_DEF   // 用户自定义LUT表
    }
}
