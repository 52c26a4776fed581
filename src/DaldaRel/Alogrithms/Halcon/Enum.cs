namespace DaldaRel.Alogrithms.Halcon
{
    /// <summary>
    /// 图像增强类型.
    /// </summary>
    public enum ImageEnhancementType
    {
        /// <summary>
        /// Members take implicit values 0, 1 and 2. Inserting a member shifts the numbers of those
        /// after it.
        /// </summary>
        Emphasize, // 图像增强.
        EquHisto, // 直方图均衡化.
        ScaleMax // 灰度最大值归一化.
    }

    /// <summary>
    /// 跳变选择：第一个，最后一个，最好的.
    /// </summary>
    public enum Selector
    {
        /// <summary>
        /// Chooses which found edge is kept when a search finds several.
        /// </summary>
        First,
        Last,
        Best
    }

    /// <summary>
    ///  跳变边沿类型.
    /// </summary>
    public enum Transition
    {
        /// <summary>
        /// Which edge direction counts; Ignore accepts either direction.
        /// </summary>
        Positive,
        Negative,
        Ignore
    }
}
