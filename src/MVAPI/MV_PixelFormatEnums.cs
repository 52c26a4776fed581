/*
 * Pixel format codes with explicit values, so each member must keep its exact number. Declaration
 * order does not follow value order: BayerBG8 (0x0B) is listed before BayerRG8 (0x09).
 */
namespace MVAPI
{
    public enum MV_PixelFormatEnums
    {
        PixelFormat_Mono8 = 0x01080001,
        PixelFormat_BayerBG8 = 0x0108000B,
        PixelFormat_BayerRG8 = 0x01080009,
        PixelFormat_BayerGB8 = 0x0108000A,
        PixelFormat_BayerGR8 = 0x01080008,
        PixelFormat_BayerGRW8 = 0x0108000C,
        PixelFormat_Mono16 = 0x01100007,
        PixelFormat_BayerGR16 = 0x0110002E,
        PixelFormat_BayerRG16 = 0x0110002F,
        PixelFormat_BayerGB16 = 0x01100030,
        PixelFormat_BayerBG16 = 0x01100031,
    }
}
