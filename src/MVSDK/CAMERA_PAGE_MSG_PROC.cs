using System;

namespace MVSDK
{
    /* 消息回调函数指针定义
     * ch:消息回调函数指针定义
     */
    public delegate void CAMERA_PAGE_MSG_PROC(int hCamera, UInt32 MSG, UInt32 uParam, IntPtr pContext);      //相机属性页面消息回调函数指针定义

}
