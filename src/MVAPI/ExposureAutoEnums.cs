/*
 * Exposure auto modes (off, once or continuous), numbered 0 to 2.
 */
namespace MVAPI
{
    public enum ExposureAutoEnums
    {
        ExposureAuto_Off = 0,
        ExposureAuto_Once,
        ExposureAuto_Continuous,
    };

}
