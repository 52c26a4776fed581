using System;

namespace MVAPI
{
    // 采图回调函数原型
    internal delegate int MV_SNAPPROC(ref IMAGE_INFO pInfo, IntPtr UserVal);
}
