/*
 * Bayer filter arrangements, with BayerInvalid following the four layouts.
 */
namespace MVAPI
{
    // Bayer排列方式
    public enum MV_BAYER_MODE
    {
        BayerRG,
        BayerBG,
        BayerGR,
        BayerGB,
        BayerInvalid,
    }
}
