/*
 * Trigger edge choice: rising edge is 0 and falling edge is 1.
 */
namespace MVAPI
{
    public enum TriggerActivationEnums
    {
        TriggerActivation_RisingEdge    = 0,  // 上升沿触发
        TriggerActivation_FallingEdge   = 1,  // 下降沿触发
    };

}
