using System;

namespace MVSDK
{
	/**
      *  异步保存图像完成后的回调函数，用户可以在此回调函数中释放用户自行分配的pData指针
      *  ch: 异步保存图像完成后的回调函数，用户可以在此回调函数中释放用户自行分配的pData指针
      */
    public delegate void pfnCameraGrabberSaveImageComplete(IntPtr Grabber, IntPtr Image, CameraSdkStatus Status, IntPtr Context);
}
