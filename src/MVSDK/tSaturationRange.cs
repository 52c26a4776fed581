namespace MVSDK
{
    /**
      *  饱和度调节范围
      *  ch: 饱和度调节范围
      */
    public struct tSaturationRange
    {
		/// <summary>
		/// Inclusive bounds from the SDK. Clamp saturation into [iMin, iMax].
		/// </summary>
		public int iMin;
		public int iMax;
    }
}
