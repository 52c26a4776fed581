/*
 * Acquisition run states, where ON is 0 and OFF is 1.
 */
namespace MVAPI
{
    public enum MVCameraRunEnums
    {
        MVCameraRun_ON          = 0,  // 启动摄像机开始采集图像
        MVCameraRun_OFF         = 1,  // 停止摄像机开始采集图像
    }
}
