using System;
using System.Collections.Generic;

namespace DaldaRel.BarcodeReaders
{
    /// <summary>
    /// Readers are disposable. Open takes a serial number of the kind GetDeviceList returns.
    /// SoftTrigger only yields a read once SetTriggerMode(true) has been applied.
    /// </summary>
    public interface IBarcodeReader : IDisposable
    {
        /// <summary>
        /// Subscribe before StartGrabbing. Raising a C# event with no handlers does nothing, so an
        /// early read would be lost.
        /// </summary>
        event EventHandler<BarcodeEventArgs> BarcodeRead;


        /// <summary>
        /// 枚举可用相机
        /// </summary>
        /// <returns></returns>
        List<string> GetDeviceList();

        /// <summary>
        /// 创建相机句柄，打开相机
        /// </summary>
        /// <param name="sn">设备序列号</param>
        /// <returns></returns>
        bool Open(string sn);

        /// <summary>
        /// 断开与相机的连接, 释放资源
        /// </summary>
        /// <returns></returns>
        bool Close();

        /// <summary>
        /// 开启采集
        /// </summary>
        /// <returns></returns>
        bool StartGrabbing();

        /// <summary>
        /// 停止采集
        /// </summary>
        /// <returns></returns>
        bool StopGrabbing();



        /// <summary>
        /// 软触发一次(触发模式是On并且触发源是软，才可以触发相机出图)
        /// </summary>
        /// <returns></returns>
        bool SoftTrigger();


        /// <summary>
        /// 设置触发模式是软件，不等待硬触发信号直接出图。
        /// </summary>
        /// <returns></returns>
        bool SetTriggerMode(bool isSoftware);


        // ch:是否已打开设备 | en:Whether The Device Is Opened
        bool IsConnected { get; }

        // ch:是否已进入采集状态 | en:Whether The Device Is Started
        bool IsGrabbing { get; }

        // 相机品牌
        BarcodeReaderBrand Brand { get; }


    }
}
