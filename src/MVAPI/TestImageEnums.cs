/*
 * Test image patterns with explicit values. The numbering skips 5, 6 and 8, so each value must be
 * kept exactly as given and can't be worked out from its position.
 */
namespace MVAPI
{
    public enum TestImageEnums
    {
        TestImageOff                = 0,  // 关闭
        TestBlackImage              = 1,  // 黑色图像
        TestWhiteImage              = 2,  // 白色图像
        TestGreyHorizontalRampImage = 3,  // 灰色水平渐变图像
        TestGreyVerticalRampImage   = 4,  // 灰色垂直渐变图像
        TestHorzontalLineMovingImage    = 7,  // 水平线条移动图像
        TestColorBarImage           = 9,  // 彩色条带图像
        TestFrameCounterImage       = 10, // 帧计数器图像
        TestSensorSolidImage        = 11, // 传感器全屏灰度图像
        TestSensorFadeImage         = 12, // 传感器灰度渐变图像
    }
}
