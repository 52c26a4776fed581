using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.CompilerServices;

namespace System.Runtime.CompilerServices
{
    [AttributeUsage(AttributeTargets.Method)]
    sealed class ModuleInitializerAttribute : Attribute { }
}

namespace DaldaRel.Tests
{
    /// <summary>
    /// OpenCvSharp's native library exports its own libjpeg. Under Mono, once it is loaded, GDI+
    /// (libgdiplus) binds its JPEG calls to that one and fails, unless it has bound them before.
    /// So the test process encodes and decodes one JPEG through GDI+ before any test runs.
    /// </summary>
    static class GdiJpegFirst
    {
        [ModuleInitializer]
        internal static void Bind()
        {
            using (var stream = new MemoryStream())
            {
                using (var bitmap = new Bitmap(8, 8)) bitmap.Save(stream, ImageFormat.Jpeg);
                stream.Position = 0;
                new Bitmap(stream).Dispose();
            }
        }
    }
}
