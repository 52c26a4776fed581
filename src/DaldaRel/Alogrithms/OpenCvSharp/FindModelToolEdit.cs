/*
 * Provides a WinForms editor for a FindModelTool. It docks four image displays, fills the ROI
 * type, fixture and model type lists, and mirrors the tool's parameters in text boxes. LoadParas
 * copies Subject.Params.Inputs into the boxes and draws the stored ROI on the input image, adding
 * the fixture offset back. UpdataInputs and UpdataRoi go the other way: they write box text into
 * Inputs and store the drawn ROI relative to the fixture. The tenth input box maps to ResultType
 * for MatchShape and to SubPixel for other model types, in both directions. Running the tool
 * refreshes the pass/fail label, the outputs and the record image, and saving always pushes the UI
 * into Subject first.
 */
using System;
using System.Windows.Forms;
using OpenCvSharp;

using static DaldaRel.Alogrithms.OpenCvSharp.FindModelTool;
using LB_VisionControls;
using System.Diagnostics;
using System.IO;
using Newtonsoft.Json.Linq;

namespace DaldaRel.Alogrithms.OpenCvSharp
{
    public partial class FindModelToolEdit : TAlgorithmEdit
    {
        private System.Windows.Forms.TableLayoutPanel tablePanelParas;
        protected System.Windows.Forms.Label lblInputParam1;
        protected System.Windows.Forms.Label lblInputParam2;
        protected System.Windows.Forms.Label lblInputParam3;
        protected System.Windows.Forms.Label lblInputParam4;
        protected System.Windows.Forms.TextBox dtxtInputParam1;
        protected System.Windows.Forms.TextBox dtxtInputParam2;
        protected System.Windows.Forms.TextBox dtxtInputParam3;
        protected System.Windows.Forms.TextBox dtxtInputParam4;

        private System.Windows.Forms.ToolStrip TopToolStrip;

        private System.Windows.Forms.ToolStripButton btnRun;
        protected System.Windows.Forms.StatusStrip BtmStatusStrip;
        private System.Windows.Forms.ToolStripStatusLabel lblResult;
        protected System.Windows.Forms.ToolStripStatusLabel lblMsg;
        private System.Windows.Forms.TableLayoutPanel MainTableLayoutPanel;
        private ToolStripButton btnLoadImage;
        protected TabControl parasTabControl;
        private TabPage tabPage1;
        private TabPage tabPage2;
        protected TabPage tabPageRunParas;
        private TabControl imgTabControl;
        private TabPage tabPageRecordImage;
        private ToolStripButton btnSaveParas;
        private ToolStripButton btnLoadParas;
        private Panel pnlRecordImage;
        protected Label lblInputParam5;
        protected Label lblInputParam6;
        protected Label lblInputParam7;
        protected Label lblInputParam8;
        protected Label lblInputParam9;
        protected Label lblInputParam10;
        protected Label lblInputParam11;
        protected Label lblInputParam12;
        protected TextBox dtxtInputParam12;
        protected TextBox dtxtInputParam11;
        protected TextBox dtxtInputParam10;
        protected TextBox dtxtInputParam9;
        protected TextBox dtxtInputParam8;
        protected TextBox dtxtInputParam7;
        protected TextBox dtxtInputParam6;
        protected TextBox dtxtInputParam5;
        private TabPage tabPageModelImage;
        private TabPage tabPage7;
        private TableLayoutPanel tableLayoutResults;
        private Label label5;
        private Label label6;
        private Label label7;
        private TextBox dtxtCenterX;
        private TextBox dtxtCenterY;
        private TextBox dtxtPhi;
        protected Label lblInputParam13;
        protected Label lblInputParam14;
        protected Label lblInputParam15;
        protected Label lblInputParam16;
        protected Label lblInputParam17;
        protected Label lblInputParam18;
        protected TextBox dtxtInputParam13;
        protected TextBox dtxtInputParam14;
        protected TextBox dtxtInputParam15;
        protected TextBox dtxtInputParam16;
        protected TextBox dtxtInputParam17;
        protected TextBox dtxtInputParam18;
        private TableLayoutPanel tableLayoutPanel2;
        protected Label lblModelParam1;
        protected TextBox dtxtModelParam1;
        protected Label lblModelParam2;
        protected TextBox dtxtModelParam2;
        protected Label lblModelParam3;
        protected TextBox dtxtModelParam3;
        protected Label lblModelParam4;
        protected TextBox dtxtModelParam4;
        protected Label lblModelParam5;
        protected TextBox dtxtModelParam5;
        protected Label lblModelParam6;
        protected TextBox dtxtModelParam6;
        protected Label lblModelParam7;
        protected TextBox dtxtModelParam7;
        protected Label lblModelParam8;
        protected TextBox dtxtModelParam8;
        protected Label lblModelParam9;
        protected TextBox dtxtModelParam9;
        protected Label lblModelParam10;
        protected TextBox dtxtModelParam10;
        protected Label lblModelParam11;
        protected TextBox dtxtModelParam11;
        protected Label lblModelParam12;
        protected TextBox dtxtModelParam12;
        protected Label lblModelParam13;
        protected Label lblModelParam14;
        protected Label lblModelParam15;
        protected Label lblModelParam16;
        protected Label lblModelParam17;
        protected Label lblModelParam18;
        protected TextBox dtxtModelParam13;
        protected TextBox dtxtModelParam14;
        protected TextBox dtxtModelParam15;
        protected TextBox dtxtModelParam16;
        protected TextBox dtxtModelParam17;
        protected TextBox dtxtModelParam18;
        private Button btnCreateModel;
        private Button btnSaveModel;
        private GroupBox grpModel;
        private TableLayoutPanel tableLayoutPanel3;
        private TabPage tabPageInputImage;
        private Panel pnlInputImage;
        /// <summary>
        /// Display placed inside grpModel; Load adds it to the group and docks it to fill it.
        /// </summary>
        public UserHSmartWindowControl modelImageHSmartWindowControl = new UserHSmartWindowControl();

        /// <summary>
        /// Display that Load adds to pnlCreateModelImage and docks to fill the panel.
        /// </summary>
        public UserHSmartWindowControl createModelImageHSmartWindowControl = new UserHSmartWindowControl();
        private Panel pnlCreateModelImage;
        private Label label8;
        private TextBox dtxtScore;
        private TextBox dtxtCount;
        private Label label9;
        private ToolStripStatusLabel lblRunTime;
        private Label lblModelType;
        protected ComboBox cmbModelType;
        private TableLayoutPanel tableLayoutPanel1;
        public System.Windows.Forms.ComboBox cmbTypeRoi;
        private Label label21;
        private Label label22;
        /// <summary>
        /// Lists an empty entry followed by each key of IProcess.dicFixtures; LoadParas selects the
        /// empty entry when Subject has no fixture.
        /// </summary>
        private ComboBox cmbFixture;
        /// <summary>
        /// Set by LoadParas: checked when a stored ROI maps to any ROI type other than None,
        /// cleared when it maps to None.
        /// </summary>
        private CheckBox ckbDrawRoi;

        /// <summary>
        /// Uses the given tool as Subject, or a new FindModelTool when none is passed, so Subject
        /// is never null afterwards. Dock is set before InitializeComponent builds the child
        /// controls.
        /// </summary>
        public FindModelToolEdit(FindModelTool subject = null)
        {
            if (subject != null && subject is FindModelTool) Subject = subject;
            else Subject = new FindModelTool();
            this.Dock = DockStyle.Fill;

            InitializeComponent();
        }

        /// <summary>
        /// Shared tooltip whose timing Load sets: it appears after 500 ms of hover and hides after
        /// 5000 ms.
        /// </summary>
        private ToolTip toolTip = new ToolTip();
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Docks the displays, fills the lists and shows the stored result. LoadParas only queues
        /// its work through BeginInvoke, so that work runs after this handler returns, by which
        /// time every list is filled and every display is docked.
        /// </summary>
        private void FindModelToolEdit_Load(object sender, EventArgs e)
        {
            pnlInputImage.Controls.Add(inputImageHSmartWindowControl);
            inputImageHSmartWindowControl.Dock = DockStyle.Fill;
            pnlRecordImage.Controls.Add(recordImageHSmartWindowControl);
            recordImageHSmartWindowControl.Dock = DockStyle.Fill;
            pnlCreateModelImage.Controls.Add(createModelImageHSmartWindowControl);
            createModelImageHSmartWindowControl.Dock = DockStyle.Fill;
            grpModel.Controls.Add(modelImageHSmartWindowControl);
            modelImageHSmartWindowControl.Dock = DockStyle.Fill;
            UpdataInputsUI();

            toolTip.AutoPopDelay = 5000; // 工具提示显示时间 
            toolTip.InitialDelay = 500; // 鼠标悬停多久后显示工具提示 
            toolTip.ReshowDelay = 500; // 鼠标移动到另一个控件上再移回时，延迟多久后显示工具提示 
            toolTip.ShowAlways = true; // 即使窗口不是活动状态，也显示工具提示 

            foreach (var item in Enum.GetValues(typeof(RoiType)))
            {
                cmbTypeRoi.Items.Add(item.ToString());
            }

            // The empty first entry stands for no fixture.
            cmbFixture.Items.Add("");
            foreach (var key in IProcess.dicFixtures.Keys) cmbFixture.Items.Add(key.ToString());

            // Model type names come from the enum type held in ModelTypes; UpdataInputs later
            // parses the selected name back into a ModelType.
            foreach (var item in Enum.GetValues(ModelTypes)) cmbModelType.Items.Add(item.ToString());

            // Starts with no ROI type; LoadParas replaces this text when Subject holds a stored
            // ROI.
            cmbTypeRoi.Text = (RoiType.None).ToString();

            LoadParas();

            // Shows the outcome and Subject.RunTime of the last run stored on Subject; the tool is
            // not run here.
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
            // Messages longer than 50 characters are cut for the status bar, e.g. an 80-character
            // message shows its first 50; the full text stays available in the tooltip.
            lblMsg.Text = Msg.Length > 50 ? Msg.Substring(0, 50) : Msg;
            lblMsgToolTip.SetToolTip(BtmStatusStrip, Msg);
            lblRunTime.Text = $"{Subject.RunTime}ms";
        }

        /// <summary>
        /// Writes the text boxes into Subject.Params.Inputs as raw strings and then stores the
        /// drawn ROI. Save calls this first, so whatever is typed here is what gets saved.
        /// </summary>
        public override void UpdataInputs()
        {
            // The model type text is set from Subject's own ModelID before parsing, so the key
            // mapping follows the tool's type and not a choice made in the list.
            cmbModelType.Text = ((FindModelTool)Subject).ModelID.Type.ToString();
            if (Enum.TryParse(cmbModelType.SelectedItem.ToString(), out ModelType type))
            {
                switch (type)
                {
                    case ModelType.MatchShape:
                        // Fourteen boxes map to fixed keys; box 10 is the only one whose key
                        // differs between the two branches.
                        Subject.Params.Inputs["AngleStart"] = dtxtInputParam1.Text;
                        Subject.Params.Inputs["AngleExtent"] = dtxtInputParam2.Text;
                        Subject.Params.Inputs["ScaleRMin"] = dtxtInputParam3.Text;
                        Subject.Params.Inputs["ScaleRMax"] = dtxtInputParam4.Text;
                        Subject.Params.Inputs["ScaleCMin"] = dtxtInputParam5.Text;
                        Subject.Params.Inputs["ScaleCMax"] = dtxtInputParam6.Text;
                        Subject.Params.Inputs["MinScore"] = dtxtInputParam7.Text;
                        Subject.Params.Inputs["NumMatches"] = dtxtInputParam8.Text;
                        Subject.Params.Inputs["MaxOverlap"] = dtxtInputParam9.Text;
                        // For MatchShape, box 10 is stored under ResultType.
                        Subject.Params.Inputs["ResultType"] = dtxtInputParam10.Text;
                        Subject.Params.Inputs["NumLevels"] = dtxtInputParam11.Text;
                        Subject.Params.Inputs["Greediness"] = dtxtInputParam12.Text;
                        Subject.Params.Inputs["MinCount"] = dtxtInputParam13.Text;
                        Subject.Params.Inputs["MaxCount"] = dtxtInputParam14.Text;
                        break;
                    default:
                        Subject.Params.Inputs["AngleStart"] = dtxtInputParam1.Text;
                        Subject.Params.Inputs["AngleExtent"] = dtxtInputParam2.Text;
                        Subject.Params.Inputs["ScaleRMin"] = dtxtInputParam3.Text;
                        Subject.Params.Inputs["ScaleRMax"] = dtxtInputParam4.Text;
                        Subject.Params.Inputs["ScaleCMin"] = dtxtInputParam5.Text;
                        Subject.Params.Inputs["ScaleCMax"] = dtxtInputParam6.Text;
                        Subject.Params.Inputs["MinScore"] = dtxtInputParam7.Text;
                        Subject.Params.Inputs["NumMatches"] = dtxtInputParam8.Text;
                        Subject.Params.Inputs["MaxOverlap"] = dtxtInputParam9.Text;
                        // Other model types store box 10 under SubPixel; the ResultType key keeps
                        // whatever value it held before.
                        Subject.Params.Inputs["SubPixel"] = dtxtInputParam10.Text;
                        Subject.Params.Inputs["NumLevels"] = dtxtInputParam11.Text;
                        Subject.Params.Inputs["Greediness"] = dtxtInputParam12.Text;
                        Subject.Params.Inputs["MinCount"] = dtxtInputParam13.Text;
                        Subject.Params.Inputs["MaxCount"] = dtxtInputParam14.Text;
                        break;
                }
                // Reached only when the model type text parses; otherwise neither Inputs nor the
                // ROI is updated.
                UpdataRoi();
            }
        }

        /// <summary>
        /// Stores the region drawn on the input image in Subject.Params.ROI.
        /// </summary>
        protected void UpdataRoi()
        {
            // The runtime type of oRoi picks the shape; a null oRoi gives a null type and falls
            // through to the empty ROI.
            Type roiType = inputImageHSmartWindowControl.oRoi?.GetType();
            if (roiType == typeof(HRectangle2))
            {
                HRectangle2 tempRoi = ((HRectangle2)inputImageHSmartWindowControl.oRoi);
                // Stores the rectangle relative to the fixture. For example, one drawn at X 300, Y
                // 200, Phi 0.5 with a fixture at X 100, Y 50, Phi 0.2 is stored as 200, 150, 0.3,
                // with width and height unchanged.
                Subject.Params.ROI = new HRectangle2(tempRoi.X - Subject.Params.Fixture.X, tempRoi.Y - Subject.Params.Fixture.Y, tempRoi.Phi - Subject.Params.Fixture.Phi, tempRoi.Width, tempRoi.Height);
            }
            else if (roiType == typeof(HCircle))
            {
                HCircle tempRoi = ((HCircle)inputImageHSmartWindowControl.oRoi);
                // A circle has no angle, so only its centre is shifted by the fixture position;
                // the radius is kept.
                Subject.Params.ROI = new HCircle(tempRoi.X - Subject.Params.Fixture.X, tempRoi.Y - Subject.Params.Fixture.Y, tempRoi.Radius);
            }
            else if (roiType == typeof(HSegment))
            {
                HSegment tempHSegment = ((HSegment)inputImageHSmartWindowControl.oRoi);
                // Both segment endpoints are shifted by the same fixture X and Y; the fixture
                // angle is not applied.
                Subject.Params.ROI = new HSegment(tempHSegment.StartX - Subject.Params.Fixture.X, tempHSegment.StartY - Subject.Params.Fixture.Y, tempHSegment.EndX - Subject.Params.Fixture.X, tempHSegment.EndY - Subject.Params.Fixture.Y);
            }
            else
            {
                // Any other shape, or no drawn region at all, replaces the stored region with an
                // empty ROI.
                Subject.Params.ROI = new ROI();
            }
        }

        /// <summary>
        /// Queues its work on the UI thread through BeginInvoke and returns at once, so the boxes
        /// and displays are filled later and not when the call returns.
        /// </summary>
        public override void LoadParas()
        {
            BeginInvoke(new Action(() =>
            {
                // The model type text decides which key box 10 reads, matching the mapping used by
                // UpdataInputs.
                cmbModelType.Text = ModelTypeName;
                if (Enum.TryParse(cmbModelType.Text, out ModelType modelType))
                {
                    switch (modelType)
                    {
                        case ModelType.MatchShape:
                            dtxtInputParam1.Text = Subject.Params.Inputs["AngleStart"].ToString();
                            dtxtInputParam2.Text = Subject.Params.Inputs["AngleExtent"].ToString();
                            dtxtInputParam3.Text = Subject.Params.Inputs["ScaleRMin"].ToString();
                            dtxtInputParam4.Text = Subject.Params.Inputs["ScaleRMax"].ToString();
                            dtxtInputParam5.Text = Subject.Params.Inputs["ScaleCMin"].ToString();
                            dtxtInputParam6.Text = Subject.Params.Inputs["ScaleCMax"].ToString();
                            dtxtInputParam7.Text = Subject.Params.Inputs["MinScore"].ToString();
                            dtxtInputParam8.Text = Subject.Params.Inputs["NumMatches"].ToString();
                            dtxtInputParam9.Text = Subject.Params.Inputs["MaxOverlap"].ToString();
                            dtxtInputParam10.Text = Subject.Params.Inputs["ResultType"].ToString();
                            dtxtInputParam11.Text = Subject.Params.Inputs["NumLevels"].ToString();
                            dtxtInputParam12.Text = Subject.Params.Inputs["Greediness"].ToString();
                            dtxtInputParam13.Text = Subject.Params.Inputs["MinCount"].ToString();
                            dtxtInputParam14.Text = Subject.Params.Inputs["MaxCount"].ToString();
                            break;

                        default:
                            dtxtInputParam1.Text = Subject.Params.Inputs["AngleStart"].ToString();
                            dtxtInputParam2.Text = Subject.Params.Inputs["AngleExtent"].ToString();
                            dtxtInputParam3.Text = Subject.Params.Inputs["ScaleRMin"].ToString();
                            dtxtInputParam4.Text = Subject.Params.Inputs["ScaleRMax"].ToString();
                            dtxtInputParam5.Text = Subject.Params.Inputs["ScaleCMin"].ToString();
                            dtxtInputParam6.Text = Subject.Params.Inputs["ScaleCMax"].ToString();
                            dtxtInputParam7.Text = Subject.Params.Inputs["MinScore"].ToString();
                            dtxtInputParam8.Text = Subject.Params.Inputs["NumMatches"].ToString();
                            dtxtInputParam9.Text = Subject.Params.Inputs["MaxOverlap"].ToString();
                            dtxtInputParam10.Text = Subject.Params.Inputs["SubPixel"].ToString();
                            dtxtInputParam11.Text = Subject.Params.Inputs["NumLevels"].ToString();
                            dtxtInputParam12.Text = Subject.Params.Inputs["Greediness"].ToString();
                            dtxtInputParam13.Text = Subject.Params.Inputs["MinCount"].ToString();
                            dtxtInputParam14.Text = Subject.Params.Inputs["MaxCount"].ToString();
                            break;
                    }
                }
                // A Mat is converted to a HALCON object only for display. Subject keeps the Mat.
                if (InputHImage() is HalconDotNet.HObject hImage)
                {
                    // Only the display receives the converted image; nothing is written back to
                    // Subject.
                    inputImageHSmartWindowControl.ShowHoImage(hImage, true);
                }
                // The ROI type is read once and reused by both switches below; it is null when no
                // ROI is stored.
                Type roiType = Subject.Params.ROI?.GetType();
                if (Subject.Params.ROI != null)
                {
                    switch (roiType)
                    {
                        // A stored HRectangle2 is listed as RoiType.Rectangle1.
                        case Type t when t == typeof(HRectangle2):
                            {
                                cmbTypeRoi.Text = RoiType.Rectangle1.ToString();
                                break;
                            }
                        case Type t when t == typeof(HCircle):
                            {
                                cmbTypeRoi.Text = RoiType.Circle.ToString();
                                break;
                            }
                        case Type t when t == typeof(HSegment):
                            {
                                cmbTypeRoi.Text = RoiType.Segment.ToString();
                                break;
                            }
                        default:
                            cmbTypeRoi.Text = RoiType.None.ToString();
                            break;
                    }
                    if (cmbTypeRoi.Text.ToString() != "None") ckbDrawRoi.Checked = true;
                    else ckbDrawRoi.Checked = false;
                    // This assignment is overwritten by the second switch below, which redraws the
                    // region in image coordinates.
                    inputImageHSmartWindowControl.oRoi = Subject.Params.ROI;
                }

                if (Subject.Params.Fixture != null)
                    cmbFixture.Text = Subject.Params.Fixture.strName;
                else
                    cmbFixture.Text = "";

                // Reverses UpdataRoi by adding the fixture X, Y and, for rectangles, Phi back. A
                // rectangle stored at X 200 with a fixture at X 100 is therefore drawn at X 300. A
                // null ROI type matches no typed case and clears the drawn ROI.
                switch (roiType)
                {
                    case Type t when t == typeof(HRectangle2):
                        {
                            inputImageHSmartWindowControl.oRoi = new HRectangle2(Subject.Params.ROI.X + Subject.Params.Fixture.X, Subject.Params.ROI.Y + Subject.Params.Fixture.Y, Subject.Params.ROI.Phi + Subject.Params.Fixture.Phi, ((HRectangle2)Subject.Params.ROI).Width, ((HRectangle2)Subject.Params.ROI).Height);
                            break;
                        }
                    case Type t when t == typeof(HCircle):
                        {
                            inputImageHSmartWindowControl.oRoi = new HCircle(Subject.Params.ROI.X + Subject.Params.Fixture.X, Subject.Params.ROI.Y + Subject.Params.Fixture.Y, ((HCircle)Subject.Params.ROI).Radius);
                            break;
                        }
                    case Type t when t == typeof(HSegment):
                        {
                            inputImageHSmartWindowControl.oRoi = new HSegment(((HSegment)Subject.Params.ROI).StartX + Subject.Params.Fixture.X, ((HSegment)Subject.Params.ROI).StartY + Subject.Params.Fixture.Y, ((HSegment)Subject.Params.ROI).EndX + Subject.Params.Fixture.X, ((HSegment)Subject.Params.ROI).EndY + Subject.Params.Fixture.Y);
                            break;
                        }
                    default:
                        inputImageHSmartWindowControl.oRoi = null;
                        break;
                }
                // Runs last, after the input image and ROI have been set on the display.
                ShowModel();
            }
            ));
        }

        /// <summary>
        /// Copies five outputs of the last run into the result boxes, formatted by
        /// ProcessParams.ConvertToString, on the UI thread.
        /// </summary>
        public override void UpdataOutputs()
        {
            BeginInvoke(new Action(() =>
            {
                dtxtCenterX.Text = ProcessParams.ConvertToString(Subject.Params.Outputs["CenterX"]);
                dtxtCenterY.Text = ProcessParams.ConvertToString(Subject.Params.Outputs["CenterY"]);
                dtxtPhi.Text = ProcessParams.ConvertToString(Subject.Params.Outputs["Phi"]);
                dtxtScore.Text = ProcessParams.ConvertToString(Subject.Params.Outputs["Score"]);
                dtxtCount.Text = ProcessParams.ConvertToString(Subject.Params.Outputs["Count"]);
            }));
        }

        /// <summary>
        /// Runs the tool and then queues the UI refresh: the pass/fail label, the message, the
        /// elapsed time, the outputs and the record image with its overlays.
        /// </summary>
        public override void btnRun_Click(object sender, EventArgs e)
        {
            // Takes the tool's own image when it has one; otherwise the editor keeps the image it
            // last loaded.
            if (Subject.InputImage != null)
            {
                InputImage = Subject.InputImage;
            }
            // Timing starts before Run and ends inside the queued UI update, so the shown time
            // also includes the wait before that update runs.
            DateTime StartTime = DateTime.Now;
            Run();
            BeginInvoke(new Action(() =>
            {
                if (Subject.Result)
                {
                    lblResult.BackColor = System.Drawing.Color.Green;
                    lblResult.Text = "True";
                    // The record display colour follows the result: green for a pass, red for a
                    // failure.
                    recordImageHSmartWindowControl.SetColor("green");
                }
                else
                {
                    lblResult.BackColor = System.Drawing.Color.Red;
                    lblResult.Text = "False";
                    recordImageHSmartWindowControl.SetColor("red");
                }
                lblMsg.Text = Msg.Length > 50 ? Msg.Substring(0, 50) : Msg;
                lblMsgToolTip.SetToolTip(BtmStatusStrip, Msg);
                lblRunTime.Text = $"{(DateTime.Now - StartTime).TotalMilliseconds}ms";
                //显示结果
                UpdataOutputs();
                //图片

                imgTabControl.SelectedTab = tabPageRecordImage;
                // The source image is drawn before the record overlays that follow.
                if (InputHImage() is HalconDotNet.HObject hSrcImage)
                {
                    HalconDotNet.HOperatorSet.GetImageSize(hSrcImage, out HalconDotNet.HTuple imageWidth, out HalconDotNet.HTuple imageHeight);
                    recordImageHSmartWindowControl.ShowHoImage(hSrcImage, true);
                }
                // MsgRecord is tested before ObjectRecord; a record that is neither adds no
                // overlay.
                if (Subject.Record != null && Subject.Record is MsgRecord)
                {
                    MsgRecord msgRecord = Subject.Record as MsgRecord;
                    // OK objects are passed with true and NG objects with false, the same flag
                    // that each message below receives.
                    recordImageHSmartWindowControl.DispObj(msgRecord.RecordObject_OK, true);
                    recordImageHSmartWindowControl.DispObj(msgRecord.RecordObject_NG, false);
                    // Msg, Result, Column and Row are read at the same index, so each must hold at
                    // least as many entries as Msg.
                    for (int i = 0; i < msgRecord.Msg.Length; i++)
                    {
                        // Passes true only when Result[i] is 1; for example, a Result of 0 draws
                        // that message as NG at (Column[i], Row[i]).
                        recordImageHSmartWindowControl.ShowMsg(msgRecord.Msg[i], 1 == (int)msgRecord.Result[i] ? true : false, msgRecord.Column[i], msgRecord.Row[i], 0);
                    }
                }
                else if (Subject.Record != null && Subject.Record is ObjectRecord record)
                {
                    recordImageHSmartWindowControl.DispObj(record.RecordObject_OK, true);
                    recordImageHSmartWindowControl.DispObj(record.RecordObject_NG, false);
                }
                // Forces a full garbage collection on the UI thread after every run.
                GC.Collect();
            }
            ));
        }

        /// <summary>
        /// Loads one image file, converts it to single-channel gray and makes it the editor's input
        /// image.
        /// </summary>
        public override void btnLoadImage_Click(object sender, EventArgs e)
        {
            OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog();
            openFileDialog.Multiselect = false;
            openFileDialog.Filter = "Image Files (*.png;*.jpg;*.jpeg;*.bmp)|*.png;*.jpg;*.jpeg;*.bmp|All Files (*.*)|*.*";
            DialogResult result = openFileDialog.ShowDialog();
            if (result == DialogResult.OK)
            {
                string[] fileNames = openFileDialog.FileNames;
                // Multiselect is off, so only the first name is ever used.
                if (fileNames.Length < 1) return;
                // ImreadModes.Color yields a three-channel BGR Mat, so the gray conversion below
                // runs for colour and gray files alike.
                Mat mat = Cv2.ImRead(fileNames[0], ImreadModes.Color);
                if (mat.Channels() != 1)
                {
                    // Converts in place, replacing the three-channel data with one channel.
                    Cv2.CvtColor(mat, mat, ColorConversionCodes.BGR2GRAY);
                    BeginInvoke(new Action(() => { lblMsg.Text = "导入图片非灰度图,自动转换为灰度图"; }));
                }
                InputImage = ToolImage(mat);
                imgTabControl.SelectedTab = tabPageInputImage;
                // Assigns the current region to oRoi unchanged; if oRoi is a property, its setter
                // runs again over the newly loaded image.
                inputImageHSmartWindowControl.oRoi = inputImageHSmartWindowControl.oRoi;
            }
        }

        /// <summary>
        /// Saves the tool's parameters to a JSON file chosen by the user.
        /// </summary>
        public override void btnSaveParas_Click(object sender, EventArgs e)
        {
            // Pushes the box values and the drawn ROI into Subject before it is written.
            UpdataInputs();
            using (SaveFileDialog saveFileDialog = new SaveFileDialog())
            {
                saveFileDialog.Title = "保存文件";
                // The dialog opens in the application folder with the current process name as the
                // default file name.
                saveFileDialog.InitialDirectory = Application.StartupPath;
                saveFileDialog.Filter = "文本文件 (*.json)|*.json|所有文件 (*.*)|*.*";
                saveFileDialog.FileName = $"{Subject.strProcessName}.json";
                if (saveFileDialog.ShowDialog() == DialogResult.OK)
                {
                    // 获取用户选择的文件路径
                    string filePath = saveFileDialog.FileName;
                    Debug.WriteLine("选择的文件路径是: " + filePath);
                    // Save receives only the folder. The chosen base name is written into
                    // strProcessName before the call, so naming the file also renames the process.
                    Subject.strProcessName = Path.GetFileNameWithoutExtension(filePath);
                    Subject.Save(Path.GetDirectoryName(filePath));
                }
            }
        }
    }
}
