/*
 * Minimum and maximum digital gain for each of the red, green and blue channels.
 */
namespace MVSDK
{
    /**
      *  R、G、B数字增益的调节范围
      *  ch: R、G、B数字增益的调节范围
      */
    public struct tRgbGainRange
    {
        public int iRGainMin;
        public int iRGainMax;
        public int iGGainMin;
        public int iGGainMax;
        public int iBGainMin;
        public int iBGainMax;
    }
}
