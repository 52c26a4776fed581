namespace MVSDK
{
    /// <summary>
    /// 外部硬件触发方式。
    /// </summary>
    public enum emExtTrigSignal
    {
        /// <summary>
        /// Same order as TriggerPolarity, so the two convert by value.
        /// </summary>
        EXT_TRIG_LEADING_EDGE,      // 上升沿触发
        EXT_TRIG_TRAILING_EDGE,     // 下降沿触发
        EXT_TRIG_HIGH_LEVEL,        // 高电平触发
        EXT_TRIG_LOW_LEVEL,         // 低电平触发
    }
}
