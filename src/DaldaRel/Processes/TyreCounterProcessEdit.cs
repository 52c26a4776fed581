/*
 * A WinForms editor for a TyreCounterProcess. It shows the process's settings (images per tyre,
 * judge rule, auto reset) in editable controls and its counters in read-only text boxes and two
 * key/value grids. LoadParas copies state from the process into the controls. UpdataInputs copies
 * the control values back into the process and into Subject.Params.Inputs. The Run, Save and Reset
 * buttons use these in a set order: they push inputs first, then act on the process, then reload
 * the screen.
 */
using System;
using System.Windows.Forms;

namespace DaldaRel.Processes
{
    public class TyreCounterProcessEdit : Alogrithms.TAlgorithmEdit
    {
        private SplitContainer splitContainer1;
        private GroupBox groupBoxInputs;
        private DataGridView dataGridInputs;
        private GroupBox groupBoxOutputs;
        private DataGridView dataGridOutputs;
        private ToolStrip topToolStrip;
        private ToolStripButton btnRun;
        private ToolStripButton btnSave;
        private ToolStripButton btnReset;
        private StatusStrip statusStrip;
        private ToolStripStatusLabel lblResult;
        private ToolStripStatusLabel lblMsg;
        private GroupBox groupBoxConfig;
        private TableLayoutPanel tableLayoutPanelConfig;
        private Label lblImagesPerTyre;
        private NumericUpDown numericUpDownImagesPerTyre;
        private Label lblJudgeRule;
        private ComboBox comboBoxJudgeRule;
        private CheckBox checkBoxAutoReset;
        private GroupBox groupBoxStatistics;
        private TableLayoutPanel tableLayoutPanelStats;
        private Label lblCurrentTyreID;
        private TextBox txtCurrentTyreID;
        private Label lblCurrentImageIndex;
        private TextBox txtCurrentImageIndex;
        private Label lblTyreTotal;
        private TextBox txtTyreTotal;
        private Label lblTyreOK;
        private TextBox txtTyreOK;
        private Label lblTyreNG;
        private TextBox txtTyreNG;
        private Label lblTyreRateOK;
        private TextBox txtTyreRateOK;
        /// <summary>
        /// These backing tables for the two grids live as long as the control does, so LoadParas
        /// can reuse their columns on every call.
        /// </summary>
        private System.Data.DataTable DataTableInputs = new System.Data.DataTable();
        private System.Data.DataTable DataTableOutputs = new System.Data.DataTable();
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// InitializeComponent runs first so the controls exist before anything reads them. When no
        /// process is passed, a new TyreCounterProcess is created, so Subject is never null after
        /// construction.
        /// </summary>
        public TyreCounterProcessEdit(TyreCounterProcess subject = null):base()
        {
            InitializeComponent();
            if(subject == null)
                subject = new TyreCounterProcess();
            Subject= subject;
        }

        /// <summary>
        /// This handler is wired at the end of InitializeComponent and fills the controls when the
        /// control loads.
        /// </summary>
        private void TyreCounterProcessEdit_Load(object sender, EventArgs e)
        {
            LoadParas();
        }

        /// <summary>
        /// Nothing happens unless Subject is a TyreCounterProcess. The Key/Value columns are added
        /// only on the first call, and rows are cleared before being re-added, so repeated calls
        /// never duplicate rows or columns.
        /// </summary>
        public override void LoadParas()
        {
            if (Subject is TyreCounterProcess tyreCounter)
            {
                // NumericUpDown.Value throws ArgumentOutOfRangeException when the value falls
                // outside the designer range of 1 to 64.
                numericUpDownImagesPerTyre.Value = tyreCounter.ImagesPerTyre;
                // The item is matched by the enum name string, so it only lands on an entry when
                // the name equals AnyNG, AllOK or MajorityVote.
                comboBoxJudgeRule.SelectedItem = tyreCounter.JudgeRule.ToString();
                checkBoxAutoReset.Checked = tyreCounter.AutoReset;

                UpdateStatistics();

                // 配置DataGrid
                if (DataTableInputs.Columns.Count == 0)
                {
                    DataTableInputs.Columns.Add("Key", typeof(string));
                    DataTableInputs.Columns.Add("Value", typeof(object));
                }
                DataTableInputs.Rows.Clear();

                var inputDict = new System.Collections.Generic.Dictionary<string, object>();
                inputDict["ImagesPerTyre"] = tyreCounter.ImagesPerTyre;
                inputDict["JudgeRule"] = tyreCounter.JudgeRule.ToString();
                inputDict["AutoReset"] = tyreCounter.AutoReset;

                foreach (var item in inputDict)
                {
                    DataTableInputs.Rows.Add(item.Key, item.Value);
                }

                dataGridInputs.DataSource = DataTableInputs;

                if (DataTableOutputs.Columns.Count == 0)
                {
                    DataTableOutputs.Columns.Add("Key", typeof(string));
                    DataTableOutputs.Columns.Add("Value", typeof(object));
                }
                DataTableOutputs.Rows.Clear();

                var outputDict = new System.Collections.Generic.Dictionary<string, object>();
                outputDict["CurrentTyreID"] = tyreCounter.CurrentTyreID;
                outputDict["CurrentImageIndex"] = tyreCounter.CurrentImageIndex;
                outputDict["IsTyreComplete"] = tyreCounter.IsTyreComplete;
                outputDict["TyreResult"] = tyreCounter.TyreResult;
                outputDict["TyreTotal"] = tyreCounter.TyreTotal;
                outputDict["TyreOK"] = tyreCounter.TyreOK;
                outputDict["TyreNG"] = tyreCounter.TyreNG;
                outputDict["TyreRateOK"] = tyreCounter.TyreRateOK;

                foreach (var item in outputDict)
                {
                    DataTableOutputs.Rows.Add(item.Key, item.Value);
                }

                dataGridOutputs.DataSource = DataTableOutputs;

                lblResult.Text = "结果: " + (tyreCounter.Result ? "OK" : "NG");
                lblResult.ForeColor = tyreCounter.Result ? System.Drawing.Color.LightGreen : System.Drawing.Color.LightCoral;
                lblMsg.Text = tyreCounter.Msg;
            }
        }

        /// <summary>
        /// The image index is shown as "current/total", so index 3 with 8 images per tyre gives
        /// "3/8". The rate is printed as is with two decimals and a "%" appended: 87.5 shows as
        /// "87.50%".
        /// </summary>
        private void UpdateStatistics()
        {
            if (Subject is TyreCounterProcess tyreCounter)
            {
                txtCurrentTyreID.Text = tyreCounter.CurrentTyreID.ToString();
                txtCurrentImageIndex.Text = $"{tyreCounter.CurrentImageIndex}/{tyreCounter.ImagesPerTyre}";
                txtTyreTotal.Text = tyreCounter.TyreTotal.ToString();
                txtTyreOK.Text = tyreCounter.TyreOK.ToString();
                txtTyreNG.Text = tyreCounter.TyreNG.ToString();
                txtTyreRateOK.Text = $"{tyreCounter.TyreRateOK:F2}%";
            }
        }

        /// <summary>
        /// The same keys as the input grid are used in Params.Inputs. When nothing is selected, the
        /// rule falls back to "AnyNG".
        /// </summary>
        public override void UpdataInputs()
        {
            if (Subject is TyreCounterProcess tyreCounter)
            {
                tyreCounter.ImagesPerTyre = (int)numericUpDownImagesPerTyre.Value;
                // Enum.Parse throws when the combo text is not a TyreJudgeRule name, so the three
                // combo items must match the enum.
                tyreCounter.JudgeRule = (TyreJudgeRule)Enum.Parse(typeof(TyreJudgeRule), comboBoxJudgeRule.SelectedItem?.ToString() ?? "AnyNG");
                tyreCounter.AutoReset = checkBoxAutoReset.Checked;

                // 更新参数
                Subject.Params.Inputs["ImagesPerTyre"] = tyreCounter.ImagesPerTyre;
                Subject.Params.Inputs["JudgeRule"] = tyreCounter.JudgeRule.ToString();
                Subject.Params.Inputs["AutoReset"] = tyreCounter.AutoReset;
            }
        }

        /// <summary>
        /// Save only pushes values into the process and does not reload the grids. The input grid
        /// keeps its old rows until LoadParas runs again.
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            UpdataInputs();
            lblMsg.Text = "参数已保存";
            lblMsg.ForeColor = System.Drawing.Color.LightGreen;
        }

        private void btnReset_Click(object sender, EventArgs e)
        {
            if (Subject is TyreCounterProcess tyreCounter)
            {
                // The message is set after LoadParas because LoadParas overwrites lblMsg with the
                // process's Msg.
                tyreCounter.ResetTyreCount();
                UpdateStatistics();
                LoadParas();
                lblMsg.Text = "计数器已重置";
                lblMsg.ForeColor = System.Drawing.Color.LightGreen;
            }
        }

        private void btnRun_Click(object sender, EventArgs e)
        {
            // Inputs are written before Run so the run uses the current settings. The result and
            // message lines after LoadParas also cover a Subject of another type, for which
            // LoadParas does nothing.
            UpdataInputs();
            Subject.Run();
            UpdateStatistics();
            LoadParas();

            lblResult.Text = "结果: " + (Subject.Result ? "OK" : "NG");
            lblResult.ForeColor = Subject.Result ? System.Drawing.Color.LightGreen : System.Drawing.Color.LightCoral;
            lblMsg.Text = Subject.Msg;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The left split panel holds the input grid. The right panel holds the config box docked
        /// Top, the statistics box docked Left and the output grid filling the rest. This method
        /// also wires the three button clicks and the Load event.
        /// </summary>
        private void InitializeComponent()
        {
            splitContainer1 = new SplitContainer();
            groupBoxInputs = new GroupBox();
            dataGridInputs = new DataGridView();
            groupBoxConfig = new GroupBox();
            tableLayoutPanelConfig = new TableLayoutPanel();
            lblImagesPerTyre = new Label();
            numericUpDownImagesPerTyre = new NumericUpDown();
            lblJudgeRule = new Label();
            comboBoxJudgeRule = new ComboBox();
            checkBoxAutoReset = new CheckBox();
            groupBoxStatistics = new GroupBox();
            tableLayoutPanelStats = new TableLayoutPanel();
            lblCurrentTyreID = new Label();
            txtCurrentTyreID = new TextBox();
            lblCurrentImageIndex = new Label();
            txtCurrentImageIndex = new TextBox();
            lblTyreTotal = new Label();
            txtTyreTotal = new TextBox();
            lblTyreOK = new Label();
            txtTyreOK = new TextBox();
            lblTyreNG = new Label();
            txtTyreNG = new TextBox();
            lblTyreRateOK = new Label();
            txtTyreRateOK = new TextBox();
            groupBoxOutputs = new GroupBox();
            dataGridOutputs = new DataGridView();
            topToolStrip = new ToolStrip();
            btnRun = new ToolStripButton();
            btnSave = new ToolStripButton();
            btnReset = new ToolStripButton();
            statusStrip = new StatusStrip();
            lblResult = new ToolStripStatusLabel();
            lblMsg = new ToolStripStatusLabel();
            ((System.ComponentModel.ISupportInitialize)splitContainer1).BeginInit();
            splitContainer1.Panel1.SuspendLayout();
            splitContainer1.Panel2.SuspendLayout();
            splitContainer1.SuspendLayout();
            groupBoxInputs.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)dataGridInputs).BeginInit();
            groupBoxConfig.SuspendLayout();
            tableLayoutPanelConfig.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)numericUpDownImagesPerTyre).BeginInit();
            groupBoxStatistics.SuspendLayout();
            tableLayoutPanelStats.SuspendLayout();
            groupBoxOutputs.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)dataGridOutputs).BeginInit();
            topToolStrip.SuspendLayout();
            statusStrip.SuspendLayout();
            SuspendLayout();
            // 
            // splitContainer1
            // 
            splitContainer1.BackColor = System.Drawing.Color.FromArgb(32, 41, 50);
            splitContainer1.Dock = DockStyle.Fill;
            splitContainer1.Location = new System.Drawing.Point(0, 31);
            splitContainer1.Name = "splitContainer1";
            splitContainer1.Panel1.Controls.Add(groupBoxInputs);
            splitContainer1.Panel2.Controls.Add(groupBoxOutputs);
            splitContainer1.Size = new System.Drawing.Size(884, 458);
            splitContainer1.SplitterDistance = 294;
            splitContainer1.TabIndex = 0;
            // 
            // groupBoxInputs
            // 
            groupBoxInputs.BackColor = System.Drawing.Color.FromArgb(32, 41, 50);
            groupBoxInputs.Controls.Add(dataGridInputs);
            groupBoxInputs.Dock = DockStyle.Fill;
            groupBoxInputs.Font = new System.Drawing.Font("Microsoft YaHei UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 134);
            groupBoxInputs.ForeColor = System.Drawing.SystemColors.Control;
            groupBoxInputs.Location = new System.Drawing.Point(0, 0);
            groupBoxInputs.Name = "groupBoxInputs";
            groupBoxInputs.Size = new System.Drawing.Size(294, 458);
            groupBoxInputs.TabIndex = 0;
            groupBoxInputs.TabStop = false;
            groupBoxInputs.Text = "输入参数";
            // 
            // dataGridInputs
            // 
            dataGridInputs.BackgroundColor = System.Drawing.Color.FromArgb(32, 46, 50);
            dataGridInputs.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridInputs.Dock = DockStyle.Fill;
            dataGridInputs.GridColor = System.Drawing.SystemColors.Control;
            dataGridInputs.Location = new System.Drawing.Point(3, 24);
            dataGridInputs.Name = "dataGridInputs";
            dataGridInputs.Size = new System.Drawing.Size(288, 431);
            dataGridInputs.TabIndex = 0;
            // 
            // groupBoxConfig
            // 
            groupBoxConfig.BackColor = System.Drawing.Color.FromArgb(32, 41, 50);
            groupBoxConfig.Controls.Add(tableLayoutPanelConfig);
            groupBoxConfig.Dock = DockStyle.Top;
            groupBoxConfig.Font = new System.Drawing.Font("Microsoft YaHei UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 134);
            groupBoxConfig.ForeColor = System.Drawing.SystemColors.Control;
            groupBoxConfig.Location = new System.Drawing.Point(0, 0);
            groupBoxConfig.Name = "groupBoxConfig";
            groupBoxConfig.Size = new System.Drawing.Size(586, 180);
            groupBoxConfig.TabIndex = 1;
            groupBoxConfig.TabStop = false;
            groupBoxConfig.Text = "配置";
            // 
            // tableLayoutPanelConfig
            // 
            tableLayoutPanelConfig.ColumnCount = 2;
            tableLayoutPanelConfig.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 150F));
            tableLayoutPanelConfig.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutPanelConfig.Controls.Add(lblImagesPerTyre, 0, 0);
            tableLayoutPanelConfig.Controls.Add(numericUpDownImagesPerTyre, 1, 0);
            tableLayoutPanelConfig.Controls.Add(lblJudgeRule, 0, 1);
            tableLayoutPanelConfig.Controls.Add(comboBoxJudgeRule, 1, 1);
            tableLayoutPanelConfig.Controls.Add(checkBoxAutoReset, 1, 2);
            tableLayoutPanelConfig.Dock = DockStyle.Fill;
            tableLayoutPanelConfig.Location = new System.Drawing.Point(3, 24);
            tableLayoutPanelConfig.Name = "tableLayoutPanelConfig";
            tableLayoutPanelConfig.RowCount = 3;
            tableLayoutPanelConfig.RowStyles.Add(new RowStyle(SizeType.Absolute, 40F));
            tableLayoutPanelConfig.RowStyles.Add(new RowStyle(SizeType.Absolute, 40F));
            tableLayoutPanelConfig.RowStyles.Add(new RowStyle(SizeType.Absolute, 40F));
            tableLayoutPanelConfig.Size = new System.Drawing.Size(580, 153);
            tableLayoutPanelConfig.TabIndex = 0;
            // 
            // lblImagesPerTyre
            // 
            lblImagesPerTyre.AutoSize = true;
            lblImagesPerTyre.Dock = DockStyle.Fill;
            lblImagesPerTyre.Location = new System.Drawing.Point(3, 0);
            lblImagesPerTyre.Name = "lblImagesPerTyre";
            lblImagesPerTyre.Size = new System.Drawing.Size(144, 40);
            lblImagesPerTyre.TabIndex = 0;
            lblImagesPerTyre.Text = "每张轮胎图像数:";
            lblImagesPerTyre.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // numericUpDownImagesPerTyre
            // 
            numericUpDownImagesPerTyre.Location = new System.Drawing.Point(153, 3);
            numericUpDownImagesPerTyre.Maximum = new decimal(new int[] { 64, 0, 0, 0 });
            numericUpDownImagesPerTyre.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            numericUpDownImagesPerTyre.Name = "numericUpDownImagesPerTyre";
            numericUpDownImagesPerTyre.Size = new System.Drawing.Size(100, 29);
            numericUpDownImagesPerTyre.TabIndex = 1;
            numericUpDownImagesPerTyre.Value = new decimal(new int[] { 8, 0, 0, 0 });
            // 
            // lblJudgeRule
            // 
            lblJudgeRule.AutoSize = true;
            lblJudgeRule.Dock = DockStyle.Fill;
            lblJudgeRule.Location = new System.Drawing.Point(3, 40);
            lblJudgeRule.Name = "lblJudgeRule";
            lblJudgeRule.Size = new System.Drawing.Size(144, 40);
            lblJudgeRule.TabIndex = 2;
            lblJudgeRule.Text = "判定规则:";
            lblJudgeRule.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // comboBoxJudgeRule
            // 
            comboBoxJudgeRule.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBoxJudgeRule.FormattingEnabled = true;
            comboBoxJudgeRule.Items.AddRange(new object[] { "AnyNG", "AllOK", "MajorityVote" });
            comboBoxJudgeRule.Location = new System.Drawing.Point(153, 43);
            comboBoxJudgeRule.Name = "comboBoxJudgeRule";
            comboBoxJudgeRule.Size = new System.Drawing.Size(160, 29);
            comboBoxJudgeRule.TabIndex = 3;
            // 
            // checkBoxAutoReset
            // 
            checkBoxAutoReset.AutoSize = true;
            checkBoxAutoReset.Checked = true;
            checkBoxAutoReset.CheckState = CheckState.Checked;
            checkBoxAutoReset.Location = new System.Drawing.Point(153, 83);
            checkBoxAutoReset.Name = "checkBoxAutoReset";
            checkBoxAutoReset.Size = new System.Drawing.Size(161, 25);
            checkBoxAutoReset.TabIndex = 4;
            checkBoxAutoReset.Text = "完成轮胎自动重置";
            checkBoxAutoReset.UseVisualStyleBackColor = true;
            // 
            // groupBoxStatistics
            // 
            groupBoxStatistics.BackColor = System.Drawing.Color.FromArgb(32, 41, 50);
            groupBoxStatistics.Controls.Add(tableLayoutPanelStats);
            groupBoxStatistics.Dock = DockStyle.Left;
            groupBoxStatistics.Font = new System.Drawing.Font("Microsoft YaHei UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 134);
            groupBoxStatistics.ForeColor = System.Drawing.SystemColors.Control;
            groupBoxStatistics.Location = new System.Drawing.Point(0, 180);
            groupBoxStatistics.Name = "groupBoxStatistics";
            groupBoxStatistics.Size = new System.Drawing.Size(290, 278);
            groupBoxStatistics.TabIndex = 2;
            groupBoxStatistics.TabStop = false;
            groupBoxStatistics.Text = "统计信息";
            // 
            // tableLayoutPanelStats
            // 
            tableLayoutPanelStats.ColumnCount = 2;
            tableLayoutPanelStats.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 150F));
            tableLayoutPanelStats.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutPanelStats.Controls.Add(lblCurrentTyreID, 0, 0);
            tableLayoutPanelStats.Controls.Add(txtCurrentTyreID, 1, 0);
            tableLayoutPanelStats.Controls.Add(lblCurrentImageIndex, 0, 1);
            tableLayoutPanelStats.Controls.Add(txtCurrentImageIndex, 1, 1);
            tableLayoutPanelStats.Controls.Add(lblTyreTotal, 0, 2);
            tableLayoutPanelStats.Controls.Add(txtTyreTotal, 1, 2);
            tableLayoutPanelStats.Controls.Add(lblTyreOK, 0, 3);
            tableLayoutPanelStats.Controls.Add(txtTyreOK, 1, 3);
            tableLayoutPanelStats.Controls.Add(lblTyreNG, 0, 4);
            tableLayoutPanelStats.Controls.Add(txtTyreNG, 1, 4);
            tableLayoutPanelStats.Controls.Add(lblTyreRateOK, 0, 5);
            tableLayoutPanelStats.Controls.Add(txtTyreRateOK, 1, 5);
            tableLayoutPanelStats.Dock = DockStyle.Fill;
            tableLayoutPanelStats.Location = new System.Drawing.Point(3, 24);
            tableLayoutPanelStats.Name = "tableLayoutPanelStats";
            tableLayoutPanelStats.RowCount = 6;
            tableLayoutPanelStats.RowStyles.Add(new RowStyle(SizeType.Absolute, 35F));
            tableLayoutPanelStats.RowStyles.Add(new RowStyle(SizeType.Absolute, 35F));
            tableLayoutPanelStats.RowStyles.Add(new RowStyle(SizeType.Absolute, 35F));
            tableLayoutPanelStats.RowStyles.Add(new RowStyle(SizeType.Absolute, 35F));
            tableLayoutPanelStats.RowStyles.Add(new RowStyle(SizeType.Absolute, 35F));
            tableLayoutPanelStats.RowStyles.Add(new RowStyle(SizeType.Absolute, 35F));
            tableLayoutPanelStats.Size = new System.Drawing.Size(580, 251);
            tableLayoutPanelStats.TabIndex = 0;
            // 
            // lblCurrentTyreID
            // 
            lblCurrentTyreID.AutoSize = true;
            lblCurrentTyreID.Dock = DockStyle.Fill;
            lblCurrentTyreID.Location = new System.Drawing.Point(3, 0);
            lblCurrentTyreID.Name = "lblCurrentTyreID";
            lblCurrentTyreID.Size = new System.Drawing.Size(144, 35);
            lblCurrentTyreID.TabIndex = 0;
            lblCurrentTyreID.Text = "当前轮胎ID:";
            lblCurrentTyreID.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtCurrentTyreID
            // 
            txtCurrentTyreID.BackColor = System.Drawing.Color.FromArgb(32, 46, 50);
            txtCurrentTyreID.BorderStyle = BorderStyle.FixedSingle;
            txtCurrentTyreID.ForeColor = System.Drawing.SystemColors.Control;
            txtCurrentTyreID.Location = new System.Drawing.Point(153, 3);
            txtCurrentTyreID.Name = "txtCurrentTyreID";
            txtCurrentTyreID.ReadOnly = true;
            txtCurrentTyreID.Size = new System.Drawing.Size(100, 29);
            txtCurrentTyreID.TabIndex = 1;
            txtCurrentTyreID.Text = "1";
            // 
            // lblCurrentImageIndex
            // 
            lblCurrentImageIndex.AutoSize = true;
            lblCurrentImageIndex.Dock = DockStyle.Fill;
            lblCurrentImageIndex.Location = new System.Drawing.Point(3, 35);
            lblCurrentImageIndex.Name = "lblCurrentImageIndex";
            lblCurrentImageIndex.Size = new System.Drawing.Size(144, 35);
            lblCurrentImageIndex.TabIndex = 2;
            lblCurrentImageIndex.Text = "当前图像序号:";
            lblCurrentImageIndex.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtCurrentImageIndex
            // 
            txtCurrentImageIndex.BackColor = System.Drawing.Color.FromArgb(32, 46, 50);
            txtCurrentImageIndex.BorderStyle = BorderStyle.FixedSingle;
            txtCurrentImageIndex.ForeColor = System.Drawing.SystemColors.Control;
            txtCurrentImageIndex.Location = new System.Drawing.Point(153, 38);
            txtCurrentImageIndex.Name = "txtCurrentImageIndex";
            txtCurrentImageIndex.ReadOnly = true;
            txtCurrentImageIndex.Size = new System.Drawing.Size(100, 29);
            txtCurrentImageIndex.TabIndex = 3;
            txtCurrentImageIndex.Text = "0/8";
            // 
            // lblTyreTotal
            // 
            lblTyreTotal.AutoSize = true;
            lblTyreTotal.Dock = DockStyle.Fill;
            lblTyreTotal.Location = new System.Drawing.Point(3, 70);
            lblTyreTotal.Name = "lblTyreTotal";
            lblTyreTotal.Size = new System.Drawing.Size(144, 35);
            lblTyreTotal.TabIndex = 4;
            lblTyreTotal.Text = "轮胎总数:";
            lblTyreTotal.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtTyreTotal
            // 
            txtTyreTotal.BackColor = System.Drawing.Color.FromArgb(32, 46, 50);
            txtTyreTotal.BorderStyle = BorderStyle.FixedSingle;
            txtTyreTotal.ForeColor = System.Drawing.SystemColors.Control;
            txtTyreTotal.Location = new System.Drawing.Point(153, 73);
            txtTyreTotal.Name = "txtTyreTotal";
            txtTyreTotal.ReadOnly = true;
            txtTyreTotal.Size = new System.Drawing.Size(100, 29);
            txtTyreTotal.TabIndex = 5;
            txtTyreTotal.Text = "0";
            // 
            // lblTyreOK
            // 
            lblTyreOK.AutoSize = true;
            lblTyreOK.Dock = DockStyle.Fill;
            lblTyreOK.ForeColor = System.Drawing.Color.LightGreen;
            lblTyreOK.Location = new System.Drawing.Point(3, 105);
            lblTyreOK.Name = "lblTyreOK";
            lblTyreOK.Size = new System.Drawing.Size(144, 35);
            lblTyreOK.TabIndex = 6;
            lblTyreOK.Text = "轮胎OK:";
            lblTyreOK.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtTyreOK
            // 
            txtTyreOK.BackColor = System.Drawing.Color.FromArgb(32, 46, 50);
            txtTyreOK.BorderStyle = BorderStyle.FixedSingle;
            txtTyreOK.ForeColor = System.Drawing.Color.LightGreen;
            txtTyreOK.Location = new System.Drawing.Point(153, 108);
            txtTyreOK.Name = "txtTyreOK";
            txtTyreOK.ReadOnly = true;
            txtTyreOK.Size = new System.Drawing.Size(100, 29);
            txtTyreOK.TabIndex = 7;
            txtTyreOK.Text = "0";
            // 
            // lblTyreNG
            // 
            lblTyreNG.AutoSize = true;
            lblTyreNG.Dock = DockStyle.Fill;
            lblTyreNG.ForeColor = System.Drawing.Color.LightCoral;
            lblTyreNG.Location = new System.Drawing.Point(3, 140);
            lblTyreNG.Name = "lblTyreNG";
            lblTyreNG.Size = new System.Drawing.Size(144, 35);
            lblTyreNG.TabIndex = 8;
            lblTyreNG.Text = "轮胎NG:";
            lblTyreNG.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtTyreNG
            // 
            txtTyreNG.BackColor = System.Drawing.Color.FromArgb(32, 46, 50);
            txtTyreNG.BorderStyle = BorderStyle.FixedSingle;
            txtTyreNG.ForeColor = System.Drawing.Color.LightCoral;
            txtTyreNG.Location = new System.Drawing.Point(153, 143);
            txtTyreNG.Name = "txtTyreNG";
            txtTyreNG.ReadOnly = true;
            txtTyreNG.Size = new System.Drawing.Size(100, 29);
            txtTyreNG.TabIndex = 9;
            txtTyreNG.Text = "0";
            // 
            // lblTyreRateOK
            // 
            lblTyreRateOK.AutoSize = true;
            lblTyreRateOK.Dock = DockStyle.Fill;
            lblTyreRateOK.Location = new System.Drawing.Point(3, 175);
            lblTyreRateOK.Name = "lblTyreRateOK";
            lblTyreRateOK.Size = new System.Drawing.Size(144, 35);
            lblTyreRateOK.TabIndex = 10;
            lblTyreRateOK.Text = "良品率:";
            lblTyreRateOK.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtTyreRateOK
            // 
            txtTyreRateOK.BackColor = System.Drawing.Color.FromArgb(32, 46, 50);
            txtTyreRateOK.BorderStyle = BorderStyle.FixedSingle;
            txtTyreRateOK.ForeColor = System.Drawing.SystemColors.Control;
            txtTyreRateOK.Location = new System.Drawing.Point(153, 178);
            txtTyreRateOK.Name = "txtTyreRateOK";
            txtTyreRateOK.ReadOnly = true;
            txtTyreRateOK.Size = new System.Drawing.Size(100, 29);
            txtTyreRateOK.TabIndex = 11;
            txtTyreRateOK.Text = "0.00%";
            // 
            // groupBoxOutputs
            // 
            groupBoxOutputs.BackColor = System.Drawing.Color.FromArgb(32, 41, 50);
            groupBoxOutputs.Controls.Add(dataGridOutputs);
            groupBoxOutputs.Controls.Add(groupBoxStatistics);
            groupBoxOutputs.Controls.Add(groupBoxConfig);
            groupBoxOutputs.Dock = DockStyle.Fill;
            groupBoxOutputs.Font = new System.Drawing.Font("Microsoft YaHei UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 134);
            groupBoxOutputs.ForeColor = System.Drawing.SystemColors.Control;
            groupBoxOutputs.Location = new System.Drawing.Point(0, 0);
            groupBoxOutputs.Name = "groupBoxOutputs";
            groupBoxOutputs.Size = new System.Drawing.Size(586, 458);
            groupBoxOutputs.TabIndex = 0;
            groupBoxOutputs.TabStop = false;
            groupBoxOutputs.Text = "输出与配置";
            // 
            // dataGridOutputs
            // 
            dataGridOutputs.BackgroundColor = System.Drawing.Color.FromArgb(32, 46, 50);
            dataGridOutputs.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridOutputs.Dock = DockStyle.Fill;
            dataGridOutputs.GridColor = System.Drawing.SystemColors.Control;
            dataGridOutputs.Location = new System.Drawing.Point(3, 24);
            dataGridOutputs.Name = "dataGridOutputs";
            dataGridOutputs.Size = new System.Drawing.Size(580, 431);
            dataGridOutputs.TabIndex = 0;
            // 
            // topToolStrip
            // 
            topToolStrip.BackColor = System.Drawing.Color.FromArgb(32, 41, 50);
            topToolStrip.GripStyle = ToolStripGripStyle.Hidden;
            topToolStrip.Items.AddRange(new ToolStripItem[] { btnRun, btnSave, btnReset });
            topToolStrip.Location = new System.Drawing.Point(0, 0);
            topToolStrip.Name = "topToolStrip";
            topToolStrip.Size = new System.Drawing.Size(884, 31);
            topToolStrip.TabIndex = 1;
            topToolStrip.Text = "toolStrip1";
            // 
            // btnRun
            // 
            btnRun.DisplayStyle = ToolStripItemDisplayStyle.Text;
            btnRun.Font = new System.Drawing.Font("Microsoft YaHei UI", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 134);
            btnRun.ForeColor = System.Drawing.SystemColors.Control;
            btnRun.ImageTransparentColor = System.Drawing.Color.Magenta;
            btnRun.Name = "btnRun";
            btnRun.Size = new System.Drawing.Size(41, 28);
            btnRun.Text = "运行";
            btnRun.Click += new EventHandler(btnRun_Click);
            // 
            // btnSave
            // 
            btnSave.DisplayStyle = ToolStripItemDisplayStyle.Text;
            btnSave.Font = new System.Drawing.Font("Microsoft YaHei UI", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 134);
            btnSave.ForeColor = System.Drawing.SystemColors.Control;
            btnSave.ImageTransparentColor = System.Drawing.Color.Magenta;
            btnSave.Name = "btnSave";
            btnSave.Size = new System.Drawing.Size(41, 28);
            btnSave.Text = "保存";
            btnSave.Click += new EventHandler(btnSave_Click);
            // 
            // btnReset
            // 
            btnReset.DisplayStyle = ToolStripItemDisplayStyle.Text;
            btnReset.Font = new System.Drawing.Font("Microsoft YaHei UI", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 134);
            btnReset.ForeColor = System.Drawing.SystemColors.Control;
            btnReset.ImageTransparentColor = System.Drawing.Color.Magenta;
            btnReset.Name = "btnReset";
            btnReset.Size = new System.Drawing.Size(73, 28);
            btnReset.Text = "重置计数";
            btnReset.Click += new EventHandler(btnReset_Click);
            // 
            // statusStrip
            // 
            statusStrip.BackColor = System.Drawing.Color.FromArgb(32, 41, 50);
            statusStrip.Items.AddRange(new ToolStripItem[] { lblResult, lblMsg });
            statusStrip.Location = new System.Drawing.Point(0, 489);
            statusStrip.Name = "statusStrip";
            statusStrip.Size = new System.Drawing.Size(884, 30);
            statusStrip.TabIndex = 2;
            statusStrip.Text = "statusStrip1";
            // 
            // lblResult
            // 
            lblResult.AutoSize = false;
            lblResult.BackColor = System.Drawing.Color.FromArgb(32, 41, 50);
            lblResult.Font = new System.Drawing.Font("Microsoft YaHei UI", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 134);
            lblResult.ForeColor = System.Drawing.SystemColors.Control;
            lblResult.Name = "lblResult";
            lblResult.Size = new System.Drawing.Size(100, 25);
            lblResult.Text = "结果: --";
            // 
            // lblMsg
            // 
            lblMsg.BackColor = System.Drawing.Color.FromArgb(32, 41, 50);
            lblMsg.Font = new System.Drawing.Font("Microsoft YaHei UI", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 134);
            lblMsg.ForeColor = System.Drawing.SystemColors.Control;
            lblMsg.Name = "lblMsg";
            lblMsg.Size = new System.Drawing.Size(769, 25);
            lblMsg.Spring = true;
            lblMsg.Text = "就绪";
            lblMsg.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // TyreCounterProcessEdit
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = System.Drawing.Color.FromArgb(32, 41, 50);
            Controls.Add(splitContainer1);
            Controls.Add(topToolStrip);
            Controls.Add(statusStrip);
            Name = "TyreCounterProcessEdit";
            Size = new System.Drawing.Size(884, 519);
            Load += new EventHandler(TyreCounterProcessEdit_Load);
            splitContainer1.Panel1.ResumeLayout(false);
            splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)splitContainer1).EndInit();
            splitContainer1.ResumeLayout(false);
            groupBoxInputs.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)dataGridInputs).EndInit();
            groupBoxConfig.ResumeLayout(false);
            tableLayoutPanelConfig.ResumeLayout(false);
            tableLayoutPanelConfig.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)numericUpDownImagesPerTyre).EndInit();
            groupBoxStatistics.ResumeLayout(false);
            tableLayoutPanelStats.ResumeLayout(false);
            tableLayoutPanelStats.PerformLayout();
            groupBoxOutputs.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)dataGridOutputs).EndInit();
            topToolStrip.ResumeLayout(false);
            topToolStrip.PerformLayout();
            statusStrip.ResumeLayout(false);
            statusStrip.PerformLayout();
            ResumeLayout(false);
            statusStrip.PerformLayout();
        }
    }
}
