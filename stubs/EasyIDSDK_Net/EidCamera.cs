// Stand-in for Huaray's EasyIDSDK_Net (code reader SDK): one device. While it grabs, each
// software trigger (or, with TriggerType FreeRun, each frame) calls back with the JPEG of the
// image file named by the environment variable EID_STANDIN_IMAGE and the codes ZXing.Net
// decodes in it, laid out in unmanaged memory as the native SDK hands them over.
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Threading;
using ZXing;

namespace EasyIDSDK_Net
{
    public class EidCamera
    {
        public const int eidErrorOK = 0;
        const int eidError = -1;
        const string DeviceSerial = "EID00000001";
        static IntPtr deviceInfos;
        static bool deviceBusy;

        public enum EidDeviceDataType { eidDeviceDataTypeArithmetic }

        public delegate void EidFrameCallback(ref EidFrameInfo frameInfo, IntPtr userData);

        [StructLayout(LayoutKind.Sequential)]
        public struct EidDeviceList
        {
            public uint num;
            public IntPtr infos;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct EidDeviceInfo
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
            public string serialNumber;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct EidPoint
        {
            public int x, y;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct EidCodeInfo
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public EidPoint[] position;
            public IntPtr data;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct EidFrameInfo
        {
            public uint codeNum;
            public uint imageDataLen;
            public IntPtr imageData;
            public IntPtr codeList;
            [MarshalAs(UnmanagedType.U1)]
            public bool isJpeg;
        }

        bool created, opened;
        volatile bool grabbing;
        EidFrameCallback callback;
        IntPtr userData;
        Thread worker;
        readonly AutoResetEvent trigger = new AutoResetEvent(false);
        readonly Dictionary<string, string> features = new Dictionary<string, string> { { "TriggerType", "SingleFrame" }, { "TriggerSource", "Software" } };

        /// <summary>
        /// This stub always reports exactly one device with a fixed serial number and ignores
        /// interfaceType. The device SDK instead lists the devices it actually finds.
        /// </summary>
        public static int eidEnumDevices_Net(ref EidDeviceList deviceList, uint interfaceType)
        {
            lock (typeof(EidCamera))
            {
                if (deviceInfos == IntPtr.Zero)
                {
                    var info = new EidDeviceInfo { serialNumber = DeviceSerial };
                    deviceInfos = Marshal.AllocHGlobal(Marshal.SizeOf(info));
                    Marshal.StructureToPtr(info, deviceInfos, false);
                }
            }
            deviceList.num = 1;
            deviceList.infos = deviceInfos;
            return eidErrorOK;
        }

        public int eidCreateDevice_Net(string serialNumber, EidDeviceDataType dataType)
        {
            if (created || serialNumber != DeviceSerial) return eidError;
            created = true;
            return eidErrorOK;
        }

        public int eidOpenDevice_Net()
        {
            lock (typeof(EidCamera))
            {
                if (!created || opened || deviceBusy) return eidError;
                opened = deviceBusy = true;
            }
            return eidErrorOK;
        }

        public int eidCloseDevice_Net()
        {
            if (!opened) return eidError;
            eidStopGrabbing_Net();
            lock (typeof(EidCamera)) opened = deviceBusy = false;
            return eidErrorOK;
        }

        public int eidReleaseHandle_Net()
        {
            if (!created) return eidError;
            if (opened) eidCloseDevice_Net();
            created = false;
            return eidErrorOK;
        }

        public int eidRegisterFrameCallback_Net(EidFrameCallback frameCallback, IntPtr user)
        {
            if (!opened) return eidError;
            callback = frameCallback;
            userData = user;
            return eidErrorOK;
        }

        public int eidStartGrabbing_Net(int streamIndex)
        {
            if (!opened || grabbing) return eidError;
            grabbing = true;
            trigger.Reset();
            worker = new Thread(Grab) { IsBackground = true };
            worker.Start();
            return eidErrorOK;
        }

        public int eidStopGrabbing_Net()
        {
            if (!grabbing) return eidError;
            grabbing = false;
            trigger.Set();
            if (Thread.CurrentThread != worker) worker.Join();
            return eidErrorOK;
        }

        /// <summary>
        /// Only TriggerSoftware is accepted, and only while grabbing and when the file named by
        /// EID_STANDIN_IMAGE exists. The frame then comes from that file, not from the reader's
        /// camera.
        /// </summary>
        public int eidExecCommandFeature_Net(string name)
        {
            if (!grabbing || name != "TriggerSoftware" || !File.Exists(Environment.GetEnvironmentVariable("EID_STANDIN_IMAGE") ?? "")) return eidError;
            trigger.Set();
            return eidErrorOK;
        }

        /// <summary>
        /// Only TriggerType and TriggerSource can be set here, and any symbol is stored without
        /// being checked. A device exposes many more enum features.
        /// </summary>
        public int eidSetEnumFeatureSymbol_Net(string name, string symbol)
        {
            if (!opened || !features.ContainsKey(name)) return eidError;
            features[name] = symbol;
            return eidErrorOK;
        }

        void Grab()
        {
            while (grabbing)
            {
                bool triggered = trigger.WaitOne(100);
                if (grabbing && (triggered || features["TriggerType"] == "FreeRun"))
                    try { DeliverFrame(); } catch (IOException) { } catch (ArgumentException) { }
            }
        }

        void DeliverFrame()
        {
            // The codes reported are whatever ZXing.Net decodes in this file's image, not what the
            // reader's own decoder would find.
            byte[] jpeg = File.ReadAllBytes(Environment.GetEnvironmentVariable("EID_STANDIN_IMAGE") ?? "");
            Result[] results;
            using (var ms = new MemoryStream(jpeg))
            using (var bitmap = new Bitmap(ms))
            {
                results = new BarcodeReader { AutoRotate = true, Options = { TryHarder = true } }.DecodeMultiple(bitmap) ?? new Result[0];
                if (jpeg.Length < 2 || jpeg[0] != 0xFF || jpeg[1] != 0xD8)
                    using (var jpg = new MemoryStream())
                    {
                        bitmap.Save(jpg, ImageFormat.Jpeg);
                        jpeg = jpg.ToArray();
                    }
            }
            var frame = new EidFrameInfo { codeNum = (uint)results.Length, imageDataLen = (uint)jpeg.Length, isJpeg = true };
            int codeSize = Marshal.SizeOf(typeof(EidCodeInfo));
            var allocated = new List<IntPtr>();
            try
            {
                allocated.Add(frame.imageData = Marshal.AllocHGlobal(jpeg.Length));
                Marshal.Copy(jpeg, 0, frame.imageData, jpeg.Length);
                allocated.Add(frame.codeList = Marshal.AllocHGlobal(Math.Max(1, codeSize * results.Length)));
                for (int i = 0; i < results.Length; i++)
                {
                    // the 4 corners of the box around the points ZXing reports for the code
                    var points = results[i].ResultPoints ?? new ResultPoint[0];
                    var xs = points.Select(p => (int)p.X).DefaultIfEmpty().ToArray();
                    var ys = points.Select(p => (int)p.Y).DefaultIfEmpty().ToArray();
                    int x0 = xs.Min(), x1 = xs.Max(), y0 = ys.Min(), y1 = ys.Max();
                    var code = new EidCodeInfo
                    {
                        position = new[] { new EidPoint { x = x0, y = y0 }, new EidPoint { x = x1, y = y0 }, new EidPoint { x = x1, y = y1 }, new EidPoint { x = x0, y = y1 } },
                        data = Marshal.StringToHGlobalAnsi(results[i].Text),
                    };
                    allocated.Add(code.data);
                    Marshal.StructureToPtr(code, frame.codeList + codeSize * i, false);
                }
                callback?.Invoke(ref frame, userData);
            }
            finally
            {
                allocated.ForEach(Marshal.FreeHGlobal);
            }
        }
    }
}
