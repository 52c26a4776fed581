/*
 * Bayer decode algorithm entry: an index value and a 32-byte inline name buffer marshalled as a
 * byte array.
 */
using System.Runtime.InteropServices;

namespace MVSDK
{
    /**
      *  色彩插值算法算法描述
      *  ch: 色彩插值算法算法描述
      */
    public struct tSdkBayerDecodeAlgorithm  
    {
        public int iIndex;                                                  // 具体值
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public byte[] acDescription;                                        // 名称
    }
}
