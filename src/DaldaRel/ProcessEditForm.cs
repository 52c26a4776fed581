/*
 * Hosts an editor for one process step and saves it when the window closes. On load it looks for a
 * type named after the step's full type name plus "Edit", builds it with the step and docks it in
 * the panel. Without such a type it shows the file at fullPath as plain text instead. On closing
 * it asks whether to save, then either has the editor save its subject to the file's folder or
 * writes the text back after a JSON check, and finally releases the editor and the step.
 */
using DaldaRel.Alogrithms;
using Newtonsoft.Json;
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace DaldaRel
{
    public class ProcessEditForm : Form
    {
        public Panel panel;
        /// <summary>
        /// Starts as an empty control so the closing code has something to dispose even when no
        /// editor replaced it.
        /// </summary>
        public UserControl userControl = new UserControl();
        /// <summary>
        /// The step being edited; when it is null, Load does nothing and closing skips the save
        /// prompt.
        /// </summary>
        private IProcess OriProcess = null;
        private string fullPath = string.Empty;
        /// <summary>
        /// Set only after a successful Yes save, so the caller can tell after closing whether
        /// anything was written.
        /// </summary>
        public bool hasChanged = false;
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Used only in plain-text mode; otherwise its Text stays empty, so the text branch of the
        /// save writes nothing.
        /// </summary>
        public TextBox textBox = new TextBox();
        public ProcessEditForm(IProcess subject = null, string fullPath = "")
        {
            InitializeComponent();
            this.fullPath = fullPath;
            this.OriProcess = subject;
        }

        private void ProcessEditForm_Load(object sender, EventArgs e)
        {

            IProcess process = this.OriProcess;
            if (process != null)
            {
                // An editor for a step of type X is the type X + "Edit". It needs a constructor
                // taking the step and must derive from UserControl, or the cast below throws.
                string className = process.GetType().FullName + "Edit";
                // 具体类型的查找逻辑
                var type = Type.GetType(className) ?? Assembly.GetExecutingAssembly().GetTypes().FirstOrDefault(t => t.Name == className);
                if (type != null)
                {
                    //类型创建逻辑
                    this.userControl = (UserControl)Activator.CreateInstance(type, process);
                    if (this.userControl == null)
                        return;
                }
                else if (File.Exists(this.fullPath))
                {
                    try
                    {
                        this.Text = Path.GetFileNameWithoutExtension(fullPath);
                        string text = Text;
                        if (File.Exists(fullPath))
                            text = File.ReadAllText(fullPath);


                        panel.Controls.Clear();
                        panel.Controls.Add(this.textBox);
                        this.textBox.Dock = DockStyle.Fill;
                        this.textBox.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
                        this.textBox.Multiline = true;
                        this.textBox.ScrollBars = ScrollBars.Both;
                        this.textBox.Text = text;
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show($"读取失败:{ex.Message}", "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    return;
                }
                // Reached when an editor was created, or when neither an editor type nor the file
                // exists; in that second case the empty default control is shown under the step's
                // name.
                panel.Controls.Clear();
                panel.Controls.Add(userControl);
                userControl.Dock = DockStyle.Fill;
                this.OriProcess = process;
                this.Text = process.strProcessName;
            }
        }

        private void ProcessEditForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                try
                {
                    // Without a file path or a step there is nowhere to save, so the form closes
                    // without asking.
                    if (string.IsNullOrEmpty(this.fullPath) || this.OriProcess == null)
                    {
                        e.Cancel = false;
                        return;
                    }
                    DialogResult dialogResult = MessageBox.Show("是否保存？", "提示", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                    // Any answer other than Yes or No, such as Cancel, keeps the form open.
                    if (dialogResult != DialogResult.Yes && dialogResult != DialogResult.No)
                    {
                        e.Cancel = true;
                        return;
                    }
                    if (dialogResult == DialogResult.Yes && this.OriProcess != null)
                    {
                        string className = this.OriProcess.GetType().FullName + "Edit";
                        // 具体类型的查找逻辑
                        var type = Type.GetType(className) ?? Assembly.GetExecutingAssembly().GetTypes().FirstOrDefault(t => t.Name == className);
                        // Saving through the editor needs both the convention type and a
                        // TAlgorithmEdit control; otherwise the text box contents are saved.
                        if (type != null &&
                            this.userControl is TAlgorithmEdit)
                        {
                            ((TAlgorithmEdit)this.userControl).UpdataInputs();
                            // Save returns false when it fails; the catch below shows that as an error.
                            if (!((TAlgorithmEdit)this.userControl).Subject.Save(Path.GetDirectoryName(this.fullPath)))
                                throw new IOException(Path.GetDirectoryName(this.fullPath));
                            this.OriProcess = ((TAlgorithmEdit)this.userControl).Subject;
                        }
                        else
                        {
                            string text = this.textBox.Text;
                            if (!string.IsNullOrEmpty(text))
                            {
                                // The text is parsed only as a check: invalid JSON throws before
                                // the write, so the file is left untouched.
                                JsonConvert.DeserializeObject(text);
                                File.WriteAllText(this.fullPath, text);
                            }
                        }
                        this.hasChanged = true;
                        e.Cancel = false;
                        return;
                    }
                    // Answer No: the edits are discarded and the step is released at once.
                    if (this.OriProcess != null)
                    {
                        {
                            var editor = this.userControl as TAlgorithmEdit;
                            if (editor != null)
                                editor.Dispose();
                        }
                        this.OriProcess.Dispose();
                        // Released here, so the finally block does not release it a second time.
                        this.OriProcess = null;
                    }
                    e.Cancel = false;
                    return;
                }
                catch (Exception ex)
                {
                    // A failed save is shown and the form stays open with the edits and the step.
                    MessageBox.Show($"保存失败:{ex.Message}", "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    e.Cancel = true;
                }

            }
            finally
            {
                // Runs after a successful Yes save, or after an early close with a step but no
                // path. A cancelled close keeps both objects alive for further editing.
                if (OriProcess != null && e.Cancel == false)
                {
                    this.userControl.Dispose();
                    OriProcess.Dispose();

                }
            }

        }


        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the single docked panel that Load fills and hooks up the Load and FormClosing
        /// handlers.
        /// </summary>
        private void InitializeComponent()
        {
            panel = new Panel();
            SuspendLayout();
            // 
            // panel
            // 
            panel.BackColor = Color.FromArgb(32, 41, 50);
            panel.Dock = DockStyle.Fill;
            panel.Location = new Point(0, 0);
            panel.Name = "panel";
            panel.Size = new Size(944, 601);
            panel.TabIndex = 0;
            // 
            // ProcessEditForm
            // 
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            BackColor = Color.FromArgb(32, 41, 50);
            ClientSize = new Size(944, 601);
            Controls.Add(panel);
            ForeColor = Color.White;
            Name = "ProcessEditForm";
            Text = "AlgorithmForm";
            FormClosing += ProcessEditForm_FormClosing;
            Load += ProcessEditForm_Load;
            ResumeLayout(false);
        }
    }
}
