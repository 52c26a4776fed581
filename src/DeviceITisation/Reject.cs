namespace DeviceITisation
{
    /// <summary>
    /// Container whose E_CLASS holds the material attributes below. The other fields are plain text
    /// values.
    /// </summary>
    public   class REject
    {
        public string E_TXT_1 { get; set; }

        public string E_TXT_E { get; set; }

        public string E_TXT_OTHER { get; set; }

        /// <summary>
        /// This property is only filled when the source JSON has an E_CLASS object. Otherwise it
        /// stays null.
        /// </summary>
        public eClass E_CLASS { get; set; }
    }

    /// <summary>
    /// Material attribute set. The property names must match the JSON keys exactly, because they
    /// are mapped by name.
    /// </summary>
    public class eClass
    {
        /// <summary>
        /// 物料
        /// </summary>
        public string MATNR { get; set; }

        /// <summary>
        /// 单机or电视
        /// </summary>
        public string FL1 { get; set; }

        /// <summary>
        /// 屏尺寸
        /// </summary>
        public string FL2 { get; set; }

        /// <summary>
        /// 外观描述
        /// </summary>
        public string ZHMS { get; set; }

        /// <summary>
        /// 显像系列（例如麒麟）
        /// </summary>
        public string XHXL { get; set; }

        /// <summary>
        /// 色域
        /// </summary>
        public string ZN { get; set; }

        /// <summary>
        /// 机芯
        /// </summary>
        public string JX { get; set; }

        /// <summary>
        /// 整机机芯
        /// </summary>
        public string ZJX { get; set; }

        /// <summary>
        /// 芯片厂商
        /// </summary>
        public string ZCC { get; set; }

        /// <summary>
        /// 铂金模块
        /// </summary>
        public string PBM { get; set; }

        /// <summary>
        /// 背光类型
        /// </summary>
        public string BP { get; set; }

        /// <summary>
        /// 屏面板模块
        /// </summary>
        public string PMBM { get; set; }

        /// <summary>
        /// PRO（某个系列的名称，例如PRO，AUO M215H4-LE1）
        /// </summary>
        public string PRO { get; set; }
    }
}
