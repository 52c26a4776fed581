// Stand-in for OpenCvSharp.Extensions (OpenCvSharp's System.Drawing bridge): BitmapConverter
// copies the pixel rows between a Bitmap and a Mat (8-bit grey, BGR or BGRA).
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace OpenCvSharp.Extensions
{
    public static class BitmapConverter
    {
        public static Mat ToMat(this Bitmap src)
        {
            if (src == null) throw new ArgumentNullException(nameof(src));
            MatType type;
            switch (src.PixelFormat)
            {
                case PixelFormat.Format8bppIndexed when src.Palette.Entries.Select((c, i) => c.R == i && c.G == i && c.B == i).All(grey => grey):
                    type = MatType.CV_8UC1; break;
                case PixelFormat.Format24bppRgb: type = MatType.CV_8UC3; break;
                case PixelFormat.Format32bppArgb: case PixelFormat.Format32bppRgb: type = MatType.CV_8UC4; break;
                // Any other format, and an 8-bit palette that is not a plain grey ramp, is drawn
                // onto a 32-bit ARGB bitmap and comes back as four channels. OpenCvSharp throws
                // NotImplementedException for formats it does not handle.
                default:
                    using (var argb = new Bitmap(src.Width, src.Height, PixelFormat.Format32bppArgb))
                    {
                        using (var g = Graphics.FromImage(argb)) g.DrawImage(src, 0, 0, src.Width, src.Height);
                        return argb.ToMat();
                    }
            }
            var dst = new Mat(src.Height, src.Width, type);
            Copy(src, dst, ImageLockMode.ReadOnly, toMat: true);
            return dst;
        }

        public static Bitmap ToBitmap(this Mat src)
        {
            if (src == null || src.Empty()) throw new ArgumentException("empty Mat", nameof(src));
            PixelFormat format = src.Type() == MatType.CV_8UC1 ? PixelFormat.Format8bppIndexed
                : src.Type() == MatType.CV_8UC3 ? PixelFormat.Format24bppRgb
                : src.Type() == MatType.CV_8UC4 ? PixelFormat.Format32bppArgb
                : throw new NotSupportedException("Mat type " + src.Type());
            var dst = new Bitmap(src.Width, src.Height, format);
            if (format == PixelFormat.Format8bppIndexed)
            {
                ColorPalette palette = dst.Palette;
                for (int i = 0; i < palette.Entries.Length; i++) palette.Entries[i] = Color.FromArgb(i, i, i);
                dst.Palette = palette;
            }
            Copy(dst, src, ImageLockMode.WriteOnly, toMat: false);
            return dst;
        }

        static void Copy(Bitmap bitmap, Mat mat, ImageLockMode mode, bool toMat)
        {
            BitmapData data = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), mode, bitmap.PixelFormat);
            try
            {
                int rowBytes = mat.Width * mat.ElemSize();
                var row = new byte[rowBytes];
                for (int y = 0; y < mat.Height; y++)
                {
                    IntPtr bitmapRow = data.Scan0 + y * data.Stride;
                    Marshal.Copy(toMat ? bitmapRow : mat.Ptr(y), row, 0, rowBytes);
                    Marshal.Copy(row, 0, toMat ? mat.Ptr(y) : bitmapRow, rowBytes);
                }
            }
            finally
            {
                bitmap.UnlockBits(data);
            }
        }
    }
}
