/*
 * Image flip directions: horizontal, vertical, or both axes.
 */
namespace MVAPI
{
    public enum ImageFlipType
    {
        FlipHorizontal,
        FlipVertical,
        FlipBoth,
    }
}
