/*
 * Callback signature taking a camera handle, a message, a parameter and the caller's context.
 */
using System;

namespace MVSDK
{
    public delegate void CAMERA_CONNECTION_STATUS_CALLBACK(Int32 hCamera, UInt32 MSG, UInt32 uParam, IntPtr pContext);   //相机连接状态硬件信号回调函数原型
}
