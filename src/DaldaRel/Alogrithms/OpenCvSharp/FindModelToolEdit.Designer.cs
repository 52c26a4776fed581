namespace DaldaRel.Alogrithms.OpenCvSharp
{
    using OpenCvSharp;
    using DaldaRel;
    using DaldaRel.Alogrithms;
    using Newtonsoft.Json;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using LB_SmartVisionCommon;
    using System.Xml.Linq;
	using ZXing;

	partial class FindModelToolEdit
    {
        #region 组件设计器生成的代码
        /// <summary> 
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
			tablePanelParas = new TableLayoutPanel();
			lblInputParam1 = new Label();
			dtxtInputParam1 = new TextBox();
			lblInputParam2 = new Label();
			dtxtInputParam2 = new TextBox();
			lblInputParam3 = new Label();
			dtxtInputParam3 = new TextBox();
			lblInputParam4 = new Label();
			dtxtInputParam4 = new TextBox();
			lblInputParam5 = new Label();
			dtxtInputParam5 = new TextBox();
			lblInputParam6 = new Label();
			dtxtInputParam6 = new TextBox();
			lblInputParam7 = new Label();
			lblInputParam9 = new Label();
			lblInputParam11 = new Label();
			lblInputParam13 = new Label();
			lblInputParam15 = new Label();
			lblInputParam17 = new Label();
			dtxtInputParam7 = new TextBox();
			dtxtInputParam9 = new TextBox();
			dtxtInputParam11 = new TextBox();
			dtxtInputParam13 = new TextBox();
			dtxtInputParam15 = new TextBox();
			dtxtInputParam17 = new TextBox();
			lblInputParam8 = new Label();
			dtxtInputParam8 = new TextBox();
			lblInputParam10 = new Label();
			dtxtInputParam10 = new TextBox();
			lblInputParam12 = new Label();
			dtxtInputParam12 = new TextBox();
			lblInputParam14 = new Label();
			dtxtInputParam14 = new TextBox();
			lblInputParam16 = new Label();
			dtxtInputParam16 = new TextBox();
			lblInputParam18 = new Label();
			dtxtInputParam18 = new TextBox();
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
			tabPageRunParas = new TabPage();
			tableLayoutPanel3 = new TableLayoutPanel();
			tableLayoutPanel1 = new TableLayoutPanel();
			cmbTypeRoi = new ComboBox();
			label21 = new Label();
			label22 = new Label();
			cmbFixture = new ComboBox();
			ckbDrawRoi = new CheckBox();
			grpModel = new GroupBox();
			tabPage7 = new TabPage();
			tableLayoutPanel2 = new TableLayoutPanel();
			dtxtModelParam13 = new TextBox();
			lblModelParam13 = new Label();
			lblModelParam11 = new Label();
			dtxtModelParam11 = new TextBox();
			lblModelParam9 = new Label();
			dtxtModelParam9 = new TextBox();
			lblModelParam7 = new Label();
			dtxtModelParam7 = new TextBox();
			lblModelParam5 = new Label();
			dtxtModelParam5 = new TextBox();
			lblModelParam3 = new Label();
			dtxtModelParam3 = new TextBox();
			lblModelParam1 = new Label();
			dtxtModelParam1 = new TextBox();
			dtxtModelParam2 = new TextBox();
			btnSaveModel = new Button();
			lblModelParam2 = new Label();
			lblModelParam4 = new Label();
			dtxtModelParam4 = new TextBox();
			lblModelParam6 = new Label();
			dtxtModelParam6 = new TextBox();
			lblModelParam8 = new Label();
			dtxtModelParam8 = new TextBox();
			lblModelParam10 = new Label();
			dtxtModelParam10 = new TextBox();
			lblModelParam12 = new Label();
			dtxtModelParam12 = new TextBox();
			lblModelParam14 = new Label();
			dtxtModelParam14 = new TextBox();
			lblModelParam15 = new Label();
			lblModelParam17 = new Label();
			dtxtModelParam15 = new TextBox();
			dtxtModelParam17 = new TextBox();
			lblModelParam16 = new Label();
			lblModelParam18 = new Label();
			dtxtModelParam16 = new TextBox();
			dtxtModelParam18 = new TextBox();
			btnCreateModel = new Button();
			lblModelType = new Label();
			cmbModelType = new ComboBox();
			tabPage2 = new TabPage();
			tableLayoutResults = new TableLayoutPanel();
			dtxtCount = new TextBox();
			label5 = new Label();
			label6 = new Label();
			label7 = new Label();
			dtxtCenterX = new TextBox();
			dtxtCenterY = new TextBox();
			dtxtPhi = new TextBox();
			label8 = new Label();
			dtxtScore = new TextBox();
			label9 = new Label();
			imgTabControl = new TabControl();
			tabPageInputImage = new TabPage();
			pnlInputImage = new Panel();
			tabPageModelImage = new TabPage();
			pnlCreateModelImage = new Panel();
			tabPageRecordImage = new TabPage();
			pnlRecordImage = new Panel();
			tablePanelParas.SuspendLayout();
			TopToolStrip.SuspendLayout();
			BtmStatusStrip.SuspendLayout();
			MainTableLayoutPanel.SuspendLayout();
			parasTabControl.SuspendLayout();
			tabPage1.SuspendLayout();
			tabPageRunParas.SuspendLayout();
			tableLayoutPanel3.SuspendLayout();
			tableLayoutPanel1.SuspendLayout();
			tabPage7.SuspendLayout();
			tableLayoutPanel2.SuspendLayout();
			tabPage2.SuspendLayout();
			tableLayoutResults.SuspendLayout();
			imgTabControl.SuspendLayout();
			tabPageInputImage.SuspendLayout();
			tabPageModelImage.SuspendLayout();
			tabPageRecordImage.SuspendLayout();
			SuspendLayout();
			// 
			// tablePanelParas
			// 
			tablePanelParas.ColumnCount = 4;
			tablePanelParas.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 90F));
			tablePanelParas.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
			tablePanelParas.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 90F));
			tablePanelParas.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
			tablePanelParas.Controls.Add(lblInputParam1, 0, 0);
			tablePanelParas.Controls.Add(dtxtInputParam1, 1, 0);
			tablePanelParas.Controls.Add(lblInputParam2, 2, 0);
			tablePanelParas.Controls.Add(dtxtInputParam2, 3, 0);
			tablePanelParas.Controls.Add(lblInputParam3, 0, 1);
			tablePanelParas.Controls.Add(dtxtInputParam3, 1, 1);
			tablePanelParas.Controls.Add(lblInputParam4, 2, 1);
			tablePanelParas.Controls.Add(dtxtInputParam4, 3, 1);
			tablePanelParas.Controls.Add(lblInputParam5, 0, 2);
			tablePanelParas.Controls.Add(dtxtInputParam5, 1, 2);
			tablePanelParas.Controls.Add(lblInputParam6, 2, 2);
			tablePanelParas.Controls.Add(dtxtInputParam6, 3, 2);
			tablePanelParas.Controls.Add(lblInputParam7, 0, 3);
			tablePanelParas.Controls.Add(lblInputParam9, 0, 4);
			tablePanelParas.Controls.Add(lblInputParam11, 0, 5);
			tablePanelParas.Controls.Add(lblInputParam13, 0, 6);
			tablePanelParas.Controls.Add(lblInputParam15, 0, 7);
			tablePanelParas.Controls.Add(lblInputParam17, 0, 8);
			tablePanelParas.Controls.Add(dtxtInputParam7, 1, 3);
			tablePanelParas.Controls.Add(dtxtInputParam9, 1, 4);
			tablePanelParas.Controls.Add(dtxtInputParam11, 1, 5);
			tablePanelParas.Controls.Add(dtxtInputParam13, 1, 6);
			tablePanelParas.Controls.Add(dtxtInputParam15, 1, 7);
			tablePanelParas.Controls.Add(dtxtInputParam17, 1, 8);
			tablePanelParas.Controls.Add(lblInputParam8, 2, 3);
			tablePanelParas.Controls.Add(dtxtInputParam8, 3, 3);
			tablePanelParas.Controls.Add(lblInputParam10, 2, 4);
			tablePanelParas.Controls.Add(dtxtInputParam10, 3, 4);
			tablePanelParas.Controls.Add(lblInputParam12, 2, 5);
			tablePanelParas.Controls.Add(dtxtInputParam12, 3, 5);
			tablePanelParas.Controls.Add(lblInputParam14, 2, 6);
			tablePanelParas.Controls.Add(dtxtInputParam14, 3, 6);
			tablePanelParas.Controls.Add(lblInputParam16, 2, 7);
			tablePanelParas.Controls.Add(dtxtInputParam16, 3, 7);
			tablePanelParas.Controls.Add(lblInputParam18, 2, 8);
			tablePanelParas.Controls.Add(dtxtInputParam18, 3, 8);
			tablePanelParas.Dock = DockStyle.Fill;
			tablePanelParas.Location = new System.Drawing.Point(3, 3);
			tablePanelParas.Margin = new Padding(2, 3, 2, 3);
			tablePanelParas.Name = "tablePanelParas";
			tablePanelParas.RowCount = 12;
			tablePanelParas.RowStyles.Add(new RowStyle(SizeType.Percent, 8.333333F));
			tablePanelParas.RowStyles.Add(new RowStyle(SizeType.Percent, 8.333333F));
			tablePanelParas.RowStyles.Add(new RowStyle(SizeType.Percent, 8.333333F));
			tablePanelParas.RowStyles.Add(new RowStyle(SizeType.Percent, 8.333333F));
			tablePanelParas.RowStyles.Add(new RowStyle(SizeType.Percent, 8.333333F));
			tablePanelParas.RowStyles.Add(new RowStyle(SizeType.Percent, 8.333333F));
			tablePanelParas.RowStyles.Add(new RowStyle(SizeType.Percent, 8.333333F));
			tablePanelParas.RowStyles.Add(new RowStyle(SizeType.Percent, 8.333333F));
			tablePanelParas.RowStyles.Add(new RowStyle(SizeType.Percent, 8.333333F));
			tablePanelParas.RowStyles.Add(new RowStyle(SizeType.Percent, 8.333333F));
			tablePanelParas.RowStyles.Add(new RowStyle(SizeType.Percent, 8.333333F));
			tablePanelParas.RowStyles.Add(new RowStyle(SizeType.Percent, 8.333333F));
			tablePanelParas.Size = new System.Drawing.Size(397, 510);
			tablePanelParas.TabIndex = 0;
			// 
			// lblInputParam1
			// 
			lblInputParam1.AutoSize = true;
			lblInputParam1.Location = new System.Drawing.Point(2, 0);
			lblInputParam1.Margin = new Padding(2, 0, 2, 0);
			lblInputParam1.MaximumSize = new System.Drawing.Size(0, 28);
			lblInputParam1.MinimumSize = new System.Drawing.Size(0, 28);
			lblInputParam1.Name = "lblInputParam1";
			lblInputParam1.Size = new System.Drawing.Size(39, 28);
			lblInputParam1.TabIndex = 0;
			lblInputParam1.Text = "参数1";
			lblInputParam1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			lblInputParam1.Visible = false;
			// 
			// dtxtInputParam1
			// 
			dtxtInputParam1.Location = new System.Drawing.Point(92, 3);
			dtxtInputParam1.Margin = new Padding(2, 3, 2, 3);
			dtxtInputParam1.Name = "dtxtInputParam1";
			dtxtInputParam1.Size = new System.Drawing.Size(98, 23);
			dtxtInputParam1.TabIndex = 5;
			dtxtInputParam1.Text = "0";
			dtxtInputParam1.Visible = false;
			// 
			// lblInputParam2
			// 
			lblInputParam2.AutoSize = true;
			lblInputParam2.Location = new System.Drawing.Point(200, 0);
			lblInputParam2.Margin = new Padding(2, 0, 2, 0);
			lblInputParam2.MaximumSize = new System.Drawing.Size(0, 28);
			lblInputParam2.MinimumSize = new System.Drawing.Size(0, 28);
			lblInputParam2.Name = "lblInputParam2";
			lblInputParam2.Size = new System.Drawing.Size(39, 28);
			lblInputParam2.TabIndex = 1;
			lblInputParam2.Text = "参数2";
			lblInputParam2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			lblInputParam2.Visible = false;
			// 
			// dtxtInputParam2
			// 
			dtxtInputParam2.Location = new System.Drawing.Point(290, 3);
			dtxtInputParam2.Margin = new Padding(2, 3, 2, 3);
			dtxtInputParam2.Name = "dtxtInputParam2";
			dtxtInputParam2.Size = new System.Drawing.Size(98, 23);
			dtxtInputParam2.TabIndex = 6;
			dtxtInputParam2.Text = "0";
			dtxtInputParam2.Visible = false;
			// 
			// lblInputParam3
			// 
			lblInputParam3.AutoSize = true;
			lblInputParam3.Location = new System.Drawing.Point(2, 42);
			lblInputParam3.Margin = new Padding(2, 0, 2, 0);
			lblInputParam3.MaximumSize = new System.Drawing.Size(0, 28);
			lblInputParam3.MinimumSize = new System.Drawing.Size(0, 28);
			lblInputParam3.Name = "lblInputParam3";
			lblInputParam3.Size = new System.Drawing.Size(39, 28);
			lblInputParam3.TabIndex = 2;
			lblInputParam3.Text = "参数3";
			lblInputParam3.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			lblInputParam3.Visible = false;
			// 
			// dtxtInputParam3
			// 
			dtxtInputParam3.Location = new System.Drawing.Point(92, 45);
			dtxtInputParam3.Margin = new Padding(2, 3, 2, 3);
			dtxtInputParam3.Name = "dtxtInputParam3";
			dtxtInputParam3.Size = new System.Drawing.Size(98, 23);
			dtxtInputParam3.TabIndex = 7;
			dtxtInputParam3.Text = "0";
			dtxtInputParam3.Visible = false;
			// 
			// lblInputParam4
			// 
			lblInputParam4.AutoSize = true;
			lblInputParam4.Location = new System.Drawing.Point(200, 42);
			lblInputParam4.Margin = new Padding(2, 0, 2, 0);
			lblInputParam4.MaximumSize = new System.Drawing.Size(0, 28);
			lblInputParam4.MinimumSize = new System.Drawing.Size(0, 28);
			lblInputParam4.Name = "lblInputParam4";
			lblInputParam4.Size = new System.Drawing.Size(39, 28);
			lblInputParam4.TabIndex = 3;
			lblInputParam4.Text = "参数4";
			lblInputParam4.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			lblInputParam4.Visible = false;
			// 
			// dtxtInputParam4
			// 
			dtxtInputParam4.Location = new System.Drawing.Point(290, 45);
			dtxtInputParam4.Margin = new Padding(2, 3, 2, 3);
			dtxtInputParam4.Name = "dtxtInputParam4";
			dtxtInputParam4.Size = new System.Drawing.Size(98, 23);
			dtxtInputParam4.TabIndex = 8;
			dtxtInputParam4.Text = "0";
			dtxtInputParam4.Visible = false;
			// 
			// lblInputParam5
			// 
			lblInputParam5.AutoSize = true;
			lblInputParam5.Location = new System.Drawing.Point(2, 84);
			lblInputParam5.Margin = new Padding(2, 0, 2, 0);
			lblInputParam5.MaximumSize = new System.Drawing.Size(0, 28);
			lblInputParam5.MinimumSize = new System.Drawing.Size(0, 28);
			lblInputParam5.Name = "lblInputParam5";
			lblInputParam5.Size = new System.Drawing.Size(39, 28);
			lblInputParam5.TabIndex = 9;
			lblInputParam5.Text = "参数5";
			lblInputParam5.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			lblInputParam5.Visible = false;
			// 
			// dtxtInputParam5
			// 
			dtxtInputParam5.Location = new System.Drawing.Point(92, 87);
			dtxtInputParam5.Margin = new Padding(2, 3, 2, 3);
			dtxtInputParam5.Name = "dtxtInputParam5";
			dtxtInputParam5.Size = new System.Drawing.Size(98, 23);
			dtxtInputParam5.TabIndex = 9;
			dtxtInputParam5.Text = "0";
			dtxtInputParam5.Visible = false;
			// 
			// lblInputParam6
			// 
			lblInputParam6.AutoSize = true;
			lblInputParam6.Location = new System.Drawing.Point(200, 84);
			lblInputParam6.Margin = new Padding(2, 0, 2, 0);
			lblInputParam6.MaximumSize = new System.Drawing.Size(0, 28);
			lblInputParam6.MinimumSize = new System.Drawing.Size(0, 28);
			lblInputParam6.Name = "lblInputParam6";
			lblInputParam6.Size = new System.Drawing.Size(39, 28);
			lblInputParam6.TabIndex = 10;
			lblInputParam6.Text = "参数6";
			lblInputParam6.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			lblInputParam6.Visible = false;
			// 
			// dtxtInputParam6
			// 
			dtxtInputParam6.Location = new System.Drawing.Point(290, 87);
			dtxtInputParam6.Margin = new Padding(2, 3, 2, 3);
			dtxtInputParam6.Name = "dtxtInputParam6";
			dtxtInputParam6.Size = new System.Drawing.Size(98, 23);
			dtxtInputParam6.TabIndex = 9;
			dtxtInputParam6.Text = "0";
			dtxtInputParam6.Visible = false;
			// 
			// lblInputParam7
			// 
			lblInputParam7.AutoSize = true;
			lblInputParam7.Location = new System.Drawing.Point(2, 126);
			lblInputParam7.Margin = new Padding(2, 0, 2, 0);
			lblInputParam7.MaximumSize = new System.Drawing.Size(0, 28);
			lblInputParam7.MinimumSize = new System.Drawing.Size(0, 28);
			lblInputParam7.Name = "lblInputParam7";
			lblInputParam7.Size = new System.Drawing.Size(39, 28);
			lblInputParam7.TabIndex = 11;
			lblInputParam7.Text = "参数7";
			lblInputParam7.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			lblInputParam7.Visible = false;
			// 
			// lblInputParam9
			// 
			lblInputParam9.AutoSize = true;
			lblInputParam9.Location = new System.Drawing.Point(2, 168);
			lblInputParam9.Margin = new Padding(2, 0, 2, 0);
			lblInputParam9.MaximumSize = new System.Drawing.Size(0, 28);
			lblInputParam9.MinimumSize = new System.Drawing.Size(0, 28);
			lblInputParam9.Name = "lblInputParam9";
			lblInputParam9.Size = new System.Drawing.Size(39, 28);
			lblInputParam9.TabIndex = 13;
			lblInputParam9.Text = "参数9";
			lblInputParam9.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			lblInputParam9.Visible = false;
			// 
			// lblInputParam11
			// 
			lblInputParam11.AutoSize = true;
			lblInputParam11.Location = new System.Drawing.Point(2, 210);
			lblInputParam11.Margin = new Padding(2, 0, 2, 0);
			lblInputParam11.MaximumSize = new System.Drawing.Size(0, 28);
			lblInputParam11.MinimumSize = new System.Drawing.Size(0, 28);
			lblInputParam11.Name = "lblInputParam11";
			lblInputParam11.Size = new System.Drawing.Size(46, 28);
			lblInputParam11.TabIndex = 15;
			lblInputParam11.Text = "参数11";
			lblInputParam11.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			lblInputParam11.Visible = false;
			// 
			// lblInputParam13
			// 
			lblInputParam13.AutoSize = true;
			lblInputParam13.Location = new System.Drawing.Point(2, 252);
			lblInputParam13.Margin = new Padding(2, 0, 2, 0);
			lblInputParam13.MaximumSize = new System.Drawing.Size(0, 28);
			lblInputParam13.MinimumSize = new System.Drawing.Size(0, 28);
			lblInputParam13.Name = "lblInputParam13";
			lblInputParam13.Size = new System.Drawing.Size(46, 28);
			lblInputParam13.TabIndex = 17;
			lblInputParam13.Text = "参数13";
			lblInputParam13.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			lblInputParam13.Visible = false;
			// 
			// lblInputParam15
			// 
			lblInputParam15.AutoSize = true;
			lblInputParam15.Location = new System.Drawing.Point(2, 294);
			lblInputParam15.Margin = new Padding(2, 0, 2, 0);
			lblInputParam15.MaximumSize = new System.Drawing.Size(0, 28);
			lblInputParam15.MinimumSize = new System.Drawing.Size(0, 28);
			lblInputParam15.Name = "lblInputParam15";
			lblInputParam15.Size = new System.Drawing.Size(46, 28);
			lblInputParam15.TabIndex = 19;
			lblInputParam15.Text = "参数15";
			lblInputParam15.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			lblInputParam15.Visible = false;
			// 
			// lblInputParam17
			// 
			lblInputParam17.AutoSize = true;
			lblInputParam17.Location = new System.Drawing.Point(2, 336);
			lblInputParam17.Margin = new Padding(2, 0, 2, 0);
			lblInputParam17.MaximumSize = new System.Drawing.Size(0, 28);
			lblInputParam17.MinimumSize = new System.Drawing.Size(0, 28);
			lblInputParam17.Name = "lblInputParam17";
			lblInputParam17.Size = new System.Drawing.Size(46, 28);
			lblInputParam17.TabIndex = 21;
			lblInputParam17.Text = "参数17";
			lblInputParam17.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			lblInputParam17.Visible = false;
			// 
			// dtxtInputParam7
			// 
			dtxtInputParam7.Location = new System.Drawing.Point(92, 129);
			dtxtInputParam7.Margin = new Padding(2, 3, 2, 3);
			dtxtInputParam7.Name = "dtxtInputParam7";
			dtxtInputParam7.Size = new System.Drawing.Size(98, 23);
			dtxtInputParam7.TabIndex = 9;
			dtxtInputParam7.Text = "0";
			dtxtInputParam7.Visible = false;
			// 
			// dtxtInputParam9
			// 
			dtxtInputParam9.Location = new System.Drawing.Point(92, 171);
			dtxtInputParam9.Margin = new Padding(2, 3, 2, 3);
			dtxtInputParam9.Name = "dtxtInputParam9";
			dtxtInputParam9.Size = new System.Drawing.Size(98, 23);
			dtxtInputParam9.TabIndex = 9;
			dtxtInputParam9.Text = "0";
			dtxtInputParam9.Visible = false;
			// 
			// dtxtInputParam11
			// 
			dtxtInputParam11.Location = new System.Drawing.Point(92, 213);
			dtxtInputParam11.Margin = new Padding(2, 3, 2, 3);
			dtxtInputParam11.Name = "dtxtInputParam11";
			dtxtInputParam11.Size = new System.Drawing.Size(98, 23);
			dtxtInputParam11.TabIndex = 9;
			dtxtInputParam11.Text = "0";
			dtxtInputParam11.Visible = false;
			// 
			// dtxtInputParam13
			// 
			dtxtInputParam13.Location = new System.Drawing.Point(92, 255);
			dtxtInputParam13.Margin = new Padding(2, 3, 2, 3);
			dtxtInputParam13.Name = "dtxtInputParam13";
			dtxtInputParam13.Size = new System.Drawing.Size(98, 23);
			dtxtInputParam13.TabIndex = 23;
			dtxtInputParam13.Text = "0";
			dtxtInputParam13.Visible = false;
			// 
			// dtxtInputParam15
			// 
			dtxtInputParam15.Location = new System.Drawing.Point(92, 297);
			dtxtInputParam15.Margin = new Padding(2, 3, 2, 3);
			dtxtInputParam15.Name = "dtxtInputParam15";
			dtxtInputParam15.Size = new System.Drawing.Size(98, 23);
			dtxtInputParam15.TabIndex = 25;
			dtxtInputParam15.Text = "0";
			dtxtInputParam15.Visible = false;
			// 
			// dtxtInputParam17
			// 
			dtxtInputParam17.Location = new System.Drawing.Point(92, 339);
			dtxtInputParam17.Margin = new Padding(2, 3, 2, 3);
			dtxtInputParam17.Name = "dtxtInputParam17";
			dtxtInputParam17.Size = new System.Drawing.Size(98, 23);
			dtxtInputParam17.TabIndex = 27;
			dtxtInputParam17.Text = "0";
			dtxtInputParam17.Visible = false;
			// 
			// lblInputParam8
			// 
			lblInputParam8.AutoSize = true;
			lblInputParam8.Location = new System.Drawing.Point(200, 126);
			lblInputParam8.Margin = new Padding(2, 0, 2, 0);
			lblInputParam8.MaximumSize = new System.Drawing.Size(0, 28);
			lblInputParam8.MinimumSize = new System.Drawing.Size(0, 28);
			lblInputParam8.Name = "lblInputParam8";
			lblInputParam8.Size = new System.Drawing.Size(39, 28);
			lblInputParam8.TabIndex = 12;
			lblInputParam8.Text = "参数8";
			lblInputParam8.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			lblInputParam8.Visible = false;
			// 
			// dtxtInputParam8
			// 
			dtxtInputParam8.Location = new System.Drawing.Point(290, 129);
			dtxtInputParam8.Margin = new Padding(2, 3, 2, 3);
			dtxtInputParam8.Name = "dtxtInputParam8";
			dtxtInputParam8.Size = new System.Drawing.Size(98, 23);
			dtxtInputParam8.TabIndex = 9;
			dtxtInputParam8.Text = "0";
			dtxtInputParam8.Visible = false;
			// 
			// lblInputParam10
			// 
			lblInputParam10.AutoSize = true;
			lblInputParam10.Location = new System.Drawing.Point(200, 168);
			lblInputParam10.Margin = new Padding(2, 0, 2, 0);
			lblInputParam10.MaximumSize = new System.Drawing.Size(0, 28);
			lblInputParam10.MinimumSize = new System.Drawing.Size(0, 28);
			lblInputParam10.Name = "lblInputParam10";
			lblInputParam10.Size = new System.Drawing.Size(46, 28);
			lblInputParam10.TabIndex = 14;
			lblInputParam10.Text = "参数10";
			lblInputParam10.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			lblInputParam10.Visible = false;
			// 
			// dtxtInputParam10
			// 
			dtxtInputParam10.Location = new System.Drawing.Point(290, 171);
			dtxtInputParam10.Margin = new Padding(2, 3, 2, 3);
			dtxtInputParam10.Name = "dtxtInputParam10";
			dtxtInputParam10.Size = new System.Drawing.Size(98, 23);
			dtxtInputParam10.TabIndex = 9;
			dtxtInputParam10.Text = "0";
			dtxtInputParam10.Visible = false;
			// 
			// lblInputParam12
			// 
			lblInputParam12.AutoSize = true;
			lblInputParam12.Location = new System.Drawing.Point(200, 210);
			lblInputParam12.Margin = new Padding(2, 0, 2, 0);
			lblInputParam12.MaximumSize = new System.Drawing.Size(0, 28);
			lblInputParam12.MinimumSize = new System.Drawing.Size(0, 28);
			lblInputParam12.Name = "lblInputParam12";
			lblInputParam12.Size = new System.Drawing.Size(46, 28);
			lblInputParam12.TabIndex = 16;
			lblInputParam12.Text = "参数12";
			lblInputParam12.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			lblInputParam12.Visible = false;
			// 
			// dtxtInputParam12
			// 
			dtxtInputParam12.Location = new System.Drawing.Point(290, 213);
			dtxtInputParam12.Margin = new Padding(2, 3, 2, 3);
			dtxtInputParam12.Name = "dtxtInputParam12";
			dtxtInputParam12.Size = new System.Drawing.Size(98, 23);
			dtxtInputParam12.TabIndex = 10;
			dtxtInputParam12.Text = "0";
			dtxtInputParam12.Visible = false;
			// 
			// lblInputParam14
			// 
			lblInputParam14.AutoSize = true;
			lblInputParam14.Location = new System.Drawing.Point(200, 252);
			lblInputParam14.Margin = new Padding(2, 0, 2, 0);
			lblInputParam14.MaximumSize = new System.Drawing.Size(0, 28);
			lblInputParam14.MinimumSize = new System.Drawing.Size(0, 28);
			lblInputParam14.Name = "lblInputParam14";
			lblInputParam14.Size = new System.Drawing.Size(46, 28);
			lblInputParam14.TabIndex = 18;
			lblInputParam14.Text = "参数14";
			lblInputParam14.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			lblInputParam14.Visible = false;
			// 
			// dtxtInputParam14
			// 
			dtxtInputParam14.Location = new System.Drawing.Point(290, 255);
			dtxtInputParam14.Margin = new Padding(2, 3, 2, 3);
			dtxtInputParam14.Name = "dtxtInputParam14";
			dtxtInputParam14.Size = new System.Drawing.Size(98, 23);
			dtxtInputParam14.TabIndex = 24;
			dtxtInputParam14.Text = "0";
			dtxtInputParam14.Visible = false;
			// 
			// lblInputParam16
			// 
			lblInputParam16.AutoSize = true;
			lblInputParam16.Location = new System.Drawing.Point(200, 294);
			lblInputParam16.Margin = new Padding(2, 0, 2, 0);
			lblInputParam16.MaximumSize = new System.Drawing.Size(0, 28);
			lblInputParam16.MinimumSize = new System.Drawing.Size(0, 28);
			lblInputParam16.Name = "lblInputParam16";
			lblInputParam16.Size = new System.Drawing.Size(46, 28);
			lblInputParam16.TabIndex = 20;
			lblInputParam16.Text = "参数16";
			lblInputParam16.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			lblInputParam16.Visible = false;
			// 
			// dtxtInputParam16
			// 
			dtxtInputParam16.Location = new System.Drawing.Point(290, 297);
			dtxtInputParam16.Margin = new Padding(2, 3, 2, 3);
			dtxtInputParam16.Name = "dtxtInputParam16";
			dtxtInputParam16.Size = new System.Drawing.Size(98, 23);
			dtxtInputParam16.TabIndex = 26;
			dtxtInputParam16.Text = "0";
			dtxtInputParam16.Visible = false;
			// 
			// lblInputParam18
			// 
			lblInputParam18.AutoSize = true;
			lblInputParam18.Location = new System.Drawing.Point(200, 336);
			lblInputParam18.Margin = new Padding(2, 0, 2, 0);
			lblInputParam18.MaximumSize = new System.Drawing.Size(0, 28);
			lblInputParam18.MinimumSize = new System.Drawing.Size(0, 28);
			lblInputParam18.Name = "lblInputParam18";
			lblInputParam18.Size = new System.Drawing.Size(46, 28);
			lblInputParam18.TabIndex = 22;
			lblInputParam18.Text = "参数18";
			lblInputParam18.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			lblInputParam18.Visible = false;
			// 
			// dtxtInputParam18
			// 
			dtxtInputParam18.Location = new System.Drawing.Point(290, 339);
			dtxtInputParam18.Margin = new Padding(2, 3, 2, 3);
			dtxtInputParam18.Name = "dtxtInputParam18";
			dtxtInputParam18.Size = new System.Drawing.Size(98, 23);
			dtxtInputParam18.TabIndex = 28;
			dtxtInputParam18.Text = "0";
			dtxtInputParam18.Visible = false;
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
			btnRun.Click += btnRun_Click;
			// 
			// btnLoadImage
			// 
			btnLoadImage.ForeColor = System.Drawing.Color.White;
			btnLoadImage.ImageTransparentColor = System.Drawing.Color.Magenta;
			btnLoadImage.Name = "btnLoadImage";
			btnLoadImage.Size = new System.Drawing.Size(36, 22);
			btnLoadImage.Text = "导图";
			btnLoadImage.Click += btnLoadImage_Click;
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
			btnLoadParas.Click += btnLoadParas_Click;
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
			lblMsg.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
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
			parasTabControl.Controls.Add(tabPageRunParas);
			parasTabControl.Controls.Add(tabPage7);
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
			// tabPageRunParas
			// 
			tabPageRunParas.BackColor = System.Drawing.Color.FromArgb(32, 41, 50);
			tabPageRunParas.Controls.Add(tableLayoutPanel3);
			tabPageRunParas.ForeColor = System.Drawing.Color.White;
			tabPageRunParas.Location = new System.Drawing.Point(4, 26);
			tabPageRunParas.Name = "tabPageRunParas";
			tabPageRunParas.Size = new System.Drawing.Size(403, 516);
			tabPageRunParas.TabIndex = 2;
			tabPageRunParas.Text = "运行参数";
			// 
			// tableLayoutPanel3
			// 
			tableLayoutPanel3.ColumnCount = 1;
			tableLayoutPanel3.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			tableLayoutPanel3.Controls.Add(tableLayoutPanel1, 0, 0);
			tableLayoutPanel3.Controls.Add(grpModel, 0, 1);
			tableLayoutPanel3.Dock = DockStyle.Fill;
			tableLayoutPanel3.Location = new System.Drawing.Point(0, 0);
			tableLayoutPanel3.Name = "tableLayoutPanel3";
			tableLayoutPanel3.RowCount = 2;
			tableLayoutPanel3.RowStyles.Add(new RowStyle(SizeType.Absolute, 100F));
			tableLayoutPanel3.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
			tableLayoutPanel3.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
			tableLayoutPanel3.Size = new System.Drawing.Size(403, 516);
			tableLayoutPanel3.TabIndex = 2;
			// 
			// tableLayoutPanel1
			// 
			tableLayoutPanel1.ColumnCount = 4;
			tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 60F));
			tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 150F));
			tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
			tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			tableLayoutPanel1.Controls.Add(cmbTypeRoi, 1, 0);
			tableLayoutPanel1.Controls.Add(label21, 0, 0);
			tableLayoutPanel1.Controls.Add(label22, 0, 1);
			tableLayoutPanel1.Controls.Add(cmbFixture, 1, 1);
			tableLayoutPanel1.Controls.Add(ckbDrawRoi, 2, 0);
			tableLayoutPanel1.Location = new System.Drawing.Point(3, 3);
			tableLayoutPanel1.Name = "tableLayoutPanel1";
			tableLayoutPanel1.RowCount = 3;
			tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
			tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
			tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
			tableLayoutPanel1.Size = new System.Drawing.Size(323, 94);
			tableLayoutPanel1.TabIndex = 6;
			// 
			// cmbTypeRoi
			// 
			cmbTypeRoi.FormattingEnabled = true;
			cmbTypeRoi.Location = new System.Drawing.Point(63, 3);
			cmbTypeRoi.Name = "cmbTypeRoi";
			cmbTypeRoi.Size = new System.Drawing.Size(121, 25);
			cmbTypeRoi.TabIndex = 1;
			cmbTypeRoi.SelectedIndexChanged += cmbTypeRoi_SelectedIndexChanged;
			// 
			// label21
			// 
			label21.AutoSize = true;
			label21.Dock = DockStyle.Fill;
			label21.Location = new System.Drawing.Point(3, 0);
			label21.Name = "label21";
			label21.Size = new System.Drawing.Size(54, 30);
			label21.TabIndex = 3;
			label21.Text = "ROI";
			label21.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// label22
			// 
			label22.AutoSize = true;
			label22.Dock = DockStyle.Fill;
			label22.Location = new System.Drawing.Point(3, 30);
			label22.Name = "label22";
			label22.Size = new System.Drawing.Size(54, 30);
			label22.TabIndex = 4;
			label22.Text = "Fixture";
			label22.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// cmbFixture
			// 
			cmbFixture.FormattingEnabled = true;
			cmbFixture.Location = new System.Drawing.Point(63, 33);
			cmbFixture.Name = "cmbFixture";
			cmbFixture.Size = new System.Drawing.Size(121, 25);
			cmbFixture.TabIndex = 5;
			cmbFixture.SelectedIndexChanged += cmbFixture_SelectedIndexChanged;
			// 
			// ckbDrawRoi
			// 
			ckbDrawRoi.AutoSize = true;
			ckbDrawRoi.CheckAlign = System.Drawing.ContentAlignment.MiddleCenter;
			ckbDrawRoi.Location = new System.Drawing.Point(213, 3);
			ckbDrawRoi.Name = "ckbDrawRoi";
			ckbDrawRoi.Size = new System.Drawing.Size(14, 14);
			ckbDrawRoi.TabIndex = 2;
			ckbDrawRoi.UseVisualStyleBackColor = true;
			ckbDrawRoi.CheckedChanged += ckbDrawRoi_CheckedChanged;
			// 
			// grpModel
			// 
			grpModel.Dock = DockStyle.Fill;
			grpModel.Location = new System.Drawing.Point(3, 103);
			grpModel.Name = "grpModel";
			grpModel.Size = new System.Drawing.Size(397, 410);
			grpModel.TabIndex = 3;
			grpModel.TabStop = false;
			grpModel.Text = "运行模板";
			// 
			// tabPage7
			// 
			tabPage7.BackColor = System.Drawing.Color.FromArgb(32, 41, 50);
			tabPage7.Controls.Add(tableLayoutPanel2);
			tabPage7.ForeColor = System.Drawing.Color.White;
			tabPage7.Location = new System.Drawing.Point(4, 26);
			tabPage7.Name = "tabPage7";
			tabPage7.Padding = new Padding(3);
			tabPage7.Size = new System.Drawing.Size(403, 516);
			tabPage7.TabIndex = 3;
			tabPage7.Text = "模板参数";
			// 
			// tableLayoutPanel2
			// 
			tableLayoutPanel2.ColumnCount = 4;
			tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 90F));
			tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
			tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 90F));
			tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
			tableLayoutPanel2.Controls.Add(dtxtModelParam13, 1, 7);
			tableLayoutPanel2.Controls.Add(lblModelParam13, 0, 7);
			tableLayoutPanel2.Controls.Add(lblModelParam11, 0, 6);
			tableLayoutPanel2.Controls.Add(dtxtModelParam11, 1, 6);
			tableLayoutPanel2.Controls.Add(lblModelParam9, 0, 5);
			tableLayoutPanel2.Controls.Add(dtxtModelParam9, 1, 5);
			tableLayoutPanel2.Controls.Add(lblModelParam7, 0, 4);
			tableLayoutPanel2.Controls.Add(dtxtModelParam7, 1, 4);
			tableLayoutPanel2.Controls.Add(lblModelParam5, 0, 3);
			tableLayoutPanel2.Controls.Add(dtxtModelParam5, 1, 3);
			tableLayoutPanel2.Controls.Add(lblModelParam3, 0, 2);
			tableLayoutPanel2.Controls.Add(dtxtModelParam3, 1, 2);
			tableLayoutPanel2.Controls.Add(lblModelParam1, 0, 1);
			tableLayoutPanel2.Controls.Add(dtxtModelParam1, 1, 1);
			tableLayoutPanel2.Controls.Add(dtxtModelParam2, 3, 1);
			tableLayoutPanel2.Controls.Add(btnSaveModel, 3, 0);
			tableLayoutPanel2.Controls.Add(lblModelParam2, 2, 1);
			tableLayoutPanel2.Controls.Add(lblModelParam4, 2, 2);
			tableLayoutPanel2.Controls.Add(dtxtModelParam4, 3, 2);
			tableLayoutPanel2.Controls.Add(lblModelParam6, 2, 3);
			tableLayoutPanel2.Controls.Add(dtxtModelParam6, 3, 3);
			tableLayoutPanel2.Controls.Add(lblModelParam8, 2, 4);
			tableLayoutPanel2.Controls.Add(dtxtModelParam8, 3, 4);
			tableLayoutPanel2.Controls.Add(lblModelParam10, 2, 5);
			tableLayoutPanel2.Controls.Add(dtxtModelParam10, 3, 5);
			tableLayoutPanel2.Controls.Add(lblModelParam12, 2, 6);
			tableLayoutPanel2.Controls.Add(dtxtModelParam12, 3, 6);
			tableLayoutPanel2.Controls.Add(lblModelParam14, 2, 7);
			tableLayoutPanel2.Controls.Add(dtxtModelParam14, 3, 7);
			tableLayoutPanel2.Controls.Add(lblModelParam15, 0, 8);
			tableLayoutPanel2.Controls.Add(lblModelParam17, 0, 9);
			tableLayoutPanel2.Controls.Add(dtxtModelParam15, 1, 8);
			tableLayoutPanel2.Controls.Add(dtxtModelParam17, 1, 9);
			tableLayoutPanel2.Controls.Add(lblModelParam16, 2, 8);
			tableLayoutPanel2.Controls.Add(lblModelParam18, 2, 9);
			tableLayoutPanel2.Controls.Add(dtxtModelParam16, 3, 8);
			tableLayoutPanel2.Controls.Add(dtxtModelParam18, 3, 9);
			tableLayoutPanel2.Controls.Add(btnCreateModel, 2, 0);
			tableLayoutPanel2.Controls.Add(lblModelType, 0, 0);
			tableLayoutPanel2.Controls.Add(cmbModelType, 1, 0);
			tableLayoutPanel2.Dock = DockStyle.Fill;
			tableLayoutPanel2.Location = new System.Drawing.Point(3, 3);
			tableLayoutPanel2.Margin = new Padding(2, 3, 2, 3);
			tableLayoutPanel2.Name = "tableLayoutPanel2";
			tableLayoutPanel2.RowCount = 12;
			tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Percent, 8.333333F));
			tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Percent, 8.333333F));
			tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Percent, 8.333333F));
			tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Percent, 8.333333F));
			tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Percent, 8.333333F));
			tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Percent, 8.333333F));
			tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Percent, 8.333333F));
			tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Percent, 8.333333F));
			tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Percent, 8.333333F));
			tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Percent, 8.333333F));
			tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Percent, 8.333333F));
			tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Percent, 8.333333F));
			tableLayoutPanel2.Size = new System.Drawing.Size(397, 510);
			tableLayoutPanel2.TabIndex = 1;
			// 
			// dtxtModelParam13
			// 
			dtxtModelParam13.Location = new System.Drawing.Point(92, 297);
			dtxtModelParam13.Margin = new Padding(2, 3, 2, 3);
			dtxtModelParam13.Name = "dtxtModelParam13";
			dtxtModelParam13.Size = new System.Drawing.Size(98, 23);
			dtxtModelParam13.TabIndex = 23;
			dtxtModelParam13.Text = "0";
			dtxtModelParam13.Visible = false;
			// 
			// lblModelParam13
			// 
			lblModelParam13.AutoSize = true;
			lblModelParam13.Location = new System.Drawing.Point(2, 294);
			lblModelParam13.Margin = new Padding(2, 0, 2, 0);
			lblModelParam13.MaximumSize = new System.Drawing.Size(0, 28);
			lblModelParam13.MinimumSize = new System.Drawing.Size(0, 28);
			lblModelParam13.Name = "lblModelParam13";
			lblModelParam13.Size = new System.Drawing.Size(46, 28);
			lblModelParam13.TabIndex = 17;
			lblModelParam13.Text = "参数13";
			lblModelParam13.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			lblModelParam13.Visible = false;
			// 
			// lblModelParam11
			// 
			lblModelParam11.AutoSize = true;
			lblModelParam11.Location = new System.Drawing.Point(2, 252);
			lblModelParam11.Margin = new Padding(2, 0, 2, 0);
			lblModelParam11.MaximumSize = new System.Drawing.Size(0, 28);
			lblModelParam11.MinimumSize = new System.Drawing.Size(0, 28);
			lblModelParam11.Name = "lblModelParam11";
			lblModelParam11.Size = new System.Drawing.Size(46, 28);
			lblModelParam11.TabIndex = 15;
			lblModelParam11.Text = "参数11";
			lblModelParam11.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			lblModelParam11.Visible = false;
			// 
			// dtxtModelParam11
			// 
			dtxtModelParam11.Location = new System.Drawing.Point(92, 255);
			dtxtModelParam11.Margin = new Padding(2, 3, 2, 3);
			dtxtModelParam11.Name = "dtxtModelParam11";
			dtxtModelParam11.Size = new System.Drawing.Size(98, 23);
			dtxtModelParam11.TabIndex = 9;
			dtxtModelParam11.Text = "0";
			dtxtModelParam11.Visible = false;
			// 
			// lblModelParam9
			// 
			lblModelParam9.AutoSize = true;
			lblModelParam9.Location = new System.Drawing.Point(2, 210);
			lblModelParam9.Margin = new Padding(2, 0, 2, 0);
			lblModelParam9.MaximumSize = new System.Drawing.Size(0, 28);
			lblModelParam9.MinimumSize = new System.Drawing.Size(0, 28);
			lblModelParam9.Name = "lblModelParam9";
			lblModelParam9.Size = new System.Drawing.Size(39, 28);
			lblModelParam9.TabIndex = 13;
			lblModelParam9.Text = "参数9";
			lblModelParam9.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			lblModelParam9.Visible = false;
			// 
			// dtxtModelParam9
			// 
			dtxtModelParam9.Location = new System.Drawing.Point(92, 213);
			dtxtModelParam9.Margin = new Padding(2, 3, 2, 3);
			dtxtModelParam9.Name = "dtxtModelParam9";
			dtxtModelParam9.Size = new System.Drawing.Size(98, 23);
			dtxtModelParam9.TabIndex = 9;
			dtxtModelParam9.Text = "0";
			dtxtModelParam9.Visible = false;
			// 
			// lblModelParam7
			// 
			lblModelParam7.AutoSize = true;
			lblModelParam7.Location = new System.Drawing.Point(2, 168);
			lblModelParam7.Margin = new Padding(2, 0, 2, 0);
			lblModelParam7.MaximumSize = new System.Drawing.Size(0, 28);
			lblModelParam7.MinimumSize = new System.Drawing.Size(0, 28);
			lblModelParam7.Name = "lblModelParam7";
			lblModelParam7.Size = new System.Drawing.Size(39, 28);
			lblModelParam7.TabIndex = 11;
			lblModelParam7.Text = "参数7";
			lblModelParam7.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			lblModelParam7.Visible = false;
			// 
			// dtxtModelParam7
			// 
			dtxtModelParam7.Location = new System.Drawing.Point(92, 171);
			dtxtModelParam7.Margin = new Padding(2, 3, 2, 3);
			dtxtModelParam7.Name = "dtxtModelParam7";
			dtxtModelParam7.Size = new System.Drawing.Size(98, 23);
			dtxtModelParam7.TabIndex = 9;
			dtxtModelParam7.Text = "0";
			dtxtModelParam7.Visible = false;
			// 
			// lblModelParam5
			// 
			lblModelParam5.AutoSize = true;
			lblModelParam5.Location = new System.Drawing.Point(2, 126);
			lblModelParam5.Margin = new Padding(2, 0, 2, 0);
			lblModelParam5.MaximumSize = new System.Drawing.Size(0, 28);
			lblModelParam5.MinimumSize = new System.Drawing.Size(0, 28);
			lblModelParam5.Name = "lblModelParam5";
			lblModelParam5.Size = new System.Drawing.Size(39, 28);
			lblModelParam5.TabIndex = 9;
			lblModelParam5.Text = "参数5";
			lblModelParam5.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			lblModelParam5.Visible = false;
			// 
			// dtxtModelParam5
			// 
			dtxtModelParam5.Location = new System.Drawing.Point(92, 129);
			dtxtModelParam5.Margin = new Padding(2, 3, 2, 3);
			dtxtModelParam5.Name = "dtxtModelParam5";
			dtxtModelParam5.Size = new System.Drawing.Size(98, 23);
			dtxtModelParam5.TabIndex = 9;
			dtxtModelParam5.Text = "0";
			dtxtModelParam5.Visible = false;
			// 
			// lblModelParam3
			// 
			lblModelParam3.AutoSize = true;
			lblModelParam3.Location = new System.Drawing.Point(2, 84);
			lblModelParam3.Margin = new Padding(2, 0, 2, 0);
			lblModelParam3.MaximumSize = new System.Drawing.Size(0, 28);
			lblModelParam3.MinimumSize = new System.Drawing.Size(0, 28);
			lblModelParam3.Name = "lblModelParam3";
			lblModelParam3.Size = new System.Drawing.Size(39, 28);
			lblModelParam3.TabIndex = 2;
			lblModelParam3.Text = "参数3";
			lblModelParam3.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			lblModelParam3.Visible = false;
			// 
			// dtxtModelParam3
			// 
			dtxtModelParam3.Location = new System.Drawing.Point(92, 87);
			dtxtModelParam3.Margin = new Padding(2, 3, 2, 3);
			dtxtModelParam3.Name = "dtxtModelParam3";
			dtxtModelParam3.Size = new System.Drawing.Size(98, 23);
			dtxtModelParam3.TabIndex = 7;
			dtxtModelParam3.Text = "0";
			dtxtModelParam3.Visible = false;
			// 
			// lblModelParam1
			// 
			lblModelParam1.AutoSize = true;
			lblModelParam1.Location = new System.Drawing.Point(2, 42);
			lblModelParam1.Margin = new Padding(2, 0, 2, 0);
			lblModelParam1.MaximumSize = new System.Drawing.Size(0, 28);
			lblModelParam1.MinimumSize = new System.Drawing.Size(0, 28);
			lblModelParam1.Name = "lblModelParam1";
			lblModelParam1.Size = new System.Drawing.Size(39, 28);
			lblModelParam1.TabIndex = 0;
			lblModelParam1.Text = "参数1";
			lblModelParam1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			lblModelParam1.Visible = false;
			// 
			// dtxtModelParam1
			// 
			dtxtModelParam1.Location = new System.Drawing.Point(92, 45);
			dtxtModelParam1.Margin = new Padding(2, 3, 2, 3);
			dtxtModelParam1.Name = "dtxtModelParam1";
			dtxtModelParam1.Size = new System.Drawing.Size(98, 23);
			dtxtModelParam1.TabIndex = 5;
			dtxtModelParam1.Text = "0";
			dtxtModelParam1.Visible = false;
			// 
			// dtxtModelParam2
			// 
			dtxtModelParam2.Location = new System.Drawing.Point(290, 45);
			dtxtModelParam2.Margin = new Padding(2, 3, 2, 3);
			dtxtModelParam2.Name = "dtxtModelParam2";
			dtxtModelParam2.Size = new System.Drawing.Size(98, 23);
			dtxtModelParam2.TabIndex = 6;
			dtxtModelParam2.Text = "0";
			dtxtModelParam2.Visible = false;
			// 
			// btnSaveModel
			// 
			btnSaveModel.Location = new System.Drawing.Point(291, 3);
			btnSaveModel.Name = "btnSaveModel";
			btnSaveModel.Size = new System.Drawing.Size(75, 23);
			btnSaveModel.TabIndex = 30;
			btnSaveModel.Text = "保存模板";
			btnSaveModel.UseVisualStyleBackColor = true;
			btnSaveModel.Click += btnSaveModel_Click;
			// 
			// lblModelParam2
			// 
			lblModelParam2.AutoSize = true;
			lblModelParam2.Location = new System.Drawing.Point(200, 42);
			lblModelParam2.Margin = new Padding(2, 0, 2, 0);
			lblModelParam2.MaximumSize = new System.Drawing.Size(0, 28);
			lblModelParam2.MinimumSize = new System.Drawing.Size(0, 28);
			lblModelParam2.Name = "lblModelParam2";
			lblModelParam2.Size = new System.Drawing.Size(39, 28);
			lblModelParam2.TabIndex = 1;
			lblModelParam2.Text = "参数2";
			lblModelParam2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			lblModelParam2.Visible = false;
			// 
			// lblModelParam4
			// 
			lblModelParam4.AutoSize = true;
			lblModelParam4.Location = new System.Drawing.Point(200, 84);
			lblModelParam4.Margin = new Padding(2, 0, 2, 0);
			lblModelParam4.MaximumSize = new System.Drawing.Size(0, 28);
			lblModelParam4.MinimumSize = new System.Drawing.Size(0, 28);
			lblModelParam4.Name = "lblModelParam4";
			lblModelParam4.Size = new System.Drawing.Size(39, 28);
			lblModelParam4.TabIndex = 3;
			lblModelParam4.Text = "参数4";
			lblModelParam4.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			lblModelParam4.Visible = false;
			// 
			// dtxtModelParam4
			// 
			dtxtModelParam4.Location = new System.Drawing.Point(290, 87);
			dtxtModelParam4.Margin = new Padding(2, 3, 2, 3);
			dtxtModelParam4.Name = "dtxtModelParam4";
			dtxtModelParam4.Size = new System.Drawing.Size(98, 23);
			dtxtModelParam4.TabIndex = 8;
			dtxtModelParam4.Text = "0";
			dtxtModelParam4.Visible = false;
			// 
			// lblModelParam6
			// 
			lblModelParam6.AutoSize = true;
			lblModelParam6.Location = new System.Drawing.Point(200, 126);
			lblModelParam6.Margin = new Padding(2, 0, 2, 0);
			lblModelParam6.MaximumSize = new System.Drawing.Size(0, 28);
			lblModelParam6.MinimumSize = new System.Drawing.Size(0, 28);
			lblModelParam6.Name = "lblModelParam6";
			lblModelParam6.Size = new System.Drawing.Size(39, 28);
			lblModelParam6.TabIndex = 10;
			lblModelParam6.Text = "参数6";
			lblModelParam6.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			lblModelParam6.Visible = false;
			// 
			// dtxtModelParam6
			// 
			dtxtModelParam6.Location = new System.Drawing.Point(290, 129);
			dtxtModelParam6.Margin = new Padding(2, 3, 2, 3);
			dtxtModelParam6.Name = "dtxtModelParam6";
			dtxtModelParam6.Size = new System.Drawing.Size(98, 23);
			dtxtModelParam6.TabIndex = 9;
			dtxtModelParam6.Text = "0";
			dtxtModelParam6.Visible = false;
			// 
			// lblModelParam8
			// 
			lblModelParam8.AutoSize = true;
			lblModelParam8.Location = new System.Drawing.Point(200, 168);
			lblModelParam8.Margin = new Padding(2, 0, 2, 0);
			lblModelParam8.MaximumSize = new System.Drawing.Size(0, 28);
			lblModelParam8.MinimumSize = new System.Drawing.Size(0, 28);
			lblModelParam8.Name = "lblModelParam8";
			lblModelParam8.Size = new System.Drawing.Size(39, 28);
			lblModelParam8.TabIndex = 12;
			lblModelParam8.Text = "参数8";
			lblModelParam8.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			lblModelParam8.Visible = false;
			// 
			// dtxtModelParam8
			// 
			dtxtModelParam8.Location = new System.Drawing.Point(290, 171);
			dtxtModelParam8.Margin = new Padding(2, 3, 2, 3);
			dtxtModelParam8.Name = "dtxtModelParam8";
			dtxtModelParam8.Size = new System.Drawing.Size(98, 23);
			dtxtModelParam8.TabIndex = 9;
			dtxtModelParam8.Text = "0";
			dtxtModelParam8.Visible = false;
			// 
			// lblModelParam10
			// 
			lblModelParam10.AutoSize = true;
			lblModelParam10.Location = new System.Drawing.Point(200, 210);
			lblModelParam10.Margin = new Padding(2, 0, 2, 0);
			lblModelParam10.MaximumSize = new System.Drawing.Size(0, 28);
			lblModelParam10.MinimumSize = new System.Drawing.Size(0, 28);
			lblModelParam10.Name = "lblModelParam10";
			lblModelParam10.Size = new System.Drawing.Size(46, 28);
			lblModelParam10.TabIndex = 14;
			lblModelParam10.Text = "参数10";
			lblModelParam10.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			lblModelParam10.Visible = false;
			// 
			// dtxtModelParam10
			// 
			dtxtModelParam10.Location = new System.Drawing.Point(290, 213);
			dtxtModelParam10.Margin = new Padding(2, 3, 2, 3);
			dtxtModelParam10.Name = "dtxtModelParam10";
			dtxtModelParam10.Size = new System.Drawing.Size(98, 23);
			dtxtModelParam10.TabIndex = 9;
			dtxtModelParam10.Text = "1";
			dtxtModelParam10.Visible = false;
			// 
			// lblModelParam12
			// 
			lblModelParam12.AutoSize = true;
			lblModelParam12.Location = new System.Drawing.Point(200, 252);
			lblModelParam12.Margin = new Padding(2, 0, 2, 0);
			lblModelParam12.MaximumSize = new System.Drawing.Size(0, 28);
			lblModelParam12.MinimumSize = new System.Drawing.Size(0, 28);
			lblModelParam12.Name = "lblModelParam12";
			lblModelParam12.Size = new System.Drawing.Size(46, 28);
			lblModelParam12.TabIndex = 16;
			lblModelParam12.Text = "参数12";
			lblModelParam12.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			lblModelParam12.Visible = false;
			// 
			// dtxtModelParam12
			// 
			dtxtModelParam12.Location = new System.Drawing.Point(290, 255);
			dtxtModelParam12.Margin = new Padding(2, 3, 2, 3);
			dtxtModelParam12.Name = "dtxtModelParam12";
			dtxtModelParam12.Size = new System.Drawing.Size(98, 23);
			dtxtModelParam12.TabIndex = 10;
			dtxtModelParam12.Text = "1";
			dtxtModelParam12.Visible = false;
			// 
			// lblModelParam14
			// 
			lblModelParam14.AutoSize = true;
			lblModelParam14.Location = new System.Drawing.Point(200, 294);
			lblModelParam14.Margin = new Padding(2, 0, 2, 0);
			lblModelParam14.MaximumSize = new System.Drawing.Size(0, 28);
			lblModelParam14.MinimumSize = new System.Drawing.Size(0, 28);
			lblModelParam14.Name = "lblModelParam14";
			lblModelParam14.Size = new System.Drawing.Size(46, 28);
			lblModelParam14.TabIndex = 18;
			lblModelParam14.Text = "参数14";
			lblModelParam14.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			lblModelParam14.Visible = false;
			// 
			// dtxtModelParam14
			// 
			dtxtModelParam14.Location = new System.Drawing.Point(290, 297);
			dtxtModelParam14.Margin = new Padding(2, 3, 2, 3);
			dtxtModelParam14.Name = "dtxtModelParam14";
			dtxtModelParam14.Size = new System.Drawing.Size(98, 23);
			dtxtModelParam14.TabIndex = 24;
			dtxtModelParam14.Text = "0";
			dtxtModelParam14.Visible = false;
			// 
			// lblModelParam15
			// 
			lblModelParam15.AutoSize = true;
			lblModelParam15.Location = new System.Drawing.Point(2, 336);
			lblModelParam15.Margin = new Padding(2, 0, 2, 0);
			lblModelParam15.MaximumSize = new System.Drawing.Size(0, 28);
			lblModelParam15.MinimumSize = new System.Drawing.Size(0, 28);
			lblModelParam15.Name = "lblModelParam15";
			lblModelParam15.Size = new System.Drawing.Size(46, 28);
			lblModelParam15.TabIndex = 19;
			lblModelParam15.Text = "参数15";
			lblModelParam15.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			lblModelParam15.Visible = false;
			// 
			// lblModelParam17
			// 
			lblModelParam17.AutoSize = true;
			lblModelParam17.Location = new System.Drawing.Point(2, 378);
			lblModelParam17.Margin = new Padding(2, 0, 2, 0);
			lblModelParam17.MaximumSize = new System.Drawing.Size(0, 28);
			lblModelParam17.MinimumSize = new System.Drawing.Size(0, 28);
			lblModelParam17.Name = "lblModelParam17";
			lblModelParam17.Size = new System.Drawing.Size(46, 28);
			lblModelParam17.TabIndex = 21;
			lblModelParam17.Text = "参数17";
			lblModelParam17.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			lblModelParam17.Visible = false;
			// 
			// dtxtModelParam15
			// 
			dtxtModelParam15.Location = new System.Drawing.Point(92, 339);
			dtxtModelParam15.Margin = new Padding(2, 3, 2, 3);
			dtxtModelParam15.Name = "dtxtModelParam15";
			dtxtModelParam15.Size = new System.Drawing.Size(98, 23);
			dtxtModelParam15.TabIndex = 25;
			dtxtModelParam15.Text = "0";
			dtxtModelParam15.Visible = false;
			// 
			// dtxtModelParam17
			// 
			dtxtModelParam17.Location = new System.Drawing.Point(92, 381);
			dtxtModelParam17.Margin = new Padding(2, 3, 2, 3);
			dtxtModelParam17.Name = "dtxtModelParam17";
			dtxtModelParam17.Size = new System.Drawing.Size(98, 23);
			dtxtModelParam17.TabIndex = 27;
			dtxtModelParam17.Text = "0";
			dtxtModelParam17.Visible = false;
			// 
			// lblModelParam16
			// 
			lblModelParam16.AutoSize = true;
			lblModelParam16.Location = new System.Drawing.Point(200, 336);
			lblModelParam16.Margin = new Padding(2, 0, 2, 0);
			lblModelParam16.MaximumSize = new System.Drawing.Size(0, 28);
			lblModelParam16.MinimumSize = new System.Drawing.Size(0, 28);
			lblModelParam16.Name = "lblModelParam16";
			lblModelParam16.Size = new System.Drawing.Size(46, 28);
			lblModelParam16.TabIndex = 20;
			lblModelParam16.Text = "参数16";
			lblModelParam16.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			lblModelParam16.Visible = false;
			// 
			// lblModelParam18
			// 
			lblModelParam18.AutoSize = true;
			lblModelParam18.Location = new System.Drawing.Point(200, 378);
			lblModelParam18.Margin = new Padding(2, 0, 2, 0);
			lblModelParam18.MaximumSize = new System.Drawing.Size(0, 28);
			lblModelParam18.MinimumSize = new System.Drawing.Size(0, 28);
			lblModelParam18.Name = "lblModelParam18";
			lblModelParam18.Size = new System.Drawing.Size(46, 28);
			lblModelParam18.TabIndex = 22;
			lblModelParam18.Text = "参数18";
			lblModelParam18.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			lblModelParam18.Visible = false;
			// 
			// dtxtModelParam16
			// 
			dtxtModelParam16.Location = new System.Drawing.Point(290, 339);
			dtxtModelParam16.Margin = new Padding(2, 3, 2, 3);
			dtxtModelParam16.Name = "dtxtModelParam16";
			dtxtModelParam16.Size = new System.Drawing.Size(98, 23);
			dtxtModelParam16.TabIndex = 26;
			dtxtModelParam16.Text = "0";
			dtxtModelParam16.Visible = false;
			// 
			// dtxtModelParam18
			// 
			dtxtModelParam18.Location = new System.Drawing.Point(290, 381);
			dtxtModelParam18.Margin = new Padding(2, 3, 2, 3);
			dtxtModelParam18.Name = "dtxtModelParam18";
			dtxtModelParam18.Size = new System.Drawing.Size(98, 23);
			dtxtModelParam18.TabIndex = 28;
			dtxtModelParam18.Text = "0";
			dtxtModelParam18.Visible = false;
			// 
			// btnCreateModel
			// 
			btnCreateModel.Location = new System.Drawing.Point(201, 3);
			btnCreateModel.Name = "btnCreateModel";
			btnCreateModel.Size = new System.Drawing.Size(75, 23);
			btnCreateModel.TabIndex = 29;
			btnCreateModel.Text = "创建模板";
			btnCreateModel.UseVisualStyleBackColor = true;
			btnCreateModel.Click += btnCreateModel_Click;
			// 
			// lblModelType
			// 
			lblModelType.AutoSize = true;
			lblModelType.Location = new System.Drawing.Point(2, 0);
			lblModelType.Margin = new Padding(2, 0, 2, 0);
			lblModelType.MaximumSize = new System.Drawing.Size(0, 28);
			lblModelType.MinimumSize = new System.Drawing.Size(0, 28);
			lblModelType.Name = "lblModelType";
			lblModelType.Size = new System.Drawing.Size(56, 28);
			lblModelType.TabIndex = 31;
			lblModelType.Text = "匹配算法";
			lblModelType.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// cmbModelType
			// 
			cmbModelType.Font = new System.Drawing.Font("Microsoft YaHei UI", 9F);
			cmbModelType.FormattingEnabled = true;
			cmbModelType.Location = new System.Drawing.Point(93, 3);
			cmbModelType.Name = "cmbModelType";
			cmbModelType.Size = new System.Drawing.Size(97, 25);
			cmbModelType.TabIndex = 32;
			cmbModelType.SelectedIndexChanged += cmbModelType_SelectedIndexChanged;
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
			tableLayoutResults.Controls.Add(dtxtCount, 1, 4);
			tableLayoutResults.Controls.Add(label5, 0, 0);
			tableLayoutResults.Controls.Add(label6, 0, 1);
			tableLayoutResults.Controls.Add(label7, 0, 2);
			tableLayoutResults.Controls.Add(dtxtCenterX, 1, 0);
			tableLayoutResults.Controls.Add(dtxtCenterY, 1, 1);
			tableLayoutResults.Controls.Add(dtxtPhi, 1, 2);
			tableLayoutResults.Controls.Add(label8, 0, 3);
			tableLayoutResults.Controls.Add(dtxtScore, 1, 3);
			tableLayoutResults.Controls.Add(label9, 0, 4);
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
			// dtxtCount
			// 
			dtxtCount.Location = new System.Drawing.Point(103, 207);
			dtxtCount.Name = "dtxtCount";
			dtxtCount.ReadOnly = true;
			dtxtCount.Size = new System.Drawing.Size(291, 23);
			dtxtCount.TabIndex = 11;
			// 
			// label5
			// 
			label5.AutoSize = true;
			label5.Dock = DockStyle.Fill;
			label5.Location = new System.Drawing.Point(2, 0);
			label5.Margin = new Padding(2, 0, 2, 0);
			label5.MaximumSize = new System.Drawing.Size(0, 28);
			label5.MinimumSize = new System.Drawing.Size(0, 28);
			label5.Name = "label5";
			label5.Size = new System.Drawing.Size(96, 28);
			label5.TabIndex = 0;
			label5.Text = "X";
			label5.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// label6
			// 
			label6.AutoSize = true;
			label6.Dock = DockStyle.Fill;
			label6.Location = new System.Drawing.Point(2, 51);
			label6.Margin = new Padding(2, 0, 2, 0);
			label6.MaximumSize = new System.Drawing.Size(0, 28);
			label6.MinimumSize = new System.Drawing.Size(0, 28);
			label6.Name = "label6";
			label6.Size = new System.Drawing.Size(96, 28);
			label6.TabIndex = 1;
			label6.Text = "Y";
			label6.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// label7
			// 
			label7.AutoSize = true;
			label7.Dock = DockStyle.Fill;
			label7.Location = new System.Drawing.Point(2, 102);
			label7.Margin = new Padding(2, 0, 2, 0);
			label7.MaximumSize = new System.Drawing.Size(0, 28);
			label7.MinimumSize = new System.Drawing.Size(0, 28);
			label7.Name = "label7";
			label7.Size = new System.Drawing.Size(96, 28);
			label7.TabIndex = 2;
			label7.Text = "弧度(rad)";
			label7.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// dtxtCenterX
			// 
			dtxtCenterX.Dock = DockStyle.Fill;
			dtxtCenterX.Location = new System.Drawing.Point(102, 3);
			dtxtCenterX.Margin = new Padding(2, 3, 2, 3);
			dtxtCenterX.Name = "dtxtCenterX";
			dtxtCenterX.ReadOnly = true;
			dtxtCenterX.Size = new System.Drawing.Size(293, 23);
			dtxtCenterX.TabIndex = 5;
			// 
			// dtxtCenterY
			// 
			dtxtCenterY.Dock = DockStyle.Fill;
			dtxtCenterY.Location = new System.Drawing.Point(102, 54);
			dtxtCenterY.Margin = new Padding(2, 3, 2, 3);
			dtxtCenterY.Name = "dtxtCenterY";
			dtxtCenterY.ReadOnly = true;
			dtxtCenterY.Size = new System.Drawing.Size(293, 23);
			dtxtCenterY.TabIndex = 6;
			// 
			// dtxtPhi
			// 
			dtxtPhi.Dock = DockStyle.Fill;
			dtxtPhi.Location = new System.Drawing.Point(102, 105);
			dtxtPhi.Margin = new Padding(2, 3, 2, 3);
			dtxtPhi.Name = "dtxtPhi";
			dtxtPhi.ReadOnly = true;
			dtxtPhi.Size = new System.Drawing.Size(293, 23);
			dtxtPhi.TabIndex = 7;
			// 
			// label8
			// 
			label8.AutoSize = true;
			label8.Dock = DockStyle.Fill;
			label8.Location = new System.Drawing.Point(3, 153);
			label8.Name = "label8";
			label8.Size = new System.Drawing.Size(94, 51);
			label8.TabIndex = 8;
			label8.Text = "分数";
			label8.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// dtxtScore
			// 
			dtxtScore.Location = new System.Drawing.Point(103, 156);
			dtxtScore.Name = "dtxtScore";
			dtxtScore.ReadOnly = true;
			dtxtScore.Size = new System.Drawing.Size(291, 23);
			dtxtScore.TabIndex = 9;
			// 
			// label9
			// 
			label9.AutoSize = true;
			label9.Dock = DockStyle.Fill;
			label9.Location = new System.Drawing.Point(3, 204);
			label9.Name = "label9";
			label9.Size = new System.Drawing.Size(94, 51);
			label9.TabIndex = 10;
			label9.Text = "数量";
			label9.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// imgTabControl
			// 
			imgTabControl.Controls.Add(tabPageInputImage);
			imgTabControl.Controls.Add(tabPageModelImage);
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
			// pnlInputImage
			// 
			pnlInputImage.Dock = DockStyle.Fill;
			pnlInputImage.Location = new System.Drawing.Point(3, 3);
			pnlInputImage.Margin = new Padding(4);
			pnlInputImage.Name = "pnlInputImage";
			pnlInputImage.Size = new System.Drawing.Size(607, 510);
			pnlInputImage.TabIndex = 44;
			// 
			// tabPageModelImage
			// 
			tabPageModelImage.BackColor = System.Drawing.Color.FromArgb(32, 41, 50);
			tabPageModelImage.Controls.Add(pnlCreateModelImage);
			tabPageModelImage.ForeColor = System.Drawing.Color.White;
			tabPageModelImage.Location = new System.Drawing.Point(4, 26);
			tabPageModelImage.Name = "tabPageModelImage";
			tabPageModelImage.Size = new System.Drawing.Size(613, 516);
			tabPageModelImage.TabIndex = 2;
			tabPageModelImage.Text = "模板图像";
			// 
			// pnlCreateModelImage
			// 
			pnlCreateModelImage.Dock = DockStyle.Fill;
			pnlCreateModelImage.Location = new System.Drawing.Point(0, 0);
			pnlCreateModelImage.Name = "pnlCreateModelImage";
			pnlCreateModelImage.Size = new System.Drawing.Size(613, 516);
			pnlCreateModelImage.TabIndex = 0;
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
			pnlRecordImage.Margin = new Padding(4);
			pnlRecordImage.Name = "pnlRecordImage";
			pnlRecordImage.Size = new System.Drawing.Size(607, 510);
			pnlRecordImage.TabIndex = 45;
			// 
			// FindModelToolEdit
			// 
			AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(MainTableLayoutPanel);
			Controls.Add(BtmStatusStrip);
			Controls.Add(TopToolStrip);
			Margin = new Padding(2, 3, 2, 3);
			Name = "FindModelToolEdit";
			Size = new System.Drawing.Size(1044, 599);
			Load += FindModelToolEdit_Load;
			SizeChanged += FindModelToolEdit_SizeChanged;
			tablePanelParas.ResumeLayout(false);
			tablePanelParas.PerformLayout();
			TopToolStrip.ResumeLayout(false);
			TopToolStrip.PerformLayout();
			BtmStatusStrip.ResumeLayout(false);
			BtmStatusStrip.PerformLayout();
			MainTableLayoutPanel.ResumeLayout(false);
			parasTabControl.ResumeLayout(false);
			tabPage1.ResumeLayout(false);
			tabPageRunParas.ResumeLayout(false);
			tableLayoutPanel3.ResumeLayout(false);
			tableLayoutPanel1.ResumeLayout(false);
			tableLayoutPanel1.PerformLayout();
			tabPage7.ResumeLayout(false);
			tableLayoutPanel2.ResumeLayout(false);
			tableLayoutPanel2.PerformLayout();
			tabPage2.ResumeLayout(false);
			tableLayoutResults.ResumeLayout(false);
			tableLayoutResults.PerformLayout();
			imgTabControl.ResumeLayout(false);
			tabPageInputImage.ResumeLayout(false);
			tabPageModelImage.ResumeLayout(false);
			tabPageRecordImage.ResumeLayout(false);
			ResumeLayout(false);
			PerformLayout();
		}

		#endregion
	}
}
