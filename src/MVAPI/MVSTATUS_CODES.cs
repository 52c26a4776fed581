/*
 * Status codes an MVAPI call can return. Zero means success, and each error has its own negative
 * value, running without gaps from -1001 down to -1015.
 */
namespace MVAPI
{
    public enum MVSTATUS_CODES
    {
        MVST_SUCCESS                = 0,      // 没有错误
        MVST_ERROR                  = -1001,  // 一般错误
        MVST_ERR_NOT_INITIALIZED    = -1002,  // 没有初始化
        MVST_ERR_NOT_IMPLEMENTED    = -1003,  // 没有实现
        MVST_ERR_RESOURCE_IN_USE    = -1004,  // 资源被占用
        /// <summary>
        /// MVST_ACCESS_DENIED (-1005) and MVST_ERR_NOT_AVAILABLE (-1014) carry the same description
        /// but are distinct codes. A check must compare the number, not the text.
        /// </summary>
        MVST_ACCESS_DENIED          = -1005,  // 无法访问
        MVST_INVALID_HANDLE         = -1006,  // 错误句柄
        MVST_INVALID_ID             = -1007,  // 错误ID
        MVST_NO_DATA                = -1008,  // 没有数据
        MVST_INVALID_PARAMETER      = -1009,  // 错误参数
        MVST_FILE_IO                = -1010,  // IO错误
        MVST_TIMEOUT                = -1011,  // 超时
        MVST_ERR_ABORT              = -1012,  // 退出
        MVST_INVALID_BUFFER_SIZE    = -1013,  // 缓冲区尺寸错误
        MVST_ERR_NOT_AVAILABLE      = -1014,  // 无法访问
        MVST_INVALID_ADDRESS        = -1015,  // 地址错误
    }
}
