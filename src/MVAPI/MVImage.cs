/*
 * Declares native image functions from MVGigE.dll that all work on an image handle. MVImageCreate
 * allocates one from width, height and bits per pixel, and the getters read its size, format and
 * pixel buffer. The Draw family paints it to a device context, a window or a raw pointer.
 * MVImageSave, MVImageDestroy and MVImageRelease each take the handle and return nothing.
 */
using System.Runtime.InteropServices;

namespace MVAPI
{
    class MVImage
    {
        [DllImport("MVGigE.dll")]
        public static extern IntPtr MVImageCreate(int nWidth, int nHeight, int nBPP);

        [DllImport("MVGigE.dll")]
        public static extern Boolean MVImageIsNull(IntPtr hImage);

        [DllImport("MVGigE.dll")]
        public static extern int MVImageGetWidth(IntPtr hImage);

        [DllImport("MVGigE.dll")]
        public static extern int MVImageGetHeight(IntPtr hImage);

        /// <summary>
        /// Row y of the pixel data starts at the returned pointer plus y times MVImageGetPitch,
        /// which may exceed width times bytes per pixel.
        /// </summary>
        [DllImport("MVGigE.dll")]
        public static extern IntPtr MVImageGetBits(IntPtr hImage);

        [DllImport("MVGigE.dll")]
        public static extern int MVImageGetPitch(IntPtr hImage);

        [DllImport("MVGigE.dll")]
        public static extern int MVImageGetBPP(IntPtr hImage);

        [DllImport("MVGigE.dll")]
        public static extern Boolean MVImageDraw(IntPtr hImage, IntPtr hDestDC, int xDest, int yDest);

        /// <summary>
        /// The Ex variants take a destination rectangle and a source rectangle, so a sub-region can
        /// be drawn at another size.
        /// </summary>
        [DllImport("MVGigE.dll")]
        public static extern Boolean MVImageDrawEx(IntPtr hImage, IntPtr hDestDC, int xDest, int yDest, int nDestWidth, int nDestHeight, int xSrc, int ySrc, int nSrcWidth, int nSrcHeight);

        [DllImport("MVGigE.dll")]
        public static extern Boolean MVImageDrawIntPtr(IntPtr hImage, IntPtr IntPtr, int xDest, int yDest);

        [DllImport("MVGigE.dll")]
        public static extern Boolean MVImageDrawIntPtrEx(IntPtr hImage, IntPtr IntPtr, int xDest, int yDest, int nDestWidth, int nDestHeight, int xSrc, int ySrc, int nSrcWidth, int nSrcHeight);

        [DllImport("MVGigE.dll")]
        public static extern Boolean MVImageDrawHwnd(IntPtr hImage, IntPtr hWnd, int xDest, int yDest);

        [DllImport("MVGigE.dll")]
        public static extern Boolean MVImageDrawHwndEx(IntPtr hImage, IntPtr hWnd, int xDest, int yDest, int nDestWidth, int nDestHeight, int xSrc, int ySrc, int nSrcWidth, int nSrcHeight);

        [DllImport("MVGigE.dll")]
        public static extern IntPtr MVImageGetDC(IntPtr hImage);

        [DllImport("MVGigE.dll")]
        public static extern IntPtr MVImageReleaseDC(IntPtr hImage);

        [DllImport("MVGigE.dll")]
        public static extern void MVImageSave(IntPtr hImage, string strFileName);

        [DllImport("MVGigE.dll")]
        public static extern void MVImageDestroy(IntPtr hImage);

        [DllImport("MVGigE.dll")]
        public static extern void MVImageRelease(IntPtr hImage);
    }
}
