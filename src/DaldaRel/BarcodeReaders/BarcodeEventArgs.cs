using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace DaldaRel.BarcodeReaders
{
    /// <summary>
    /// 条码信息类
    /// </summary>
    public class BarcodeInfo
    {
        /// <summary>
        /// 条码解码后的文本内容
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// 条码在图像中的四个顶点坐标
        /// </summary>
        public Point[] Points { get; set; }
    }

    /// <summary>
    /// 条码读取成功事件参数
    /// </summary>
    public class BarcodeEventArgs : EventArgs
    {
        /// <summary>
        /// 相机序列号
        /// </summary>
        public string SN { get; set; }

        /// <summary>
        /// 读取出的条码信息列表
        /// </summary>
        public List<string> Barcodes { get => BarcodeInfos.Select(x => x.Text).ToList(); }

        /// <summary>
        /// 图像
        /// </summary>
        public Bitmap Image { get; set; }

        /// <summary>
        /// 是否成功
        /// </summary>
        public bool IsSuccess { get => BarcodeInfos.Count > 0; }

        /// <summary>
        /// 条码信息列表
        /// </summary>
        public List<BarcodeInfo> BarcodeInfos { get; set; } = new List<BarcodeInfo>();

        /// <summary>
        /// Barcodes and IsSuccess are computed from BarcodeInfos on every read, so passing a null
        /// list makes both throw; an empty list gives IsSuccess false.
        /// </summary>
        public BarcodeEventArgs(string sn, List<BarcodeInfo> barcodeInfos, Bitmap image = null)
        {
            this.SN = sn;
            // The list is stored as given, not copied, so later changes by the caller show through
            // Barcodes and IsSuccess.
            this.BarcodeInfos = barcodeInfos;
            this.Image = image;
        }
    }
}
