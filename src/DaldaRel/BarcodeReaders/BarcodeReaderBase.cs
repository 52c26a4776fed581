using System;
using System.Collections.Generic;

namespace DaldaRel.BarcodeReaders
{
    /// <summary>
    /// State and event shared by the code readers; each brand does the device calls.
    /// </summary>
    public abstract class BarcodeReaderBase : IBarcodeReader
    {
        public event EventHandler<BarcodeEventArgs> BarcodeRead;

        /// <summary>
        /// Serial number of the open device, empty while closed.
        /// </summary>
        public string SN { get; protected set; } = string.Empty;
        public bool IsConnected { get; protected set; }
        public bool IsGrabbing { get; protected set; }
        public abstract BarcodeReaderBrand Brand { get; }

        public abstract List<string> GetDeviceList();
        public abstract bool Open(string sn);
        public abstract bool Close();
        public abstract bool StartGrabbing();
        public abstract bool StopGrabbing();
        public abstract bool SoftTrigger();
        public abstract bool SetTriggerMode(bool isSoftware);

        /// <summary>
        /// Raises BarcodeRead on the calling thread (the device's, for a frame callback).
        /// </summary>
        protected void OnBarcodeRead(BarcodeEventArgs e)
        {
            BarcodeRead?.Invoke(this, e);
        }

        public virtual void Dispose()
        {
            BarcodeRead = null;
        }
    }
}
