namespace DaldaRel.Forms
{
    /// <summary>
    /// One row of GlobalVarForm: a check box that selects the row for deletion, the variable's
    /// name and its value, both editable.
    /// </summary>
    public class GlobalVarControl : UserControl
    {
        private readonly CheckBox ckbSelected = new CheckBox { Dock = DockStyle.Fill };
        private readonly TextBox txtKey = new TextBox { Dock = DockStyle.Fill };
        private readonly TextBox txtValue = new TextBox { Dock = DockStyle.Fill };
        private readonly object value;

        public GlobalVarControl(string key, object value)
        {
            this.value = value;
            txtKey.Text = key;
            txtValue.Text = value?.ToString() ?? string.Empty;
            var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 3, RowCount = 1 };
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 30));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 40));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 60));
            table.Controls.Add(ckbSelected, 0, 0);
            table.Controls.Add(txtKey, 1, 0);
            table.Controls.Add(txtValue, 2, 0);
            Controls.Add(table);
            Size = new Size(400, 40);
        }

        public string Key => txtKey.Text;

        /// <summary>
        /// The value given, while its text is unchanged (so a number stays a number); else the text.
        /// </summary>
        public object Value => txtValue.Text == value?.ToString() ? value : txtValue.Text;

        public bool isSelected => ckbSelected.Checked;
    }
}
