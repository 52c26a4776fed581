/*
 * Reads codes from a single image. The image's full path goes into an environment variable before
 * the reader is created. The first listed device is opened, one frame is soft-triggered, and the
 * method waits up to five seconds for the BarcodeRead event before printing each code.
 */
using DaldaRel.BarcodeReaders;
using DaldaRel.BarcodeReaders.Huayray;

namespace DaldaRel.App
{
    /// <summary>The host's part for the code reader: opens the first device on an image, soft-triggers once and prints each code.</summary>
    public static class ReaderCommand
    {
        public static int Read(string imageFile)
        {
            if (!File.Exists(imageFile)) throw new FileNotFoundException("no such image", imageFile);
            Environment.SetEnvironmentVariable("EID_STANDIN_IMAGE", Path.GetFullPath(imageFile));
            using (var reader = new HRBarcodeReader())
            using (var frame = new ManualResetEventSlim())
            {
                BarcodeEventArgs read = null;
                // The handler keeps the event's data and sets the event, so after a successful
                // Wait, read is not null.
                reader.BarcodeRead += (s, e) => { read = e; frame.Set(); };
                string sn = reader.GetDeviceList().FirstOrDefault();
                if (sn == null || !reader.Open(sn)) throw new InvalidOperationException("no code reader opens");
                // The steps short-circuit in order, so the first failure or a five-second timeout
                // throws.
                if (!reader.SetTriggerMode(true) || !reader.StartGrabbing() || !reader.SoftTrigger() || !frame.Wait(5000))
                    throw new InvalidOperationException($"reader {sn}: no frame came back");
                Console.WriteLine($"reader {read.SN}: {read.BarcodeInfos.Count} code(s), image {read.Image?.Width}x{read.Image?.Height}");
                foreach (var code in read.BarcodeInfos)
                    Console.WriteLine($"  {code.Text}\t" + string.Join(" ", code.Points.Select(p => $"({p.X},{p.Y})")));
                // After printing, the method returns 2 when the event reports no success.
                return read.IsSuccess ? 0 : 2;
            }
        }
    }
}
