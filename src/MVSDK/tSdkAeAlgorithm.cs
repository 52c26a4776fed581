/*
 * Auto exposure algorithm entry: an index value and a fixed 32-byte name buffer marshalled inline
 * as a byte array.
 */
using System.Runtime.InteropServices;

namespace MVSDK
{
    /**
      *  自动曝光算法描述
      *  ch: 自动曝光算法描述
      */
	public struct tSdkAeAlgorithm  
    {
        public int iIndex;                                                  // 自动曝光算法具体值
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public byte[] acDescription;                                        // 自动曝光算法名称
    }
}
