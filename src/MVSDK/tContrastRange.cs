namespace MVSDK
{
    /**
      *  对比度调节范围
      *  ch: 对比度调节范围
      */
    public struct tContrastRange
    {
		/// <summary>
		/// Inclusive bounds from the SDK. Clamp requested contrast values into [iMin, iMax].
		/// </summary>
		public int iMin;
		public int iMax;
    }
}
