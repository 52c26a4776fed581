/*
 * An editor panel for a fixture tool. It shows the X, Y, Phi and Name inputs, an ROI drawn on the
 * input image, and the run result drawn over the image in a second tab. LoadParas copies the
 * subject's stored inputs and ROI into the controls. UpdataInputs copies them back, storing the
 * drawn ROI relative to Subject.Params.Fixture by subtracting its X, Y and, for a rectangle, Phi.
 * LoadParas adds those offsets back for display. btnRun_Click calls Run, times it and then
 * refreshes the status strip and result image on the UI thread, and saving calls UpdataInputs
 * first.
 */
using HalconDotNet;
using LB_VisionControls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace DaldaRel.Alogrithms
{
    /// <summary>
    /// Subject is the CreateFixtureTool being edited; the image window controls, InputImage, Msg,
    /// Run and lblMsgToolTip are used from the base TAlgorithmEdit.
    /// </summary>
    public class CreateFixtureToolEdit : TAlgorithmEdit
    {
        private TableLayoutPanel tablePanelParas;
        private Panel pnlInputImage;
        private ToolStrip TopToolStrip;
        private ToolStripButton btnRun;
        private StatusStrip BtmStatusStrip;
        private ToolStripStatusLabel lblResult;
        private ToolStripStatusLabel lblMsg;
        private TableLayoutPanel MainTableLayoutPanel;
        private ToolStripButton btnLoadImage;
        private TabControl parasTabControl;
        private TabPage tabPage1;
        private TabPage tabPage2;
        private TableLayoutPanel tableLayoutResults;
        private Label label5;
        private Label label6;
        private Label label7;
        private Label label8;
        /// <summary>
        /// Holds the angle in radians, as its label says; like X and Y it is created disabled, so
        /// its text comes from LoadParas.
        /// </summary>
        private TextBox dtxtPhi;
        private Label label9;
        private TabPage tabPage5;
        private TabControl imgTabControl;
        private TabPage tabPageInputImage;
        private TabPage tabPageRecordImage;
        private ToolStripButton btnSaveParas;
        private ToolStripButton btnLoadParas;
        private Panel pnlRecordImage;
        private TableLayoutPanel tableLayoutPanel1;
        private ComboBox cmbTypeRoi;
        /// <summary>
        /// Toggles ROI drawing in the input window; LoadParas flips it programmatically, so its
        /// handler also runs during loading.
        /// </summary>
        private CheckBox ckbDrawRoi;
        private Label label1;
        private TextBox dtxtX;
        private Label label2;
        private TextBox dtxtY;
        private Label label3;
        private Label label4;
        private TextBox dtxtName;
        private Label label18;
        private ToolStripStatusLabel lblRunTime;

        /// <summary>
        /// InitializeComponent never assigns this container, so it stays null and Dispose skips it.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// Passing null creates a default CreateFixtureTool, so Subject is never null after
        /// construction; Dock is set before the child controls are built.
        /// </summary>
        public CreateFixtureToolEdit(CreateFixtureTool subject = null)
        {
            if (subject != null && subject is CreateFixtureTool)
            {
                Subject = subject;
            }
            else
            {
                Subject = new CreateFixtureTool();
            }
            Dock = DockStyle.Fill;
            InitializeComponent();
        }

        /// <summary>
        /// Runs after InitializeComponent, so the designer panels already exist to host the two
        /// image windows, which are docked to fill them.
        /// </summary>
        private void CreateFixtureToolEdit_Load(object sender, EventArgs e)
        {
            pnlInputImage.Controls.Add(inputImageHSmartWindowControl);
            inputImageHSmartWindowControl.Dock = DockStyle.Fill;
            pnlRecordImage.Controls.Add(recordImageHSmartWindowControl);
            recordImageHSmartWindowControl.Dock = DockStyle.Fill;

            // ROI
            foreach (var item in System.Enum.GetValues(typeof(RoiType)))
            {
                cmbTypeRoi.Items.Add(item.ToString());
            }
            // None is the starting choice; LoadParas switches it to Rect2 or Circle when the
            // subject holds one of those ROIs.
            cmbTypeRoi.Text = RoiType.None.ToString();
            // 加载参数
            LoadParas();

            // LoadParas posted its work with BeginInvoke, so these status lines are set before the
            // controls are filled from the subject.
            if (Subject.Result)
            {
                lblResult.BackColor = System.Drawing.Color.Green;
                lblResult.Text = "True";
            }
            else
            {
                lblResult.BackColor = System.Drawing.Color.Red;
                lblResult.Text = "False";
            }

            // The label shows at most 50 characters, so a 70-character message shows its first 50,
            // while the tooltip on the status strip carries the full text.
            lblMsg.Text = Msg.Length > 50 ? Msg.Substring(0, 50) : Msg;
            lblMsgToolTip.SetToolTip(BtmStatusStrip, Msg);
            lblRunTime.Text = $"{Subject.RunTime}ms";
        }

        /// <summary>
        /// Copies the controls into Subject.Params. Text that does not parse as a double keeps the
        /// stored value, so typing "abc" for X leaves the previous X unchanged. Name is copied as
        /// typed.
        /// </summary>
        public override void UpdataInputs()
        {
            // X, Y, Phi
            double outValue = 0;
            Subject.Params.Inputs["X"] = double.TryParse(dtxtX.Text, out outValue) ? outValue : Subject.Params.Inputs["X"];
            Subject.Params.Inputs["Y"] = double.TryParse(dtxtY.Text, out outValue) ? outValue : Subject.Params.Inputs["Y"];
            Subject.Params.Inputs["Phi"] = double.TryParse(dtxtPhi.Text, out outValue) ? outValue : Subject.Params.Inputs["Phi"];
            Subject.Params.Inputs["Name"] = Convert.ToString(dtxtName.Text);
            // ROI
            switch (inputImageHSmartWindowControl.oRoi?.GetType())
            {
                // A rectangle drawn at X 300, Y 200, Phi 0.5 with the fixture at 100, 50, 0.2 is
                // stored as 200, 150, 0.3, with width and height unchanged.
                case Type t when t == typeof(HRectangle2):
                    HRectangle2 hRectangle2 = (HRectangle2)inputImageHSmartWindowControl.oRoi;
                    Subject.Params.ROI = new HRectangle2(hRectangle2.X - Subject.Params.Fixture.X, hRectangle2.Y - Subject.Params.Fixture.Y, hRectangle2.Phi - Subject.Params.Fixture.Phi, hRectangle2.Width, hRectangle2.Height);
                    break;
                // Only the centre moves by the fixture X and Y; the radius is kept and the
                // fixture's Phi is not applied.
                case Type t when t == typeof(HCircle):
                    HCircle hCircle = (HCircle)inputImageHSmartWindowControl.oRoi;
                    Subject.Params.ROI = new HCircle(hCircle.X - Subject.Params.Fixture.X, hCircle.Y - Subject.Params.Fixture.Y, hCircle.Radius);
                    break;
                // Both endpoints move by the fixture X and Y; the fixture's Phi is not applied.
                case Type t when t == typeof(HSegment):
                    HSegment hSegment = (HSegment)inputImageHSmartWindowControl.oRoi;
                    Subject.Params.ROI = new HSegment(hSegment.StartX - Subject.Params.Fixture.X, hSegment.StartY - Subject.Params.Fixture.Y, hSegment.EndX - Subject.Params.Fixture.X, hSegment.EndY - Subject.Params.Fixture.Y);
                    break;
                // When no ROI is drawn, or its type is none of the three shapes, an empty ROI is
                // stored.
                default:
                    Subject.Params.ROI = new ROI();
                    break;
            }
        }

        /// <summary>
        /// The work is posted with BeginInvoke so it runs on the UI thread once the current message
        /// is handled. BeginInvoke needs the window handle, which exists when the Load event fires.
        /// </summary>
        public override void LoadParas()
        {

            BeginInvoke(() =>
            {
                double inX = 0;
                double inY = 0;
                double inPhi = 0;
                string inName = string.Empty;
                // Inputs may hold lists of doubles, whose first element is used, or plain doubles.
                // With neither, X, Y and Phi are shown as 0.
                if (Subject.Params.Inputs["X"] is List<double> && (Subject.Params.Inputs["X"] as List<double>).Count > 0)
                {
                    inX = (Subject.Params.Inputs["X"] as List<double>)[0];
                    inY = (Subject.Params.Inputs["Y"] as List<double>)[0];
                    inPhi = (Subject.Params.Inputs["Phi"] as List<double>)[0];
                    inName = (string)Subject.Params.Inputs["Name"];
                }
                else if (Subject.Params.Inputs.ContainsKey("X") && Subject.Params.Inputs["X"] is double)
                {
                    inX = (double)Subject.Params.Inputs["X"];
                    inY = (double)Subject.Params.Inputs["Y"];
                    inPhi = (double)Subject.Params.Inputs["Phi"];
                    inName = (string)Subject.Params.Inputs["Name"];
                }
                dtxtX.Text = inX.ToString();
                dtxtY.Text = inY.ToString();
                dtxtPhi.Text = inPhi.ToString();
                // The name box is filled from the stored Name value's ToString, not from inName.
                dtxtName.Text = Subject.Params.Inputs["Name"].ToString();

                // 输入图像
                if (Subject.InputImage is HObject)
                {
                    // The window is updated only when the input image is an HObject; otherwise it
                    // keeps its current picture.
                    inputImageHSmartWindowControl.ShowHoImage((HObject)Subject.InputImage);
                }
                // ROI
                if (Subject.Params.ROI != null)
                {
                    // Only rectangles and circles set the combo box; any other ROI type hits the
                    // default branch and leaves the combo text unchanged.
                    switch (Subject.Params.ROI.GetType())
                    {
                        case Type t when t == typeof(HRectangle2):
                            cmbTypeRoi.Text = RoiType.Rect2.ToString();
                            break;
                        case Type t when t == typeof(HCircle):
                            cmbTypeRoi.Text = RoiType.Circle.ToString();
                            break;
                        default:
                            Debug.WriteLine("Unknown type.");
                            break;
                    }
                    // Checked is set to false and then true so that CheckedChanged fires even if
                    // the box was already checked. Setting it to its current value raises no
                    // event. The sleep blocks the UI thread for 50 ms. Unchecking discards the
                    // stored ROI, so the loaded ROI is put back afterwards.
                    if (cmbTypeRoi.Text.ToString() != RoiType.None.ToString())
                    {
                        ROI roi = Subject.Params.ROI;
                        ckbDrawRoi.Checked = false;
                        System.Threading.Thread.Sleep(50);
                        ckbDrawRoi.Checked = true;
                        Subject.Params.ROI = roi;
                    }
                }
                // 输入图像：ROI
                // Inverse of the subtraction in UpdataInputs: the stored ROI is relative to the
                // fixture, so it is drawn with the fixture's X, Y (and a rectangle's Phi) added.
                switch (Subject.Params.ROI?.GetType())
                {
                    case Type t when t == typeof(HRectangle2):
                        HRectangle2 hRectangle2 = (HRectangle2)Subject.Params.ROI;
                        inputImageHSmartWindowControl.oRoi = new HRectangle2(hRectangle2.X + Subject.Params.Fixture.X, hRectangle2.Y + Subject.Params.Fixture.Y, hRectangle2.Phi + Subject.Params.Fixture.Phi, hRectangle2.Width, hRectangle2.Height);
                        break;
                    case Type t when t == typeof(HCircle):
                        HCircle hCircle = (HCircle)Subject.Params.ROI;
                        inputImageHSmartWindowControl.oRoi = new HCircle(hCircle.X + Subject.Params.Fixture.X, hCircle.Y + Subject.Params.Fixture.Y, hCircle.Radius);
                        break;
                    case Type t when t == typeof(HSegment):
                        HSegment hSegment = (HSegment)Subject.Params.ROI;
                        inputImageHSmartWindowControl.oRoi = new HSegment(hSegment.StartX + Subject.Params.Fixture.X, hSegment.StartY + Subject.Params.Fixture.Y, hSegment.EndX + Subject.Params.Fixture.X, hSegment.EndY + Subject.Params.Fixture.Y);
                        break;
                    default:
                        // A null ROI, or one that is none of the three shapes, is given to the
                        // window unchanged.
                        inputImageHSmartWindowControl.oRoi = Subject.Params.ROI;
                        break;
                }
            });
        }

        /// <summary>
        /// Has no body; tableLayoutResults has no child controls to refresh.
        /// </summary>
        public override void UpdataOutputs()
        {
        }

        /// <summary>
        /// Calls Run directly and measures the call with DateTime.Now, then queues every display
        /// change with BeginInvoke.
        /// </summary>
        public override void btnRun_Click(object sender, EventArgs e)
        {
            if (Subject.InputImage != null)
            {
                // When the subject has no image, InputImage keeps what btnLoadImage_Click last
                // set.
                InputImage = Subject.InputImage;
            }
            var StartTime = System.DateTime.Now;
            Run();
            double runTime = (System.DateTime.Now - StartTime).TotalMilliseconds;

            // UI显示相关
            BeginInvoke(() =>
            {
                if (Subject.Result)
                {
                    lblResult.BackColor = System.Drawing.Color.Green;
                    lblResult.Text = "True";
                    recordImageHSmartWindowControl.SetColor("green"); // 设置字体颜色
                }
                else
                {
                    lblResult.BackColor = System.Drawing.Color.Red;
                    lblResult.Text = "False";
                    recordImageHSmartWindowControl.SetColor("red"); // 设置字体颜色
                }

                lblMsg.Text = Msg.Length > 50 ? Msg.Substring(0, 50) : Msg;
                lblMsgToolTip.SetToolTip(BtmStatusStrip, Msg);
                // The elapsed time of Run() alone, read before the callback waited in the queue.
                lblRunTime.Text = $"{runTime}ms";

                UpdataOutputs();
                // The result tab is brought forward before the image and records are drawn into
                // its window.
                imgTabControl.SelectedTab = tabPageRecordImage;

                // 结果图像
                if (Subject.InputImage != null && Subject.InputImage is HObject)
                {
                    HOperatorSet.GetImageSize((HObject)Subject.InputImage, out HTuple Width, out HTuple Height);
                    recordImageHSmartWindowControl.ShowHoImage((HObject)Subject.InputImage);
                }

                // MsgRecord is tested before ObjectRecord. Both draw their OK object with true and
                // their NG object with false. For a MsgRecord, message i is placed at Column[i],
                // Row[i] and marked as passing when Result[i] is 1, so Result, Column and Row need
                // at least Msg.Length entries.
                if (Subject.Record != null && Subject.Record is MsgRecord mobjs)
                {
                    // 单一目标
                    recordImageHSmartWindowControl.DispObj(mobjs.RecordObject_OK, true);
                    recordImageHSmartWindowControl.DispObj(mobjs.RecordObject_NG, false);
                    // 多目标
                    for (int i = 0; i < mobjs.Msg.Length; i++)
                        recordImageHSmartWindowControl.ShowMsg((string)mobjs.Msg[i], (int)mobjs.Result[i] == 1, (double)mobjs.Column[i], (double)mobjs.Row[i]);
                }
                else if (Subject.Record != null && Subject.Record is ObjectRecord objs) // 单个物体
                {
                    recordImageHSmartWindowControl.DispObj(objs.RecordObject_OK, true);
                    recordImageHSmartWindowControl.DispObj(objs.RecordObject_NG, false);
                }
                // Forces a full garbage collection after each result display.
                GC.Collect();
            });
        }

        /// <summary>
        /// Reads the first selected file with HALCON ReadImage and stores a single-channel image in
        /// InputImage.
        /// </summary>
        public override void btnLoadImage_Click(object sender, EventArgs e)
        {
            var openFileDialog = new OpenFileDialog();
            openFileDialog.Multiselect = false;
            openFileDialog.Filter = "Image Files (*.png;*.jpg;*.jpeg;*.bmp)|*.png;*.jpg;*.jpeg;*.bmp|All Files (*.*)|*.*";
            var result = openFileDialog.ShowDialog();
            if (result == DialogResult.OK)
            {
                var fileNames = openFileDialog.FileNames;
                if (fileNames.Length != 0)
                {
                    HOperatorSet.ReadImage(out HObject ho_Image, fileNames[0]);
                    using (HDevDisposeHelper dh = new HDevDisposeHelper())
                    {
                        HOperatorSet.CountChannels(ho_Image, out HTuple Channel);
                        // Any image with other than one channel is converted to gray. A
                        // four-channel image is split, its first three channels are recombined and
                        // the fourth is dropped, then Rgb1ToGray makes one channel. Each replaced
                        // HObject is disposed.
                        if (Channel.TupleInt() != 1)
                        {
                            if (Channel.TupleInt() == 4)
                            {
                                HOperatorSet.Decompose4(ho_Image, out HObject img1, out HObject img2, out HObject img3, out HObject img4);
                                ho_Image.Dispose();
                                HOperatorSet.Compose3(img1, img2, img3, out ho_Image);
                                img1.Dispose(); img2.Dispose(); img3.Dispose(); img4.Dispose();
                            }
                            // ho_Color keeps the colour image so it can be disposed once ho_Image
                            // holds the gray result.
                            HObject ho_Color = ho_Image;
                            HOperatorSet.Rgb1ToGray(ho_Color, out ho_Image);
                            ho_Color.Dispose();
                            // The notice is queued, so it shows after this handler returns.
                            BeginInvoke(() =>
                            {
                                lblMsg.Text = "导入图片非灰度图,自动转换为灰度图";
                            });
                        }
                        // The input tab is brought forward so the loaded image is in view.
                        InputImage = ho_Image;
                        imgTabControl.SelectedTab = tabPageInputImage;
                    }
                }
            }
        }

        /// <summary>
        /// UpdataInputs runs first, even if the dialog is cancelled, so the saved parameters match
        /// the controls, including the fixture-relative ROI.
        /// </summary>
        public override void btnSaveParas_Click(object sender, EventArgs e)
        {
            UpdataInputs();
            using (SaveFileDialog saveFileDialog = new SaveFileDialog())
            {
                saveFileDialog.Title = "保存文件";
                saveFileDialog.InitialDirectory = Application.StartupPath;
                saveFileDialog.Filter = "文本文件 (*.json)|*.json|所有文件 (*.*)|*.*";
                // The suggested name comes from the current process name, for example
                // Fixture1.json when strProcessName is Fixture1.
                saveFileDialog.FileName = $"{Subject.strProcessName}.json";
                // 显示对话框并检查用户是否选择了文件
                if (saveFileDialog.ShowDialog() == DialogResult.OK)
                {
                    string filePath = saveFileDialog.FileName;

                    Debug.WriteLine("选择的文件路径是: " + filePath);
                    // Choosing Fix2.json in a folder sets strProcessName to Fix2, and Save
                    // receives only that folder.
                    Subject.strProcessName = Path.GetFileNameWithoutExtension(filePath);
                    Subject.Save(Path.GetDirectoryName(filePath));
                }
            }
        }

        /// <summary>
        /// Checking turns on drawing and shows the input tab. Unchecking turns off drawing and
        /// stores an empty ROI, while the window's oRoi is left as it was.
        /// </summary>
        public override void ckbDrawRoi_CheckedChanged(object sender, EventArgs e)
        {
            if (ckbDrawRoi.Checked)
            {
                inputImageHSmartWindowControl.bAollowDraw = true;
                imgTabControl.SelectedTab = tabPageInputImage;
            }
            else
            {
                inputImageHSmartWindowControl.bAollowDraw = false;
                Subject.Params.ROI = new ROI();
            }
        }

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // base.Dispose runs whether or not disposing is true, so the base control releases its
            // own resources either way.
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary>
        /// Builds a toolbar with Run, Load Image, Save and Load Parameters buttons, a 40/60 split
        /// between the parameter tabs and the image tabs, and a status strip. The X, Y and Phi
        /// boxes, the ROI checkbox and the ROI combo are created disabled, leaving Name, which
        /// defaults to Fixture1, as the editable input box.
        /// </summary>
        private void InitializeComponent()
        {
            tablePanelParas = new TableLayoutPanel();
            label1 = new Label();
            dtxtX = new TextBox();
            label2 = new Label();
            dtxtY = new TextBox();
            label3 = new Label();
            dtxtPhi = new TextBox();
            label4 = new Label();
            dtxtName = new TextBox();
            pnlInputImage = new Panel();
            TopToolStrip = new ToolStrip();
            btnRun = new ToolStripButton();
            btnLoadImage = new ToolStripButton();
            btnSaveParas = new ToolStripButton();
            btnLoadParas = new ToolStripButton();
            BtmStatusStrip = new StatusStrip();
            lblResult = new ToolStripStatusLabel();
            lblMsg = new ToolStripStatusLabel();
            lblRunTime = new ToolStripStatusLabel();
            MainTableLayoutPanel = new TableLayoutPanel();
            parasTabControl = new TabControl();
            tabPage1 = new TabPage();
            tabPage5 = new TabPage();
            tableLayoutPanel1 = new TableLayoutPanel();
            ckbDrawRoi = new CheckBox();
            cmbTypeRoi = new ComboBox();
            tabPage2 = new TabPage();
            tableLayoutResults = new TableLayoutPanel();
            imgTabControl = new TabControl();
            tabPageInputImage = new TabPage();
            tabPageRecordImage = new TabPage();
            pnlRecordImage = new Panel();
            tablePanelParas.SuspendLayout();
            TopToolStrip.SuspendLayout();
            BtmStatusStrip.SuspendLayout();
            MainTableLayoutPanel.SuspendLayout();
            parasTabControl.SuspendLayout();
            tabPage1.SuspendLayout();
            tabPage5.SuspendLayout();
            tableLayoutPanel1.SuspendLayout();
            tabPage2.SuspendLayout();
            imgTabControl.SuspendLayout();
            tabPageInputImage.SuspendLayout();
            tabPageRecordImage.SuspendLayout();
            SuspendLayout();
            // 
            // tablePanelParas
            // 
            tablePanelParas.ColumnCount = 4;
            tablePanelParas.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 120F));
            tablePanelParas.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            tablePanelParas.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 120F));
            tablePanelParas.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            tablePanelParas.Controls.Add(label1, 0, 0);
            tablePanelParas.Controls.Add(dtxtX, 1, 0);
            tablePanelParas.Controls.Add(label2, 2, 0);
            tablePanelParas.Controls.Add(dtxtY, 3, 0);
            tablePanelParas.Controls.Add(label3, 0, 1);
            tablePanelParas.Controls.Add(dtxtPhi, 1, 1);
            tablePanelParas.Controls.Add(label4, 2, 1);
            tablePanelParas.Controls.Add(dtxtName, 3, 1);
            tablePanelParas.Dock = DockStyle.Fill;
            tablePanelParas.Location = new System.Drawing.Point(3, 3);
            tablePanelParas.Margin = new Padding(2, 3, 2, 3);
            tablePanelParas.Name = "tablePanelParas";
            tablePanelParas.RowCount = 10;
            tablePanelParas.RowStyles.Add(new RowStyle(SizeType.Percent, 10F));
            tablePanelParas.RowStyles.Add(new RowStyle(SizeType.Percent, 10.000001F));
            tablePanelParas.RowStyles.Add(new RowStyle(SizeType.Percent, 10.000001F));
            tablePanelParas.RowStyles.Add(new RowStyle(SizeType.Percent, 10.000001F));
            tablePanelParas.RowStyles.Add(new RowStyle(SizeType.Percent, 10.000001F));
            tablePanelParas.RowStyles.Add(new RowStyle(SizeType.Percent, 10.000001F));
            tablePanelParas.RowStyles.Add(new RowStyle(SizeType.Percent, 10.000001F));
            tablePanelParas.RowStyles.Add(new RowStyle(SizeType.Percent, 10.000001F));
            tablePanelParas.RowStyles.Add(new RowStyle(SizeType.Percent, 10.000001F));
            tablePanelParas.RowStyles.Add(new RowStyle(SizeType.Percent, 10F));
            tablePanelParas.Size = new System.Drawing.Size(397, 510);
            tablePanelParas.TabIndex = 0;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Dock = DockStyle.Fill;
            label1.Location = new System.Drawing.Point(2, 0);
            label1.Margin = new Padding(2, 0, 2, 0);
            label1.MaximumSize = new System.Drawing.Size(0, 28);
            label1.MinimumSize = new System.Drawing.Size(0, 28);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(116, 28);
            label1.TabIndex = 0;
            label1.Text = "横坐标X";
            label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // dtxtX
            // 
            dtxtX.Enabled = false;
            dtxtX.Location = new System.Drawing.Point(122, 3);
            dtxtX.Margin = new Padding(2, 3, 2, 3);
            dtxtX.Name = "dtxtX";
            dtxtX.Size = new System.Drawing.Size(74, 23);
            dtxtX.TabIndex = 5;
            dtxtX.Text = "0";
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Dock = DockStyle.Fill;
            label2.Location = new System.Drawing.Point(200, 0);
            label2.Margin = new Padding(2, 0, 2, 0);
            label2.MaximumSize = new System.Drawing.Size(0, 28);
            label2.MinimumSize = new System.Drawing.Size(0, 28);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(116, 28);
            label2.TabIndex = 1;
            label2.Text = "纵坐标Y";
            label2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // dtxtY
            // 
            dtxtY.Enabled = false;
            dtxtY.Location = new System.Drawing.Point(320, 3);
            dtxtY.Margin = new Padding(2, 3, 2, 3);
            dtxtY.Name = "dtxtY";
            dtxtY.Size = new System.Drawing.Size(75, 23);
            dtxtY.TabIndex = 6;
            dtxtY.Text = "0";
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Dock = DockStyle.Fill;
            label3.Location = new System.Drawing.Point(2, 51);
            label3.Margin = new Padding(2, 0, 2, 0);
            label3.MaximumSize = new System.Drawing.Size(0, 28);
            label3.MinimumSize = new System.Drawing.Size(0, 28);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(116, 28);
            label3.TabIndex = 2;
            label3.Text = "弧度Phi";
            label3.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // dtxtPhi
            // 
            dtxtPhi.Enabled = false;
            dtxtPhi.Location = new System.Drawing.Point(122, 54);
            dtxtPhi.Margin = new Padding(2, 3, 2, 3);
            dtxtPhi.Name = "dtxtPhi";
            dtxtPhi.Size = new System.Drawing.Size(74, 23);
            dtxtPhi.TabIndex = 7;
            dtxtPhi.Text = "0";
            // 
            // label4
            // 
            label4.AutoSize = true;
            label4.Dock = DockStyle.Fill;
            label4.Location = new System.Drawing.Point(200, 51);
            label4.Margin = new Padding(2, 0, 2, 0);
            label4.MaximumSize = new System.Drawing.Size(0, 28);
            label4.MinimumSize = new System.Drawing.Size(0, 28);
            label4.Name = "label4";
            label4.Size = new System.Drawing.Size(116, 28);
            label4.TabIndex = 3;
            label4.Text = "名称Name";
            label4.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // dtxtName
            // 
            dtxtName.Location = new System.Drawing.Point(320, 54);
            dtxtName.Margin = new Padding(2, 3, 2, 3);
            dtxtName.Name = "dtxtName";
            dtxtName.Size = new System.Drawing.Size(75, 23);
            dtxtName.TabIndex = 8;
            dtxtName.Text = "Fixture1";
            // 
            // pnlInputImage
            // 
            pnlInputImage.Dock = DockStyle.Fill;
            pnlInputImage.Location = new System.Drawing.Point(3, 3);
            pnlInputImage.Margin = new Padding(4, 4, 4, 4);
            pnlInputImage.Name = "pnlInputImage";
            pnlInputImage.Size = new System.Drawing.Size(607, 510);
            pnlInputImage.TabIndex = 44;
            // 
            // TopToolStrip
            // 
            TopToolStrip.BackColor = System.Drawing.Color.FromArgb(32, 41, 50);
            TopToolStrip.Items.AddRange(new ToolStripItem[] { btnRun, btnLoadImage, btnSaveParas, btnLoadParas });
            TopToolStrip.Location = new System.Drawing.Point(0, 0);
            TopToolStrip.Name = "TopToolStrip";
            TopToolStrip.Size = new System.Drawing.Size(1044, 25);
            TopToolStrip.TabIndex = 45;
            TopToolStrip.Text = "toolStrip1";
            // 
            // btnRun
            // 
            btnRun.BackgroundImageLayout = ImageLayout.Zoom;
            btnRun.ForeColor = System.Drawing.Color.White;
            btnRun.ImageTransparentColor = System.Drawing.Color.Magenta;
            btnRun.Name = "btnRun";
            btnRun.Size = new System.Drawing.Size(36, 22);
            btnRun.Text = "运行";
            btnRun.Click += this.btnRun_Click;
            // 
            // btnLoadImage
            // 
            btnLoadImage.ForeColor = System.Drawing.Color.White;
            btnLoadImage.ImageTransparentColor = System.Drawing.Color.Magenta;
            btnLoadImage.Name = "btnLoadImage";
            btnLoadImage.Size = new System.Drawing.Size(36, 22);
            btnLoadImage.Text = "导图";
            btnLoadImage.Click += this.btnLoadImage_Click;
            // 
            // btnSaveParas
            // 
            btnSaveParas.ForeColor = System.Drawing.Color.White;
            btnSaveParas.ImageTransparentColor = System.Drawing.Color.Magenta;
            btnSaveParas.Name = "btnSaveParas";
            btnSaveParas.Size = new System.Drawing.Size(36, 22);
            btnSaveParas.Text = "保存";
            btnSaveParas.Click += this.btnSaveParas_Click;
            // 
            // btnLoadParas
            // 
            btnLoadParas.ForeColor = System.Drawing.Color.White;
            btnLoadParas.ImageTransparentColor = System.Drawing.Color.Magenta;
            btnLoadParas.Name = "btnLoadParas";
            btnLoadParas.Size = new System.Drawing.Size(36, 22);
            btnLoadParas.Text = "加载";
            btnLoadParas.Click += this.btnLoadParas_Click;
            // 
            // BtmStatusStrip
            // 
            BtmStatusStrip.BackColor = System.Drawing.Color.FromArgb(32, 41, 50);
            BtmStatusStrip.Items.AddRange(new ToolStripItem[] { lblResult, lblMsg, lblRunTime });
            BtmStatusStrip.Location = new System.Drawing.Point(0, 577);
            BtmStatusStrip.Name = "BtmStatusStrip";
            BtmStatusStrip.Size = new System.Drawing.Size(1044, 22);
            BtmStatusStrip.TabIndex = 46;
            BtmStatusStrip.Text = "statusStrip1";
            // 
            // lblResult
            // 
            lblResult.ForeColor = System.Drawing.Color.White;
            lblResult.Name = "lblResult";
            lblResult.Size = new System.Drawing.Size(34, 17);
            lblResult.Text = "True";
            // 
            // lblMsg
            // 
            lblMsg.ForeColor = System.Drawing.Color.White;
            lblMsg.Name = "lblMsg";
            lblMsg.Size = new System.Drawing.Size(56, 17);
            lblMsg.Text = "运行成功";
            // 
            // lblRunTime
            // 
            lblRunTime.ForeColor = System.Drawing.Color.White;
            lblRunTime.Name = "lblRunTime";
            lblRunTime.Size = new System.Drawing.Size(32, 17);
            lblRunTime.Text = "0ms";
            // 
            // MainTableLayoutPanel
            // 
            MainTableLayoutPanel.BackColor = System.Drawing.Color.FromArgb(32, 41, 50);
            MainTableLayoutPanel.ColumnCount = 2;
            MainTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 40F));
            MainTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 60F));
            MainTableLayoutPanel.Controls.Add(parasTabControl, 0, 0);
            MainTableLayoutPanel.Controls.Add(imgTabControl, 1, 0);
            MainTableLayoutPanel.Dock = DockStyle.Fill;
            MainTableLayoutPanel.ForeColor = System.Drawing.Color.White;
            MainTableLayoutPanel.Location = new System.Drawing.Point(0, 25);
            MainTableLayoutPanel.Name = "MainTableLayoutPanel";
            MainTableLayoutPanel.RowCount = 1;
            MainTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            MainTableLayoutPanel.Size = new System.Drawing.Size(1044, 552);
            MainTableLayoutPanel.TabIndex = 47;
            // 
            // parasTabControl
            // 
            parasTabControl.Controls.Add(tabPage1);
            parasTabControl.Controls.Add(tabPage5);
            parasTabControl.Controls.Add(tabPage2);
            parasTabControl.Dock = DockStyle.Fill;
            parasTabControl.Location = new System.Drawing.Point(3, 3);
            parasTabControl.Name = "parasTabControl";
            parasTabControl.SelectedIndex = 0;
            parasTabControl.Size = new System.Drawing.Size(411, 546);
            parasTabControl.TabIndex = 48;
            // 
            // tabPage1
            // 
            tabPage1.BackColor = System.Drawing.Color.FromArgb(32, 41, 50);
            tabPage1.Controls.Add(tablePanelParas);
            tabPage1.ForeColor = System.Drawing.Color.White;
            tabPage1.Location = new System.Drawing.Point(4, 26);
            tabPage1.Name = "tabPage1";
            tabPage1.Padding = new Padding(3);
            tabPage1.Size = new System.Drawing.Size(403, 516);
            tabPage1.TabIndex = 0;
            tabPage1.Text = "输入参数";
            // 
            // tabPage5
            // 
            tabPage5.BackColor = System.Drawing.Color.FromArgb(32, 41, 50);
            tabPage5.Controls.Add(tableLayoutPanel1);
            tabPage5.ForeColor = System.Drawing.Color.White;
            tabPage5.Location = new System.Drawing.Point(4, 26);
            tabPage5.Name = "tabPage5";
            tabPage5.Size = new System.Drawing.Size(403, 516);
            tabPage5.TabIndex = 2;
            tabPage5.Text = "运行参数";
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.ColumnCount = 2;
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 99.99999F));
            tableLayoutPanel1.Controls.Add(ckbDrawRoi, 0, 0);
            tableLayoutPanel1.Controls.Add(cmbTypeRoi, 1, 0);
            tableLayoutPanel1.Location = new System.Drawing.Point(3, 3);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 2;
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 18.98734F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 81.01266F));
            tableLayoutPanel1.Size = new System.Drawing.Size(152, 169);
            tableLayoutPanel1.TabIndex = 1;
            // 
            // ckbDrawRoi
            // 
            ckbDrawRoi.AutoSize = true;
            ckbDrawRoi.CheckAlign = System.Drawing.ContentAlignment.MiddleCenter;
            ckbDrawRoi.Dock = DockStyle.Fill;
            ckbDrawRoi.Enabled = false;
            ckbDrawRoi.Location = new System.Drawing.Point(3, 3);
            ckbDrawRoi.Name = "ckbDrawRoi";
            ckbDrawRoi.Size = new System.Drawing.Size(14, 26);
            ckbDrawRoi.TabIndex = 2;
            ckbDrawRoi.UseVisualStyleBackColor = true;
            ckbDrawRoi.CheckedChanged += this.ckbDrawRoi_CheckedChanged;
            // 
            // cmbTypeRoi
            // 
            cmbTypeRoi.Enabled = false;
            cmbTypeRoi.FormattingEnabled = true;
            cmbTypeRoi.Location = new System.Drawing.Point(23, 3);
            cmbTypeRoi.Name = "cmbTypeRoi";
            cmbTypeRoi.Size = new System.Drawing.Size(121, 25);
            cmbTypeRoi.TabIndex = 1;
            cmbTypeRoi.SelectedIndexChanged += this.cmbTypeRoi_SelectedIndexChanged;
            // 
            // tabPage2
            // 
            tabPage2.BackColor = System.Drawing.Color.FromArgb(32, 41, 50);
            tabPage2.Controls.Add(tableLayoutResults);
            tabPage2.ForeColor = System.Drawing.Color.White;
            tabPage2.Location = new System.Drawing.Point(4, 26);
            tabPage2.Name = "tabPage2";
            tabPage2.Padding = new Padding(3);
            tabPage2.Size = new System.Drawing.Size(403, 516);
            tabPage2.TabIndex = 1;
            tabPage2.Text = "输出结果";
            // 
            // tableLayoutResults
            // 
            tableLayoutResults.ColumnCount = 2;
            tableLayoutResults.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 100F));
            tableLayoutResults.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutResults.Dock = DockStyle.Fill;
            tableLayoutResults.Location = new System.Drawing.Point(3, 3);
            tableLayoutResults.Margin = new Padding(2, 3, 2, 3);
            tableLayoutResults.Name = "tableLayoutResults";
            tableLayoutResults.RowCount = 10;
            tableLayoutResults.RowStyles.Add(new RowStyle(SizeType.Percent, 10F));
            tableLayoutResults.RowStyles.Add(new RowStyle(SizeType.Percent, 10F));
            tableLayoutResults.RowStyles.Add(new RowStyle(SizeType.Percent, 10F));
            tableLayoutResults.RowStyles.Add(new RowStyle(SizeType.Percent, 10F));
            tableLayoutResults.RowStyles.Add(new RowStyle(SizeType.Percent, 10F));
            tableLayoutResults.RowStyles.Add(new RowStyle(SizeType.Percent, 10F));
            tableLayoutResults.RowStyles.Add(new RowStyle(SizeType.Percent, 10F));
            tableLayoutResults.RowStyles.Add(new RowStyle(SizeType.Percent, 10F));
            tableLayoutResults.RowStyles.Add(new RowStyle(SizeType.Percent, 10F));
            tableLayoutResults.RowStyles.Add(new RowStyle(SizeType.Percent, 10F));
            tableLayoutResults.Size = new System.Drawing.Size(397, 510);
            tableLayoutResults.TabIndex = 1;
            // 
            // imgTabControl
            // 
            imgTabControl.Controls.Add(tabPageInputImage);
            imgTabControl.Controls.Add(tabPageRecordImage);
            imgTabControl.Dock = DockStyle.Fill;
            imgTabControl.Location = new System.Drawing.Point(420, 3);
            imgTabControl.Name = "imgTabControl";
            imgTabControl.SelectedIndex = 0;
            imgTabControl.Size = new System.Drawing.Size(621, 546);
            imgTabControl.TabIndex = 49;
            // 
            // tabPageInputImage
            // 
            tabPageInputImage.BackColor = System.Drawing.Color.FromArgb(32, 41, 50);
            tabPageInputImage.Controls.Add(pnlInputImage);
            tabPageInputImage.ForeColor = System.Drawing.Color.White;
            tabPageInputImage.Location = new System.Drawing.Point(4, 26);
            tabPageInputImage.Name = "tabPageInputImage";
            tabPageInputImage.Padding = new Padding(3);
            tabPageInputImage.Size = new System.Drawing.Size(613, 516);
            tabPageInputImage.TabIndex = 0;
            tabPageInputImage.Text = "输入图像";
            // 
            // tabPageRecordImage
            // 
            tabPageRecordImage.BackColor = System.Drawing.Color.FromArgb(32, 41, 50);
            tabPageRecordImage.Controls.Add(pnlRecordImage);
            tabPageRecordImage.ForeColor = System.Drawing.Color.White;
            tabPageRecordImage.Location = new System.Drawing.Point(4, 26);
            tabPageRecordImage.Name = "tabPageRecordImage";
            tabPageRecordImage.Padding = new Padding(3);
            tabPageRecordImage.Size = new System.Drawing.Size(613, 516);
            tabPageRecordImage.TabIndex = 1;
            tabPageRecordImage.Text = "结果图像";
            // 
            // pnlRecordImage
            // 
            pnlRecordImage.Dock = DockStyle.Fill;
            pnlRecordImage.Location = new System.Drawing.Point(3, 3);
            pnlRecordImage.Margin = new Padding(4, 4, 4, 4);
            pnlRecordImage.Name = "pnlRecordImage";
            pnlRecordImage.Size = new System.Drawing.Size(607, 510);
            pnlRecordImage.TabIndex = 45;
            // 
            // CreateFixtureToolEdit
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(MainTableLayoutPanel);
            Controls.Add(BtmStatusStrip);
            Controls.Add(TopToolStrip);
            Margin = new Padding(2, 3, 2, 3);
            Name = "CreateFixtureToolEdit";
            Size = new System.Drawing.Size(1044, 599);
            Load += this.CreateFixtureToolEdit_Load;
            tablePanelParas.ResumeLayout(false);
            tablePanelParas.PerformLayout();
            TopToolStrip.ResumeLayout(false);
            TopToolStrip.PerformLayout();
            BtmStatusStrip.ResumeLayout(false);
            BtmStatusStrip.PerformLayout();
            MainTableLayoutPanel.ResumeLayout(false);
            parasTabControl.ResumeLayout(false);
            tabPage1.ResumeLayout(false);
            tabPage5.ResumeLayout(false);
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            tabPage2.ResumeLayout(false);
            imgTabControl.ResumeLayout(false);
            tabPageInputImage.ResumeLayout(false);
            tabPageRecordImage.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
