using System;
using System.Security;

namespace MVSDK
{
    /**
      *  图像高速采集模式下回调函数原型
      *  ch: 图像高速采集模式下回调函数原型
      */
    public delegate void pfnCameraGrabberFrameCallback(IntPtr Grabber, IntPtr pFrameBuffer, ref tSdkFrameHead pFrameHead, IntPtr Context);
}
