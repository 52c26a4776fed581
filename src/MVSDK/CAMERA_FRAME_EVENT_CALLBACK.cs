/*
 * Callback signature taking a camera handle, a frame event by reference, and context.
 */
using System;

namespace MVSDK
{
    public delegate void CAMERA_FRAME_EVENT_CALLBACK(Int32 hCamera, ref tSdkFrameEvent pEvent, IntPtr pContext);     //通用事件回调函数原型
}
