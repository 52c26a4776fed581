/*
 * Gain auto modes (off, once or continuous), numbered 0 to 2.
 */
namespace MVAPI
{
    public enum GainAutoEnums
    {
        GainAuto_Off = 0,
        GainAuto_Once,
        GainAuto_Continuous,
    };

}
