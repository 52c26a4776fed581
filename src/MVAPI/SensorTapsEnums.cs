/*
 * Sensor tap counts. Each value is one less than its tap count, so Four is 3.
 */
namespace MVAPI
{
    public enum SensorTapsEnums
    {
        SensorTaps_One      = 0,  // 单抽头
        SensorTaps_Two      = 1,  // 双抽头
        SensorTaps_Three    = 2,  // 三抽头
        SensorTaps_Four     = 3,  // 四抽头
    };

}
