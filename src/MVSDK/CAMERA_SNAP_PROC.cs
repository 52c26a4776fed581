/*
 * Frame callback signature: camera handle, frame buffer pointer, frame header by reference, and
 * context.
 */
using System;

namespace MVSDK
{
    public delegate void CAMERA_SNAP_PROC(Int32 hCamera, IntPtr pFrameBuffer, ref tSdkFrameHead pFrameHead, IntPtr pContext);
}
