/*
 * Internal choice of a 90-degree rotation, clockwise or counterclockwise.
 */
namespace MVAPI
{
    internal enum ImageRotateType
    {
        Rotate90DegCw,
        Rotate90DegCcw,
    }
}
