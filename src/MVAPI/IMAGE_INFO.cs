using System;
using System.Runtime.InteropServices;

namespace MVAPI
{
    /// <summary>
    /// 采集到的图像信息
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct IMAGE_INFO
    {
        /// <summary>
        /// Explicit offsets must match the native frame-info layout byte for byte. Moving a field
        /// shifts every value read from the callback.
        /// </summary>
        [FieldOffset(0)]
        public ulong nTimeStamp;        // 时间戳
        /// <summary>
        /// A ushort holds only 0 to 65535, so frame numbers beyond that range cannot be
        /// represented.
        /// </summary>
        [FieldOffset(8)]
        public ushort nBlockId;         // 帧号
        /// <summary>
        /// Bytes 16 to 23 are reserved for the pointer, which fits an 8-byte pointer in a 64-bit
        /// process.
        /// </summary>
        [FieldOffset(16)]
        public IntPtr pImageBuffer;     // 图像数据
        /// <summary>
        /// The native ULONG is 4 bytes, so this covers 24 to 27 and the lost-packet byte follows
        /// at 28.
        /// </summary>
        [FieldOffset(24)]
        public uint nImageSizeAcq;      // 采集到的图像大小
        [FieldOffset(28)]
        public byte nMissingPackets;    // 丢包数
        [FieldOffset(32)]
        public ulong nPixelType;        // 像素格式
        /// <summary>
        /// Each of the four uint fields takes 4 bytes, covering 40 to 55. At 8 bits per pixel one
        /// frame is nSizeX × nSizeY bytes, e.g. 1280 × 1024 = 1,310,720.
        /// </summary>
        [FieldOffset(40)]
        public uint nSizeX;             // 宽度
        [FieldOffset(44)]
        public uint nSizeY;             // 高度
        [FieldOffset(48)]
        public uint nOffsetX;           // 水平偏移
        [FieldOffset(52)]
        public uint nOffsetY;           // 垂直偏移
    }
}
