/*
 * Line source choices with explicit, non-consecutive values 0, 5, 6 and 12.
 */
namespace MVAPI
{
    public enum LineSourceEnums
    {
        LineSource_Off = 0,
        LineSource_ExposureActive = 5,
        LineSource_Timer1Active = 6,
        LineSource_UserOutput0 = 12,
    };

}
