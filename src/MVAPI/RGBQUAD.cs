/*
 * Four-byte colour entry with fields in R, G, B, reserved order.
 */
namespace MVAPI
{
    public struct RGBQUAD
    {
        public byte R;
        public byte G;
        public byte B;
        public byte res;
    }
}
