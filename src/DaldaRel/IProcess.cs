/*
 * Defines the abstract base for one processing step. Each instance carries its outcome (Msg,
 * Result, RunTime), its parameters, a record, and input and output images, while subclasses supply
 * initialization, running, loading, saving, cloning and disposal. The static members hold state
 * that every step shares: a table from display names to type names, lists of communicators and
 * cameras, and concurrent dictionaries of fixtures, calibration maps and global variables keyed by
 * string. The static constructor sets the server flag before any of this is first touched.
 */
using System.Collections.Concurrent;
using DaldaRel.Alogrithms;
using DaldaRel.Alogrithms.Halcon;
using DaldaRel.Cameras;
using DaldaRel.Communicators;

namespace DaldaRel
{
    /// <summary>
    /// 基本处理单元
    /// </summary>
    public abstract class IProcess : IDisposable, ICloneable
    {
        public static System.Reflection.Assembly GetExecutingAssembly() { return System.Reflection.Assembly.GetExecutingAssembly(); }
        /// <summary>
        /// The default message is a success text, which matches Result starting as true.
        /// </summary>
        public string Msg = "运行成功";
        public bool Result = true;
        public double RunTime = 0;
        public double MaxTimeOut = 2000;
        public string strProcessName = string.Empty;
        /// <summary>
        /// Holds a full type name as a string; the base default names IProcess itself.
        /// </summary>
        public string strProcessClass = "DaldaRel.IProcess";
        public ProcessParams Params = new ProcessParams();
        public ObjectRecord Record = new ObjectRecord(null);
        public object InputImage;
        public object OutputImage;
        /// <summary>
        /// Keys are display names, grouped by the inline comments into input, communication,
        /// vision, output, custom algorithms and flow control. Values are fully qualified type
        /// names and are not unique: the script, branch and multi-branch entries all map to
        /// ScriptTool.
        /// </summary>
        public static Dictionary<string, string> dicProcesses = new Dictionary<string, string>()
        {
            //输入
            { "相机取图", "DaldaRel.Cameras.CameraConfig" },

            //通讯
            { "通讯测试", "DaldaRel.Communicators.CommunicatorConfig" },
            { "T306通讯", "DaldaRel.Communicators.T306CommandTool" },
            { "ModbusRTU", "DaldaRel.Processes.ModbusRTUMasterTool" },
            { "ModbusTCP", "DaldaRel.Processes.ModbusTCPMasterTool" },

            //视觉算子
            { "Halcon2D_模板匹配工具", "DaldaRel.Alogrithms.Halcon.HFindModelTool" },
            { "Halcon2D_多模板匹配工具", "DaldaRel.Alogrithms.Halcon.HFindMultiModelTool" },
            { "Halcon2D_斑点工具", "DaldaRel.Alogrithms.Halcon.HBlobTool" },
            { "Halcon2D_读码工具", "DaldaRel.Alogrithms.Halcon.HFindCode2dTool" },
            { "Halcon2D_找线工具", "DaldaRel.Alogrithms.Halcon.HFindLineTool" },
            { "Halcon2D_找弧工具", "DaldaRel.Alogrithms.Halcon.HFindEllipseTool" },
            { "Halcon2D_图像增强工具", "DaldaRel.Alogrithms.Halcon.HImageEnhancementTool" },
            { "语义分割工具", "DaldaRel.Alogrithms.BigModel.Segment.SegmentTool" },
            { "单图像处理工具", "DaldaRel.Alogrithms.OneImageConvertTool" },
            { "点云转换工具", "DaldaRel.Alogrithms.PointsCloudConvertTool" },
            { "畸变矫正工具", "DaldaRel.Alogrithms.Halcon.HCaltabTool" },
            { "OpenCvSharp_模板匹配工具", "DaldaRel.Alogrithms.OpenCvSharp.FindModelTool" },
            { "OpenCvSharp_斑点工具", "DaldaRel.Alogrithms.OpenCvSharp.BlobTool" },
            { "OpenCvSharp_找线工具", "DaldaRel.Alogrithms.OpenCvSharp.FindLineTool" },
            { "Z读码工具", "DaldaRel.Alogrithms.FindCode2dTool" },

            //结果输出
            { "创建绘制工具", "DaldaRel.Processes.RecordTool" },

            //自定义算法
            { "创建固定跟随", "DaldaRel.Alogrithms.CreateFixtureTool" },
            { "创建线段工具", "DaldaRel.Alogrithms.CreateSegmentTool" },
            { "创建垂线工具", "DaldaRel.Alogrithms.CreateVerticalTool" },
            { "线线交点工具", "DaldaRel.Alogrithms.IntersectionLine2Tool" },
            { "轮胎计数", "DaldaRel.Processes.TyreCounterProcess" },
            { "脚本", "DaldaRel.Processes.ScriptTool" },

            //流程控制
            { "延时", "DaldaRel.Processes.DelayTime" },
            { "分支", "DaldaRel.Processes.ScriptTool" },
            { "多分支", "DaldaRel.Processes.ScriptTool" },
        };
        public static bool _isRunningVisionProServer = false;
        /// <summary>
        /// These static lists are shared by all instances and are plain List objects, unlike the
        /// concurrent dictionaries below.
        /// </summary>
        public static List<BaseCommunicator> lstCommunicators = new List<BaseCommunicator>();
        public static List<BaseCamera> lstCameras = new List<BaseCamera>();
        /// <summary>
        /// Fixtures are keyed by name and readable from any step, and ConcurrentDictionary allows
        /// access from several threads.
        /// </summary>
        public static ConcurrentDictionary<string, Fixture> dicFixtures = new ConcurrentDictionary<string, Fixture>();
        public static ConcurrentDictionary<string, HCaltabMap> dicHCaltabMaps = new ConcurrentDictionary<string, HCaltabMap>();
        public static ConcurrentDictionary<string, object> dicGlobalVars = new ConcurrentDictionary<string, object>();
        public bool bCompleted = false;

        /// <summary>
        /// Runs once, before the first instance is created or any static member is used, so the
        /// flag reads true from then on.
        /// </summary>
        static IProcess()
        {
            _isRunningVisionProServer = true;
        }

        /// <summary>
        /// 初始化运行参数
        /// </summary>
        public abstract void InitRunParams();

        /// <summary>
        /// 运行
        /// </summary>
        /// <returns></returns>
        public abstract bool Run();

        /// <summary>
        /// 读取文件
        /// </summary>
        /// <param name="fullPath"></param>
        /// <returns></returns>
        public abstract bool Load(string fullPath);

        /// <summary>
        /// 保存路径
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public abstract bool Save(string filePath);

        /// <summary>
        /// 拷贝算法
        /// </summary>
        /// <returns></returns>
        public abstract object Clone();

        /// <summary>
        /// 释放对象
        /// </summary>
        public abstract void Dispose();
    }
}
