namespace MVSDK
{
    /// <summary>
    /// 硬件触发模式下的曝光方式
    /// </summary>
    public enum emExtTrigShutterMode
    {
        /// <summary>
        /// Standard exposure is 0 and global reset is 1.
        /// </summary>
        EXT_TRIG_EXP_STANDARD,  // 标准曝光:每个触发信号只能触发固定时默的曝光，曝光结束的时刻和下一个触发信号之间的间隔越大，则引入的延时越大
        EXT_TRIG_EXP_GRR        // 全局复位曝光模式（Global Reset）:又名无闪烁曝光模式，延时小, 实时性好, 适用于闪烁光源的计数/检测等应用
    }
}
