/*
 * External strobe policies: follow the trigger using either the camera's exposure or a manually
 * set duration, or hold the output high or low.
 */
namespace MVSDK
{
    /// <summary>
    /// 外部频闪的策略
    /// </summary>
    public enum emStrobeControl
    {
        STROBE_SYNC_WITH_TRIG_AUTO,      // 频闪工作过程同触发信号,曝光时间为相机的曝光时间,严格同步于相机曝光动作. 
        STROBE_SYNC_WITH_TRIG_MANUAL,    // 频闪工作过程同触发信号,曝光时间通过tSdkFrameHead.uiExpTime获取;绝对同步于相机帧触发信号 
        STROBE_ALWAYS_HIGH,              // 外部触发信号一直输出为高电平 
        STROBE_ALWAYS_LOW                // 外部触发信号一直输出为低电平                        
    }
}
