/*
 * Drives a code-reading camera through the EasyIDSDK_Net EidCamera wrapper and turns each received
 * frame into a BarcodeEventArgs raised through OnBarcodeRead. The expected order is Open (create
 * the device, open it, register the frame callback), then SetTriggerMode and StartGrabbing, then
 * SoftTrigger in software mode. Close undoes these steps, and Dispose calls Close. Connection
 * state lives in IsConnected, IsGrabbing and SN, which the methods check before touching _camera.
 * In the frame callback, the code list and an optional JPEG image are copied into managed objects
 * before the event fires.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Drawing;
using System.IO;

namespace DaldaRel.BarcodeReaders.Huayray
{
    /// <summary>
    /// 华睿条码相机实现
    /// </summary>
    public class HRBarcodeReader : BarcodeReaderBase
    {
        /// <summary>
        /// Set to null after a failed Open or a Close, and recreated in Open when null.
        /// </summary>
        private EasyIDSDK_Net.EidCamera _camera;
        /// <summary>
        /// Kept in a field so the delegate handed to native code stays referenced; the GCHandle
        /// below holds an extra handle on it while the device is open.
        /// </summary>
        private EasyIDSDK_Net.EidCamera.EidFrameCallback _frameCallback;
        private GCHandle _callbackHandle;

        public override BarcodeReaderBrand Brand => BarcodeReaderBrand.Huayray;

        public HRBarcodeReader()
        {
            _camera = new EasyIDSDK_Net.EidCamera();
            _frameCallback = OnFrameReceived;
        }

        public override List<string> GetDeviceList()
        {
            var snList = new List<string>();
            try
            {
                var deviceList = new EasyIDSDK_Net.EidCamera.EidDeviceList();
                int ret = EasyIDSDK_Net.EidCamera.eidEnumDevices_Net(ref deviceList, 0u);
                if (ret == EasyIDSDK_Net.EidCamera.eidErrorOK && deviceList.num > 0)
                {
                    for (int i = 0; i < (int)deviceList.num; i++)
                    {
                        // Entries sit back to back in native memory, so entry i is read at infos +
                        // size * i. For example, with a struct size of S bytes, the third device
                        // (i = 2) starts at infos + 2S.
                        var info = (EasyIDSDK_Net.EidCamera.EidDeviceInfo)Marshal.PtrToStructure(
                            deviceList.infos + Marshal.SizeOf(typeof(EasyIDSDK_Net.EidCamera.EidDeviceInfo)) * i,
                            typeof(EasyIDSDK_Net.EidCamera.EidDeviceInfo));
                        snList.Add(info.serialNumber);
                    }
                }
            }
            catch (Exception)
            {
                // 若没有配置华睿相机环境，返回空列表以免崩溃
            }
            // An empty list comes back on any error code or exception, so callers cannot tell no
            // devices from an unavailable SDK.
            return snList;
        }

        public override bool Open(string sn)
        {
            // Any previous connection is closed first, so a reader is bound to at most one serial
            // number at a time.
            if (IsConnected) Close();

            try
            {
                // The returned list is not used; the device is created directly from sn.
                GetDeviceList();
                
                if (_camera == null)
                {
                    _camera = new EasyIDSDK_Net.EidCamera();
                }
                
                // 尝试释放任何所有可能残留的旧句柄
                try { _camera.eidReleaseHandle_Net(); } catch { }

                // 创建设备 (Arithmetic)
                int ret = _camera.eidCreateDevice_Net(sn, EasyIDSDK_Net.EidCamera.EidDeviceDataType.eidDeviceDataTypeArithmetic);
                // Nothing has been allocated yet at this point, so it returns without cleanup.
                if (ret != EasyIDSDK_Net.EidCamera.eidErrorOK) return false;

                // 分配 GCHandle 来保持 Callback 之不被垃圾回收
                if (!_callbackHandle.IsAllocated)
                {
                    // Allocated at most once; the failure paths below and Close free it, so a
                    // later Open can allocate it again.
                    _callbackHandle = GCHandle.Alloc(_frameCallback);
                }

                ret = _camera.eidOpenDevice_Net();
                if (ret != EasyIDSDK_Net.EidCamera.eidErrorOK)
                {
                    // Unwinds in reverse order of setup: release the handle, free the callback
                    // handle, then drop the camera so the next Open creates a fresh one.
                    _camera.eidReleaseHandle_Net();
                    if (_callbackHandle.IsAllocated) _callbackHandle.Free();
                    _camera = null;
                    return false;
                }

                // 注册回调
                ret = _camera.eidRegisterFrameCallback_Net(_frameCallback, IntPtr.Zero);
                if (ret != EasyIDSDK_Net.EidCamera.eidErrorOK)
                {
                    _camera.eidCloseDevice_Net();
                    _camera.eidReleaseHandle_Net();
                    if (_callbackHandle.IsAllocated) _callbackHandle.Free();
                    _camera = null;
                    return false;
                }

                // State is set only after all three SDK steps succeed, so IsConnected being true
                // implies the callback is registered.
                SN = sn;
                IsConnected = true;
                return true;
            }
            catch
            {
                // 发生异常时也必须确实关闭和释放，防止下一次启动发生 0x80000004
                try { _camera?.eidCloseDevice_Net(); } catch { }
                try { _camera?.eidReleaseHandle_Net(); } catch { }
                if (_callbackHandle.IsAllocated) _callbackHandle.Free();
                _camera = null;
                return false;
            }
        }

        public override bool Close()
        {
            // Closing an unconnected reader reports success without work; a failed Open leaves
            // IsConnected false because its own cleanup has already run.
            if (!IsConnected) return true;
            try
            {
                if (IsConnected)
                {
                    // Grabbing is stopped before the device is closed and its handle released.
                    StopGrabbing();
                    _camera.eidCloseDevice_Net();
                    _camera.eidReleaseHandle_Net();

                    // 释放资源时必须显式关闭打开的相机句柄，否则下一次重启 eidCreateDevice_Net 会抛出 0x80000004
                    _camera?.eidCloseDevice_Net();
                }
                _camera?.eidReleaseHandle_Net();
                if (_callbackHandle.IsAllocated)
                {
                    _callbackHandle.Free();
                }
                _camera = null;
                IsConnected = false;
                SN = string.Empty;
                IsGrabbing = false;
                return true;
            }
            catch
            {
                // On an exception the flags keep their values, so IsConnected can remain true and
                // a later Close will try again.
                return false;
            }
        }

        public override bool StartGrabbing()
        {
            if (!IsConnected) return false;
            // If grabbing is already active, this counts as success without calling the SDK.
            if (IsGrabbing) return true;

            int ret = _camera.eidStartGrabbing_Net(0);
            if (ret == EasyIDSDK_Net.EidCamera.eidErrorOK)
            {
                IsGrabbing = true;
                return true;
            }
            return false;
        }

        public override bool StopGrabbing()
        {
            if (!IsGrabbing) return true;

            int ret = _camera.eidStopGrabbing_Net();
            // IsGrabbing is cleared even when the SDK reports an error, so a later call will not
            // try the stop again.
            IsGrabbing = false;
            return ret == EasyIDSDK_Net.EidCamera.eidErrorOK;
        }

        public override bool SoftTrigger()
        {
            // Software triggers require an open device that is already grabbing.
            if (!IsConnected || !IsGrabbing) return false;

            int ret = _camera.eidExecCommandFeature_Net("TriggerSoftware");
            return ret == EasyIDSDK_Net.EidCamera.eidErrorOK;
        }

        public override bool SetTriggerMode(bool isSoftware)
        {
            if (!IsConnected) return false;
            
            int ret;
            if (isSoftware)
            {
                // Software mode sets two features in order and skips the second if the first
                // fails. The other mode sets only TriggerType to FreeRun and leaves TriggerSource
                // as it was.
                ret = _camera.eidSetEnumFeatureSymbol_Net("TriggerType", "SingleFrame");
                if (ret != EasyIDSDK_Net.EidCamera.eidErrorOK) return false;
                ret = _camera.eidSetEnumFeatureSymbol_Net("TriggerSource", "Software");
            }
            else
            {
                ret = _camera.eidSetEnumFeatureSymbol_Net("TriggerType", "FreeRun");
            }
            return ret == EasyIDSDK_Net.EidCamera.eidErrorOK;
        }

        private void OnFrameReceived(ref EasyIDSDK_Net.EidCamera.EidFrameInfo frameInfo, IntPtr userData)
        {
            try
            {
                // Every frame raises the event even with zero codes, in which case IsSuccess on
                // the event args is false.
                var barcodes = new List<BarcodeInfo>();
                
                // 提取条码
                for (int i = 0; i < frameInfo.codeNum; i++)
                {
                    var codeInfo = (EasyIDSDK_Net.EidCamera.EidCodeInfo)Marshal.PtrToStructure(
                        frameInfo.codeList + Marshal.SizeOf(typeof(EasyIDSDK_Net.EidCamera.EidCodeInfo)) * i,
                        typeof(EasyIDSDK_Net.EidCamera.EidCodeInfo));
                    
                    // Codes with null or empty text are skipped, so barcodes.Count can be less
                    // than frameInfo.codeNum; each kept code takes its four corners from
                    // position[0] to position[3].
                    string text = Marshal.PtrToStringAnsi(codeInfo.data);
                    if (!string.IsNullOrEmpty(text))
                    {
                        barcodes.Add(new BarcodeInfo()
                        {
                            Text = text,
                            Points=new System.Drawing.Point[]
                            {
                                new System.Drawing.Point(codeInfo.position[0].x, codeInfo.position[0].y), new System.Drawing.Point(codeInfo.position[1].x, codeInfo.position[1].y),
                                new System.Drawing.Point(codeInfo.position[2].x, codeInfo.position[2].y), new System.Drawing.Point(codeInfo.position[3].x, codeInfo.position[3].y)
                            }
                        });
                    }
                }

                // 提取 JPEG 图像
                Bitmap bitmap = null;
                // Only JPEG payloads are decoded; for other formats or an empty buffer the event
                // carries a null Image.
                if (frameInfo.imageDataLen > 0 && frameInfo.imageData != IntPtr.Zero)
                {
                    if (frameInfo.isJpeg)
                    {
                        byte[] imgBytes = new byte[frameInfo.imageDataLen];
                        Marshal.Copy(frameInfo.imageData, imgBytes, 0, (int)frameInfo.imageDataLen);
                        using (var ms = new MemoryStream(imgBytes))
                        {
                            // 流关闭后 Bitmap 仍需可用，因此深拷贝
                            using (var streamBitmap = new Bitmap(ms))
                            {
                                // Subscribers receive this copy, and nothing in this class
                                // disposes it.
                                bitmap = new Bitmap(streamBitmap);
                            }
                        }
                    }
                }

                // 触发事件
                OnBarcodeRead(new BarcodeEventArgs(this.SN, barcodes, bitmap));
            }
            catch (Exception)
            {
                // 同样需要屏蔽回调中的异常
            }
        }

        public override void Dispose()
        {
            // Close runs first so the native device and the callback handle are released before
            // base cleanup.
            Close();
            base.Dispose();
        }
    }
}
