namespace MVAPI
{
    // 触发源
    public enum TriggerSourceEnums
    {
        /// <summary>
        /// Line1 is 2, not 1, so a line number cannot be cast directly into this type.
        /// </summary>
        TriggerSource_Software = 0, // 软件触发.
        TriggerSource_Line1 = 2, // 1号硬件触发口.
    }
}
