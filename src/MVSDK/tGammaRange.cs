namespace MVSDK
{
    /**
      *  伽马调节范围
      *  ch: 伽马调节范围
      */
    public struct tGammaRange
    {
		/// <summary>
		/// Inclusive bounds from the SDK. Clamp gamma values into [iMin, iMax].
		/// </summary>
		public int iMin;
		public int iMax;
    }
}
