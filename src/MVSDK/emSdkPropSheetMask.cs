/*
 * Property sheet page indexes 0 through 8, one per page: exposure, colour, LUT, shape, video
 * format, resolution, IO, trigger and overlay.
 */
namespace MVSDK
{
    public enum emSdkPropSheetMask
    {
        PROP_SHEET_INDEX_EXPOSURE       = 0,
        PROP_SHEET_INDEX_ISP_COLOR      = 1,
        PROP_SHEET_INDEX_ISP_LUT        = 2,
        PROP_SHEET_INDEX_ISP_SHAPE      = 3,
        PROP_SHEET_INDEX_VIDEO_FORMAT   = 4,
        PROP_SHEET_INDEX_RESOLUTION     = 5,
        PROP_SHEET_INDEX_IO_CTRL        = 6,
        PROP_SHEET_INDEX_TRIGGER_SET    = 7,
        PROP_SHEET_INDEX_OVERLAY        = 8,
    }
}
