/*
 * Camera identity record laid out for native interop. It holds the IP and MAC addresses of the
 * camera and of the host network interface as fixed four- and six-byte arrays. Manufacturer,
 * model, serial number and user-defined name are stored as fixed-length inline strings. The
 * SizeConst values set each field's native width, so changing one shifts every later field.
 */
using System.Runtime.InteropServices;

namespace MVAPI
{
    /// <summary>
    /// 相机信息
    /// </summary>
    public struct MVCamInfo
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] mIpAddr;              // 相机IP地址
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public byte[] mEthernetAddr;        // 相机MAC地址
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string mMfgName;             // 厂商名称
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string mModelName;           // 型号
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
        public string mSerialNumber;        // 序列号
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
        public string mUserDefinedName;     // 用户自定义名称
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] m_IfIp;               // 网卡IP地址
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public byte[] m_IfMAC;              // 网卡MAC地址
    }
}
