/*
 * Return codes for the camera SDK's interface. Zero is success, and every other value here is
 * negative, running without gaps from -1 to -46. Within this enum, any value other than
 * CAMERA_STATUS_SUCCESS therefore means some failure.
 */
namespace MVSDK
{
    //SDK接口的返回值
    public enum CameraSdkStatus
    {
        /// <summary>
        /// The underlying type is int, so casting any int to this enum succeeds. A code not listed
        /// here still converts without error; it simply matches no member, and Enum.IsDefined
        /// returns false for it.
        /// </summary>
        CAMERA_STATUS_SUCCESS                   = 0,   // 操作成功
        CAMERA_STATUS_FAILED                    = -1,  // 操作失败
        CAMERA_STATUS_INTERNAL_ERROR            = -2,  // 内部错误
        CAMERA_STATUS_UNKNOW                    = -3,  // 未知错误
        CAMERA_STATUS_NOT_SUPPORTED             = -4,  // 不支持该功能
        CAMERA_STATUS_NOT_INITIALIZED           = -5,  // 初始化未完成
        CAMERA_STATUS_PARAMETER_INVALID         = -6,  // 参数无效
        /// <summary>
        /// -7 and -43 both describe a value outside its allowed range. They are separate codes, so
        /// a check for one does not catch the other.
        /// </summary>
        CAMERA_STATUS_PARAMETER_OUT_OF_BOUND    = -7,  // 参数越界
        CAMERA_STATUS_UNENABLED                 = -8,  // 未使能
        CAMERA_STATUS_USER_CANCEL               = -9,  // 用户手动取消了
        CAMERA_STATUS_PATH_NOT_FOUND            = -10, // 注册表中没有找到对应的路径
        /// <summary>
        /// -11 is a length that disagrees with the defined image size, while -26 and -39 are
        /// incomplete or short data. A caller that wants to treat all three alike must test each of
        /// them.
        /// </summary>
        CAMERA_STATUS_SIZE_DISMATCH             = -11, // 获得图像数据长度和定义的尺寸不匹配
        CAMERA_STATUS_TIME_OUT                  = -12, // 超时错误
        CAMERA_STATUS_IO_ERROR                  = -13, // 硬件IO错误
        CAMERA_STATUS_COMM_ERROR                = -14, // 通讯错误
        CAMERA_STATUS_BUS_ERROR                 = -15, // 总线错误
        CAMERA_STATUS_NO_DEVICE_FOUND           = -16, // 没有发现设备
        CAMERA_STATUS_NO_LOGIC_DEVICE_FOUND     = -17, // 未找到逻辑设备
        CAMERA_STATUS_DEVICE_IS_OPENED          = -18, // 设备已经打开
        CAMERA_STATUS_DEVICE_IS_CLOSED          = -19, // 设备已经关闭
        CAMERA_STATUS_DEVICE_VEDIO_CLOSED       = -20, // 没有打开设备视频
        CAMERA_STATUS_NO_MEMORY                 = -21, // 没有足够系统内存
        CAMERA_STATUS_FILE_CREATE_FAILED        = -22, // 创建文件失败
        CAMERA_STATUS_FILE_INVALID              = -23, // 文件格式无效
        CAMERA_STATUS_WRITE_PROTECTED           = -24, // 写保护，不可写
        CAMERA_STATUS_GRAB_FAILED               = -25, // 数据采集失败
        CAMERA_STATUS_LOST_DATA                 = -26, // 数据丢失，不完整
        CAMERA_STATUS_EOF_ERROR                 = -27, // 未接收到帧结束符
        CAMERA_STATUS_BUSY                      = -28, // 正忙(上一次操作还在进行中)
        CAMERA_STATUS_WAIT                      = -29, // 需要等待(进行操作的条件不成立)
        CAMERA_STATUS_IN_PROCESS                = -30, // 正在进行，已经被操作过
        CAMERA_STATUS_IIC_ERROR                 = -31, // IIC传输错误
        CAMERA_STATUS_SPI_ERROR                 = -32, // SPI传输错误
        CAMERA_STATUS_USB_CONTROL_ERROR         = -33, // USB控制传输错误
        CAMERA_STATUS_USB_BULK_ERROR            = -34, // USB BULK传输错误
        CAMERA_STATUS_SOCKET_INIT_ERROR         = -35, // 网络传输套件初始化失败
        CAMERA_STATUS_GIGE_FILTER_INIT_ERROR    = -36, // 网络相机内核过滤驱动初始化失败
        CAMERA_STATUS_NET_SEND_ERROR            = -37, // 网络数据发送错误
        /// <summary>
        /// -38 is a lost connection detected by the heartbeat timing out. It is separate from the
        /// general timeout -12, so testing only for -12 misses it.
        /// </summary>
        CAMERA_STATUS_DEVICE_LOST               = -38, // 与网络相机失去连接，心跳检测超时
        CAMERA_STATUS_DATA_RECV_LESS            = -39, // 接收到的字节数比请求的少
        CAMERA_STATUS_FUNCTION_LOAD_FAILED      = -40, // 从文件中加载程序失败
        CAMERA_STATUS_CRITICAL_FILE_LOST        = -41, // 程序运行所必须的文件丢失
        CAMERA_STATUS_SENSOR_ID_DISMATCH        = -42, // 固件和程序不匹配
        CAMERA_STATUS_OUT_OF_RANGE              = -43, // 参数超出有效范围
        CAMERA_STATUS_REGISTRY_ERROR            = -44, // 安装程序注册错误
        CAMERA_STATUS_ACCESS_DENY               = -45, // 禁止访问
        CAMERA_STATUS_CAMERA_NEED_RESET         = -46, // 表示相机需要复位后才能正常使用
    }
}
