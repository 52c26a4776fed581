/*
 * Chooses whether automatic functions favour lower gain or lower exposure.
 */
namespace MVAPI
{
    /// <summary>
    /// 自动功能设置偏向
    /// </summary>
    public enum AutoFunctionProfileEnums
    {
        AutoFunctionProfile_GainMinimum = 0,
        AutoFunctionProfile_ExposureMinimum,
    }
}
