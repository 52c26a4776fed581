/*
 * Shows the shared dictionary dicGlobalVars as a column of GlobalVarControl rows inside
 * controlsPanel, lets the user add and remove rows, and on closing may write the rows back to the
 * dictionary and to a JSON file. Rows are placed by index times row height, so Load, SizeChanged
 * and Delete each restack them in order. Edits live only in the rows until the form closes with a
 * path and the user answers Yes; the dictionary is then rebuilt from the rows, serialized, and
 * isSave is set.
 */
using Newtonsoft.Json;
using System.Diagnostics;
using System.Text;
using System.Xml.Linq;
using static DaldaRel.IProcess;
using Formatting = Newtonsoft.Json.Formatting;


namespace DaldaRel.Forms
{
    public partial class GlobalVarForm : Form
    {
        /// <summary>
        /// 是否保存
        /// </summary>
        public bool isSave = false;
        /// <summary>
        /// Target file for the JSON; when empty, closing neither asks nor saves.
        /// </summary>
        private string fullPath = string.Empty;
        /// <summary>
        /// A path left at its default of "" makes the form a viewer whose edits are dropped on
        /// close.
        /// </summary>
        public GlobalVarForm(string path = "")
        {
            InitializeComponent();
            fullPath = path;
        }

        private void GlobalVarForm_Load(object sender, EventArgs e)
        {
            // Keys are sorted with NaturalStringComparer and copied to a list, so rows appear in
            // that comparer's order.
            var keys = dicGlobalVars.Keys.OrderBy(k => k, new NaturalStringComparer()).ToList();

            var i = 0;
            foreach (var key in keys)
            {
                GlobalVarControl globalVarControl = new GlobalVarControl(key, dicGlobalVars[key]);
                // Each row takes the panel's full width but keeps its own height, and sits at y =
                // height × index; with a height of 40 the third row (i = 2) starts at y = 80.
                globalVarControl.Size = new Size(controlsPanel.Size.Width, globalVarControl.Size.Height);
                globalVarControl.Location = new Point(0, globalVarControl.Size.Height * i);
                controlsPanel.Controls.Add(globalVarControl);
                i++;
            }
        }

        /// <summary>
        /// Restacks rows in the panel's Controls order, counting only GlobalVarControl items so
        /// other controls leave no gaps; btnDelete_Click also calls it directly.
        /// </summary>
        private void controlsPanel_SizeChanged(object sender, EventArgs e)
        {
            var i = 0;
            foreach (var item in controlsPanel.Controls)
            {
                if (item is GlobalVarControl globalVarControl)
                {
                    globalVarControl.Size = new Size(controlsPanel.Size.Width, globalVarControl.Size.Height);
                    globalVarControl.Location = new Point(0, globalVarControl.Size.Height * i);
                    i++;
                }
            }
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            try
            {
                var newKey = "全局变量";
                // The suffix is appended until no variable or row has the name. For example, if
                // "全局变量" exists, the new name is "全局变量(副本)", then "全局变量(副本)(副本)".
                // The variable itself is added only when Yes saves the rows.
                while (dicGlobalVars.ContainsKey(newKey) || controlsPanel.Controls.OfType<GlobalVarControl>().Any(c => c.Key == newKey))
                {
                    newKey += "(副本)";
                }
                // A new row starts with a null value.
                GlobalVarControl globalVarControl = new GlobalVarControl(newKey, null);
                globalVarControl.Size = new Size(controlsPanel.Size.Width, globalVarControl.Size.Height);
                // With 3 rows on the panel, the new row goes at index 3, below them.
                globalVarControl.Location = new Point(0, globalVarControl.Size.Height * controlsPanel.Controls.OfType<GlobalVarControl>().Count());
                controlsPanel.Controls.Add(globalVarControl);
            }
            catch (Exception ex)
            {
                Debug.WriteLine($"btnAdd_Click失败:{ex.Message}【{ex.StackTrace}】");
            }
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            try
            {
                // Selected rows are gathered first and removed afterwards, because removing from
                // Controls inside its own foreach would change the collection being enumerated.
                var selectedRows = new List<GlobalVarControl>();
                foreach (var item in controlsPanel.Controls)
                {
                    if (item is GlobalVarControl globalVarControl)
                    {
                        if (globalVarControl.isSelected)
                            selectedRows.Add(globalVarControl);
                    }
                }

                foreach (var item in selectedRows)
                {
                    controlsPanel.Controls.Remove(item);
                }
                // The rows left close up.
                controlsPanel_SizeChanged(controlsPanel, EventArgs.Empty);
            }
            catch (Exception ex)
            {
                Debug.WriteLine($"btnDelete_Click失败:{ex.Message}【{ex.StackTrace}】");
            }
        }

        private void GlobalVarForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                // Without a path there is nothing to save to, so the form closes at once.
                if (string.IsNullOrEmpty(fullPath))
                {
                    e.Cancel = false;
                    return;
                }
                var dialogResult = MessageBox.Show("是否保存？", "提示", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                // Cancel, or dismissing the box, keeps the form open.
                if (dialogResult != DialogResult.Yes && dialogResult != DialogResult.No)
                {
                    e.Cancel = true;
                    return;
                }
                else
                {
                    if (dialogResult == DialogResult.Yes)
                    {
                        // Clearing first means rows the user deleted also leave the dictionary; if
                        // two rows share a key, the one later in panel order wins.
                        dicGlobalVars.Clear();
                        foreach (var item in controlsPanel.Controls)
                        {
                            if (item is GlobalVarControl globalVarControl)
                                dicGlobalVars.AddOrUpdate(globalVarControl.Key, globalVarControl.Value, (key, oldValue) => globalVarControl.Value);
                        }

                        // Output is indented and property names are camelCased; the naming
                        // strategy leaves dictionary keys as typed unless told to process them.
                        var settings = new JsonSerializerSettings
                        {
                            Formatting = Formatting.Indented,
                            ContractResolver = new Newtonsoft.Json.Serialization.DefaultContractResolver
                            {
                                NamingStrategy = new Newtonsoft.Json.Serialization.CamelCaseNamingStrategy()
                            }
                        };
                        var jsonText = JsonConvert.SerializeObject(dicGlobalVars, settings);
                        var dir = Path.GetDirectoryName(fullPath);
                        // A failure to create the folder is ignored here; the write below then
                        // throws and the outer catch reports it.
                        if (!Directory.Exists(dir))
                        {
                            try
                            {
                                Directory.CreateDirectory(dir);
                            }
                            catch (Exception ex)
                            {
                            }
                        }

                        File.WriteAllText(fullPath, jsonText, Encoding.UTF8);
                        // isSave turns true only after the file write has succeeded.
                        isSave = true;
                        e.Cancel = false;
                        return;
                    }
                    else
                    {
                        e.Cancel = false;
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                // A failed save is shown and the form stays open with the rows as edited.
                MessageBox.Show($"保存失败:{ex.Message}", "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                e.Cancel = true;
            }
            finally
            {
            }
        }
    }

}
