/*
 * Trigger mode switch: Off is 0 and On is 1.
 */
namespace MVAPI
{
    public enum TriggerModeEnums
    {
        TriggerMode_Off = 0,
        TriggerMode_On = 1,                                 // 触发模式开启
    }

}
