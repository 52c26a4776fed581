/*
 * White balance auto modes (off, once or continuous), numbered 0 to 2.
 */
namespace MVAPI
{
    public enum BalanceWhiteAutoEnums
    {
        BalanceWhiteAuto_Off = 0,
        BalanceWhiteAuto_Once,
        BalanceWhiteAuto_Continuous,
    };

}
