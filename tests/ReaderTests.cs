/*
 * Tests HRBarcodeReader end to end on a generated image that holds two QR codes. The test saves
 * the image as a PNG, sets EID_STANDIN_IMAGE to its path, opens the one listed device, arms
 * software triggering and waits for one BarcodeRead event. The texts and corner points in that
 * event are checked against where each code was drawn, and the program's reader command is then
 * run on the same file. A second test shows that an unknown serial neither opens nor grabs.
 */
using System.Drawing;
using DaldaRel.BarcodeReaders;
using DaldaRel.BarcodeReaders.Huayray;
using Xunit;
using ZXing;

namespace DaldaRel.Tests
{
    public class ReaderTests
    {
        [Fact]
        public void SoftTriggerReadsBothCodesWithTheirCorners()
        {
            // two 200x200 QR codes side by side, at x 20..220 and 320..520
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".png");
            using (var image = new Bitmap(540, 240))
            using (var g = Graphics.FromImage(image))
            {
                g.Clear(Color.White);
                // Margin 0 makes each code fill its 200x200 square exactly, so every decoded
                // corner has to lie inside that square.
                var writer = new BarcodeWriter { Format = BarcodeFormat.QR_CODE, Options = { Width = 200, Height = 200, Margin = 0 } };
                g.DrawImage(writer.Write("TYRE-0001"), 20, 20);
                g.DrawImage(writer.Write("TYRE-0002"), 320, 20);
                image.Save(file);
            }
            Environment.SetEnvironmentVariable("EID_STANDIN_IMAGE", file);

            // The collection carries the event's arguments to the test, which waits up to 5000 ms
            // for them.
            var frames = new System.Collections.Concurrent.BlockingCollection<BarcodeEventArgs>();
            using (var reader = new HRBarcodeReader())
            {
                reader.BarcodeRead += (s, e) => frames.Add(e);
                string sn = reader.GetDeviceList().Single();
                Assert.True(reader.Open(sn));
                Assert.True(reader.SetTriggerMode(true) && reader.StartGrabbing() && reader.SoftTrigger());
                Assert.True(frames.TryTake(out var read, 5000));
                Assert.Equal(sn, read.SN);
                Assert.Equal(540, read.Image.Width);
                // Sorting by text pairs codes[0] with the square at x 20 and codes[1] with the
                // square at x 320.
                var codes = read.BarcodeInfos.OrderBy(c => c.Text).ToList();
                Assert.Equal(new[] { "TYRE-0001", "TYRE-0002" }, codes.Select(c => c.Text));
                for (int i = 0; i < 2; i++)
                    Assert.All(codes[i].Points, p => Assert.True(p.X >= 20 + 300 * i && p.X <= 220 + 300 * i && p.Y >= 20 && p.Y <= 220, p.ToString()));
                // A span of more than 100 pixels shows that the corners cover the code rather than
                // falling on one spot.
                Assert.True(codes.All(c => c.Points.Max(p => p.X) - c.Points.Min(p => p.X) > 100));
                Assert.True(reader.Close());
                // After Close, SoftTrigger fails.
                Assert.False(reader.SoftTrigger());
            }
            Assert.Equal(0, DaldaRel.App.Program.Execute(new[] { "reader", file }));
        }

        [Fact]
        public void UnknownSerialDoesNotOpen()
        {
            using (var reader = new HRBarcodeReader())
            {
                Assert.False(reader.Open("EID99999999"));
                Assert.False(reader.IsConnected);
                Assert.False(reader.StartGrabbing());
            }
        }
    }
}
