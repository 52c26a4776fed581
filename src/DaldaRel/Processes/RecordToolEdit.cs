/*
 * Edits a RecordTool: the grid shows the tool's key/value inputs, pnlOutput holds one
 * RecordControl per record, and the right pane hosts the image window. LoadParas copies the tool
 * into the UI, and UpdataInputs copies the UI back through SetInputs, ClearRecord and AddRecord.
 * The run button calls Run, then on the UI thread shows the elapsed time, refreshes the grid and
 * draws the input image with the record's OK/NG objects and messages. The + and - buttons change
 * the tool's record list and rebuild the panel.
 */
using HalconDotNet;
using DaldaRel.Alogrithms;
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace DaldaRel.Processes
{
    public partial class RecordToolEdit : TAlgorithmEdit
    {
        /// <summary>
        /// A null subject gets a new RecordTool. Every method below casts Subject to RecordTool, so
        /// a subject passed in must be one.
        /// </summary>
        public RecordToolEdit(RecordTool subject = null)
        {
            InitializeComponent();

            if (subject == null)
                subject = new RecordTool();
            Subject = subject;

            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);

            // UpdataInputs reads cells by the names "Key" and "Value", so renaming these columns
            // breaks it.
            DataGridInputs.Columns.Add("Key", "键");
            DataGridInputs.Columns.Add("Value", "值");

            // Rebuild on resize so each RecordControl takes the new pnlOutput width. Before the
            // handle exists (docking in a host) LoadParas cannot Invoke; Load fills the panel then.
            this.SizeChanged += (s, e) =>
            {
                if (IsHandleCreated) this.LoadParas();
            };
        }
        private void RecordToolEdit_Load(object sender, EventArgs e)
        {
            // The inherited image window is moved into the right pane here, so the run handler
            // draws inside this control.
            pnlRecord.Controls.Add(this.inputImageHSmartWindowControl);
            this.inputImageHSmartWindowControl.Dock = DockStyle.Fill;

            LoadParas();
        }

        /// <summary>
        /// 加载参数到界面
        /// </summary>
        public override void LoadParas()
        {
            // Invoke blocks until the body runs on the UI thread, and it needs a window handle.
            // That is why the SizeChanged handler checks IsHandleCreated first.
            this.Invoke(new Action(() =>
            {
                var inputs = ((RecordTool)Subject).GetInputs();
                DataGridInputs.Rows.Clear();

                foreach (var item in inputs)
                {
                    DataGridInputs.Rows.Add(item.Key,item.Value);
                }

                pnlOutput.Controls.Clear();
                var records = ((RecordTool)Subject).GetRecords();
                foreach (var item in records)
                {
                    var key = item.Key;
                    var value = item.Value;
                    // Each row is placed by its key, not by its position in the loop, so keys are
                    // treated as 1-based. For example, key 3 with a control height of 30 lands at
                    // y = 60. A gap in the keys leaves an empty slot.
                    var userControl = new RecordControl(key, value, Subject.Params.Inputs);
                    userControl.Width = pnlOutput.Width;
                    pnlOutput.Controls.Add(userControl);
                    userControl.Location = new System.Drawing.Point(0, userControl.Height * (key - 1));
                }
            }));
        }
        private void btnCompileCode_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// 运行工具
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnRunCode_Click(object sender, EventArgs e)
        {
            // If the subject has no image, the editor keeps its previous InputImage.
            if (Subject.InputImage != null)
                InputImage = Subject.InputImage;

            // The elapsed time is read inside the queued callback, so it covers Run plus any wait
            // before the callback executes.
            DateTime startTime = DateTime.Now;
            Run();
            this.BeginInvoke(new Action(() =>
            {
                lblRunTime.Text = $"{(DateTime.Now - startTime).TotalMilliseconds}ms";
                // UpdataOutputs queues its own BeginInvoke, so the grid refresh runs after this
                // callback finishes.
                UpdataOutputs();

                if (Subject.InputImage != null)
                {
                    if (Subject.InputImage is HObject)
                    {
                        HOperatorSet.GetImageSize((HObject)Subject.InputImage, out HTuple width, out HTuple height);

                        inputImageHSmartWindowControl.ShowHoImage((HObject)Subject.InputImage, true);
                    }
                }

                // Msg, Result, Column and Row are read in parallel by index, bounded by
                // Msg.Length. A Result of 1 selects the true flag, and the column is passed before
                // the row.
                if (Subject.Record is MsgRecord msgRecord)
                {
                    inputImageHSmartWindowControl.DispObj(msgRecord.RecordObject_OK, true);
                    inputImageHSmartWindowControl.DispObj(msgRecord.RecordObject_NG, false);
                    for (int i = 0; i < msgRecord.Msg.Length; i++)
                        inputImageHSmartWindowControl.ShowMsg((string)msgRecord.Msg[i], (int)msgRecord.Result[i] == 1, (double)msgRecord.Column[i], (double)msgRecord.Row[i], 0);
                }
                else
                {
                    // A record that is neither MsgRecord nor ObjectRecord draws nothing over the
                    // image.
                    if (Subject.Record is ObjectRecord objectRecord)
                    {
                        inputImageHSmartWindowControl.DispObj(objectRecord.RecordObject_OK, true);
                        inputImageHSmartWindowControl.DispObj(objectRecord.RecordObject_NG, false);
                    }
                }
                // 释放工具不需要的内存
                GC.Collect();

            }));
        }

        /// <summary>
        /// 拖拽输入信息
        /// </summary>
        public override void UpdataInputs()
        {
            Dictionary<string, object> inputs = new Dictionary<string, object>();
            // Rows with no key, including the grid's blank new row, are skipped. A key typed twice
            // keeps the later row's value.
            foreach (DataGridViewRow row in DataGridInputs.Rows)
            {
                // 判断是否是新的输入， 如果为用户自定义输入 则赋值
                if (row.Cells["Key"].Value == null || string.IsNullOrEmpty(row.Cells["Key"].Value.ToString()))
                {
                    continue;
                }
                string key = row.Cells["Key"].Value?.ToString();
                object value = row.Cells["Value"].Value;

                if(!string.IsNullOrEmpty(key))
                    inputs[key] = value;
            }
            ((RecordTool)Subject).SetInputs(inputs);


            ((RecordTool)Subject).ClearRecord();
            // Records are re-added in pnlOutput control order. That is the order LoadParas created
            // them in, so the tool gets them back in GetRecords order.
            foreach (var item in pnlOutput.Controls)
            {
                if (item is RecordControl recordControl)
                {
                    ((RecordTool)Subject).AddRecord(recordControl.GetUserRecord());
                }
            }
        }

        public override void UpdataOutputs()
        {
            // This refreshes only the input grid, and it returns before the refresh happens. The
            // record panel is left as it is.
            this.BeginInvoke(new Action(() =>
            {
                DataGridInputs.Rows.Clear();

                var inputs = ((RecordTool)Subject).GetInputs();

                foreach (var item in inputs)
                {
                    DataGridInputs.Rows.Add(item.Key, item.Value);
                }
            }));
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            ((RecordTool)Subject).AddRecord(new UserRecord());
            // The panel is rebuilt from the tool, so unsaved edits in the existing RecordControls
            // are discarded unless UpdataInputs ran first.
            LoadParas();
        }

        private void btnDel_Click(object sender, EventArgs e)
        {
            ((RecordTool)Subject).RemoveLastRecord();
            // Like the add button, this rebuilds the panel from the tool's record list.
            LoadParas();
        }
    }
}
