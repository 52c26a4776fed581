/*
 * Edge transition polarity and edge selection choices in the OpenCvSharp namespace, kept apart
 * from the same-named Halcon enums.
 */
namespace DaldaRel.Alogrithms.OpenCvSharp
{

    /// <summary>
    ///  跳变边沿类型.
    /// </summary>
    public enum Transition
    {
        Positive,
        Negative,
        Ignore
    }

    /// <summary>
    /// 跳变选择：第一个，最后一个，最好的.
    /// </summary>
    public enum Selector
    {
        First,
        Last,
        Best
    }
}
