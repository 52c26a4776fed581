using System;

namespace MVSDK
{
    /**
      *  像采集件侦听器的回调函数原型
      *  ch: 像采集件侦听器的回调函数原型
      */
    public delegate Int32 pfnCameraGrabberFrameListener(IntPtr Grabber, int Phase, IntPtr pFrameBuffer, ref tSdkFrameHead pFrameHead, IntPtr Context);
}
