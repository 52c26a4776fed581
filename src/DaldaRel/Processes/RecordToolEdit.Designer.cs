namespace DaldaRel.Processes
{
    partial class RecordToolEdit
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RecordToolEdit));
            splitContainer1 = new System.Windows.Forms.SplitContainer();
            splitContainer2 = new System.Windows.Forms.SplitContainer();
            groupBox1 = new System.Windows.Forms.GroupBox();
            DataGridInputs = new System.Windows.Forms.DataGridView();
            groupBox2 = new System.Windows.Forms.GroupBox();
            tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
            btnAdd = new System.Windows.Forms.Button();
            btnDel = new System.Windows.Forms.Button();
            pnlOutput = new System.Windows.Forms.Panel();
            tableLayoutPanel5 = new System.Windows.Forms.TableLayoutPanel();
            lblY = new System.Windows.Forms.Label();
            lblX = new System.Windows.Forms.Label();
            lblResult = new System.Windows.Forms.Label();
            lblShape = new System.Windows.Forms.Label();
            lblText = new System.Windows.Forms.Label();
            lblIndex = new System.Windows.Forms.Label();
            pnlRecord = new System.Windows.Forms.Panel();
            ToolsStrip = new System.Windows.Forms.ToolStrip();
            btnCompileCode = new System.Windows.Forms.ToolStripButton();
            btnRunCode = new System.Windows.Forms.ToolStripButton();
            statusStrip1 = new System.Windows.Forms.StatusStrip();
            lblRunTime = new System.Windows.Forms.ToolStripStatusLabel();
            panel1 = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)splitContainer1).BeginInit();
            splitContainer1.Panel1.SuspendLayout();
            splitContainer1.Panel2.SuspendLayout();
            splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)splitContainer2).BeginInit();
            splitContainer2.Panel1.SuspendLayout();
            splitContainer2.Panel2.SuspendLayout();
            splitContainer2.SuspendLayout();
            groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)DataGridInputs).BeginInit();
            groupBox2.SuspendLayout();
            tableLayoutPanel1.SuspendLayout();
            tableLayoutPanel4.SuspendLayout();
            tableLayoutPanel5.SuspendLayout();
            ToolsStrip.SuspendLayout();
            statusStrip1.SuspendLayout();
            panel1.SuspendLayout();
            SuspendLayout();
            // 
            // splitContainer1
            // 
            splitContainer1.BackColor = System.Drawing.Color.FromArgb(32, 41, 50);
            splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            splitContainer1.Location = new System.Drawing.Point(0, 0);
            splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            splitContainer1.Panel1.Controls.Add(splitContainer2);
            // 
            // splitContainer1.Panel2
            // 
            splitContainer1.Panel2.Controls.Add(pnlRecord);
            splitContainer1.Size = new System.Drawing.Size(800, 403);
            splitContainer1.SplitterDistance = 402;
            splitContainer1.TabIndex = 0;
            // 
            // splitContainer2
            // 
            splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
            splitContainer2.Location = new System.Drawing.Point(0, 0);
            splitContainer2.Name = "splitContainer2";
            splitContainer2.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer2.Panel1
            // 
            splitContainer2.Panel1.Controls.Add(groupBox1);
            // 
            // splitContainer2.Panel2
            // 
            splitContainer2.Panel2.Controls.Add(groupBox2);
            splitContainer2.Size = new System.Drawing.Size(402, 403);
            splitContainer2.SplitterDistance = 142;
            splitContainer2.TabIndex = 0;
            // 
            // groupBox1
            // 
            groupBox1.BackColor = System.Drawing.Color.FromArgb(32, 41, 50);
            groupBox1.Controls.Add(DataGridInputs);
            groupBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            groupBox1.ForeColor = System.Drawing.Color.White;
            groupBox1.Location = new System.Drawing.Point(0, 0);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new System.Drawing.Size(402, 142);
            groupBox1.TabIndex = 0;
            groupBox1.TabStop = false;
            groupBox1.Text = "输入";
            // 
            // DataGridInputs
            // 
            DataGridInputs.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            DataGridInputs.Dock = System.Windows.Forms.DockStyle.Fill;
            DataGridInputs.Location = new System.Drawing.Point(3, 19);
            DataGridInputs.Name = "DataGridInputs";
            DataGridInputs.Size = new System.Drawing.Size(396, 120);
            DataGridInputs.TabIndex = 0;
            // 
            // groupBox2
            // 
            groupBox2.BackColor = System.Drawing.Color.FromArgb(32, 41, 50);
            groupBox2.Controls.Add(tableLayoutPanel1);
            groupBox2.Dock = System.Windows.Forms.DockStyle.Fill;
            groupBox2.ForeColor = System.Drawing.Color.White;
            groupBox2.Location = new System.Drawing.Point(0, 0);
            groupBox2.Name = "groupBox2";
            groupBox2.Size = new System.Drawing.Size(402, 257);
            groupBox2.TabIndex = 0;
            groupBox2.TabStop = false;
            groupBox2.Text = "输出";
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.ColumnCount = 1;
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel1.Controls.Add(tableLayoutPanel4, 0, 0);
            tableLayoutPanel1.Controls.Add(pnlOutput, 0, 2);
            tableLayoutPanel1.Controls.Add(tableLayoutPanel5, 0, 1);
            tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            tableLayoutPanel1.Location = new System.Drawing.Point(3, 19);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 3;
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel1.Size = new System.Drawing.Size(396, 235);
            tableLayoutPanel1.TabIndex = 0;
            // 
            // tableLayoutPanel4
            // 
            tableLayoutPanel4.ColumnCount = 2;
            tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            tableLayoutPanel4.Controls.Add(btnAdd, 0, 0);
            tableLayoutPanel4.Controls.Add(btnDel, 1, 0);
            tableLayoutPanel4.Location = new System.Drawing.Point(3, 3);
            tableLayoutPanel4.Name = "tableLayoutPanel4";
            tableLayoutPanel4.RowCount = 1;
            tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            tableLayoutPanel4.Size = new System.Drawing.Size(66, 34);
            tableLayoutPanel4.TabIndex = 0;
            // 
            // btnAdd
            // 
            btnAdd.Dock = System.Windows.Forms.DockStyle.Fill;
            btnAdd.ForeColor = System.Drawing.Color.Black;
            btnAdd.Location = new System.Drawing.Point(3, 3);
            btnAdd.Name = "btnAdd";
            btnAdd.Size = new System.Drawing.Size(27, 28);
            btnAdd.TabIndex = 0;
            btnAdd.Text = "+";
            btnAdd.UseVisualStyleBackColor = true;
            btnAdd.Click += btnAdd_Click;
            // 
            // btnDel
            // 
            btnDel.Dock = System.Windows.Forms.DockStyle.Fill;
            btnDel.ForeColor = System.Drawing.Color.Black;
            btnDel.Location = new System.Drawing.Point(36, 3);
            btnDel.Name = "btnDel";
            btnDel.Size = new System.Drawing.Size(27, 28);
            btnDel.TabIndex = 1;
            btnDel.Text = "-";
            btnDel.UseVisualStyleBackColor = true;
            btnDel.Click += btnDel_Click;
            // 
            // pnlOutput
            // 
            pnlOutput.AutoScroll = true;
            pnlOutput.Dock = System.Windows.Forms.DockStyle.Fill;
            pnlOutput.Location = new System.Drawing.Point(3, 68);
            pnlOutput.Name = "pnlOutput";
            pnlOutput.Size = new System.Drawing.Size(390, 164);
            pnlOutput.TabIndex = 1;
            // 
            // tableLayoutPanel5
            // 
            tableLayoutPanel5.ColumnCount = 6;
            tableLayoutPanel5.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            tableLayoutPanel5.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
            tableLayoutPanel5.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
            tableLayoutPanel5.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
            tableLayoutPanel5.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
            tableLayoutPanel5.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
            tableLayoutPanel5.Controls.Add(lblY, 5, 0);
            tableLayoutPanel5.Controls.Add(lblX, 4, 0);
            tableLayoutPanel5.Controls.Add(lblResult, 3, 0);
            tableLayoutPanel5.Controls.Add(lblShape, 2, 0);
            tableLayoutPanel5.Controls.Add(lblText, 1, 0);
            tableLayoutPanel5.Controls.Add(lblIndex, 0, 0);
            tableLayoutPanel5.Dock = System.Windows.Forms.DockStyle.Fill;
            tableLayoutPanel5.Location = new System.Drawing.Point(3, 43);
            tableLayoutPanel5.Name = "tableLayoutPanel5";
            tableLayoutPanel5.RowCount = 1;
            tableLayoutPanel5.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel5.Size = new System.Drawing.Size(390, 19);
            tableLayoutPanel5.TabIndex = 2;
            // 
            // lblY
            // 
            lblY.AutoSize = true;
            lblY.Dock = System.Windows.Forms.DockStyle.Fill;
            lblY.Location = new System.Drawing.Point(323, 0);
            lblY.Name = "lblY";
            lblY.Size = new System.Drawing.Size(64, 19);
            lblY.TabIndex = 5;
            lblY.Text = "坐标Y";
            lblY.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblX
            // 
            lblX.AutoSize = true;
            lblX.Dock = System.Windows.Forms.DockStyle.Fill;
            lblX.Location = new System.Drawing.Point(253, 0);
            lblX.Name = "lblX";
            lblX.Size = new System.Drawing.Size(64, 19);
            lblX.TabIndex = 4;
            lblX.Text = "坐标X";
            lblX.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblResult
            // 
            lblResult.AutoSize = true;
            lblResult.Dock = System.Windows.Forms.DockStyle.Fill;
            lblResult.Location = new System.Drawing.Point(183, 0);
            lblResult.Name = "lblResult";
            lblResult.Size = new System.Drawing.Size(64, 19);
            lblResult.TabIndex = 3;
            lblResult.Text = "结果";
            lblResult.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblShape
            // 
            lblShape.AutoSize = true;
            lblShape.Dock = System.Windows.Forms.DockStyle.Fill;
            lblShape.Location = new System.Drawing.Point(113, 0);
            lblShape.Name = "lblShape";
            lblShape.Size = new System.Drawing.Size(64, 19);
            lblShape.TabIndex = 2;
            lblShape.Text = "形状";
            lblShape.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblText
            // 
            lblText.AutoSize = true;
            lblText.Dock = System.Windows.Forms.DockStyle.Fill;
            lblText.Location = new System.Drawing.Point(43, 0);
            lblText.Name = "lblText";
            lblText.Size = new System.Drawing.Size(64, 19);
            lblText.TabIndex = 1;
            lblText.Text = "文字";
            lblText.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblIndex
            // 
            lblIndex.AutoSize = true;
            lblIndex.Dock = System.Windows.Forms.DockStyle.Fill;
            lblIndex.Location = new System.Drawing.Point(3, 0);
            lblIndex.Name = "lblIndex";
            lblIndex.Size = new System.Drawing.Size(34, 19);
            lblIndex.TabIndex = 0;
            lblIndex.Text = "序号";
            lblIndex.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // pnlRecord
            // 
            pnlRecord.BackColor = System.Drawing.Color.FromArgb(32, 41, 50);
            pnlRecord.Dock = System.Windows.Forms.DockStyle.Fill;
            pnlRecord.ForeColor = System.Drawing.Color.White;
            pnlRecord.Location = new System.Drawing.Point(0, 0);
            pnlRecord.Name = "pnlRecord";
            pnlRecord.Size = new System.Drawing.Size(394, 403);
            pnlRecord.TabIndex = 0;
            // 
            // ToolsStrip
            // 
            ToolsStrip.BackColor = System.Drawing.Color.FromArgb(32, 41, 50);
            ToolsStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { btnCompileCode, btnRunCode });
            ToolsStrip.Location = new System.Drawing.Point(0, 0);
            ToolsStrip.Name = "ToolsStrip";
            ToolsStrip.Size = new System.Drawing.Size(800, 25);
            ToolsStrip.TabIndex = 1;
            ToolsStrip.Text = "toolStrip1";
            // 
            // btnCompileCode
            // 
            btnCompileCode.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            btnCompileCode.ForeColor = System.Drawing.Color.White;
            btnCompileCode.Image = (System.Drawing.Image)resources.GetObject("btnCompileCode.Image");
            btnCompileCode.ImageTransparentColor = System.Drawing.Color.Magenta;
            btnCompileCode.Name = "btnCompileCode";
            btnCompileCode.Size = new System.Drawing.Size(36, 22);
            btnCompileCode.Text = "编译";
            btnCompileCode.Click += btnCompileCode_Click;
            // 
            // btnRunCode
            // 
            btnRunCode.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            btnRunCode.ForeColor = System.Drawing.Color.White;
            btnRunCode.Image = (System.Drawing.Image)resources.GetObject("btnRunCode.Image");
            btnRunCode.ImageTransparentColor = System.Drawing.Color.Magenta;
            btnRunCode.Name = "btnRunCode";
            btnRunCode.Size = new System.Drawing.Size(36, 22);
            btnRunCode.Text = "运行";
            btnRunCode.Click += btnRunCode_Click;
            // 
            // statusStrip1
            // 
            statusStrip1.BackColor = System.Drawing.Color.FromArgb(32, 41, 50);
            statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { lblRunTime });
            statusStrip1.Location = new System.Drawing.Point(0, 428);
            statusStrip1.Name = "statusStrip1";
            statusStrip1.Size = new System.Drawing.Size(800, 22);
            statusStrip1.TabIndex = 2;
            statusStrip1.Text = "statusStrip1";
            // 
            // lblRunTime
            // 
            lblRunTime.ForeColor = System.Drawing.Color.White;
            lblRunTime.Name = "lblRunTime";
            lblRunTime.Size = new System.Drawing.Size(32, 17);
            lblRunTime.Text = "0ms";
            // 
            // panel1
            // 
            panel1.Controls.Add(splitContainer1);
            panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            panel1.Location = new System.Drawing.Point(0, 25);
            panel1.Name = "panel1";
            panel1.Size = new System.Drawing.Size(800, 403);
            panel1.TabIndex = 3;
            // 
            // RecordToolEdit
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            Controls.Add(panel1);
            Controls.Add(statusStrip1);
            Controls.Add(ToolsStrip);
            Name = "RecordToolEdit";
            Size = new System.Drawing.Size(800, 450);
            Load += RecordToolEdit_Load;
            splitContainer1.Panel1.ResumeLayout(false);
            splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)splitContainer1).EndInit();
            splitContainer1.ResumeLayout(false);
            splitContainer2.Panel1.ResumeLayout(false);
            splitContainer2.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)splitContainer2).EndInit();
            splitContainer2.ResumeLayout(false);
            groupBox1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)DataGridInputs).EndInit();
            groupBox2.ResumeLayout(false);
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel4.ResumeLayout(false);
            tableLayoutPanel5.ResumeLayout(false);
            tableLayoutPanel5.PerformLayout();
            ToolsStrip.ResumeLayout(false);
            ToolsStrip.PerformLayout();
            statusStrip1.ResumeLayout(false);
            statusStrip1.PerformLayout();
            panel1.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }

        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.SplitContainer splitContainer2;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.ToolStrip ToolsStrip;
        private System.Windows.Forms.ToolStripButton btnCompileCode;
        private System.Windows.Forms.ToolStripButton btnRunCode;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel lblRunTime;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.DataGridView DataGridInputs;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private System.Windows.Forms.Panel pnlRecord;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel4;
        private System.Windows.Forms.Button btnAdd;
        private System.Windows.Forms.Button btnDel;
        private System.Windows.Forms.Panel pnlOutput;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel5;
        private System.Windows.Forms.Label lblIndex;
        private System.Windows.Forms.Label lblY;
        private System.Windows.Forms.Label lblX;
        private System.Windows.Forms.Label lblResult;
        private System.Windows.Forms.Label lblShape;
        private System.Windows.Forms.Label lblText;
    }
}
