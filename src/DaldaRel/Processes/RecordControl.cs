/*
 * Builds one editable row for a UserRecord: each combo box lists its fixed choices followed by the
 * step's input names, and starts with the record's current field. GetUserRecord reads the five box
 * texts back into a new UserRecord, leaving the one passed in untouched.
 */
namespace DaldaRel.Processes
{
    /// <summary>
    /// One row of RecordToolEdit, under the headers 序号/文字/形状/结果/坐标X/坐标Y: each field is
    /// typed or picked from the step's input names.
    /// </summary>
    public class RecordControl : UserControl
    {
        private readonly ComboBox cmbText, cmbShape, cmbResult, cmbX, cmbY;

        public RecordControl(int key, UserRecord value, ProcessCollections<object> inputs)
        {
            string[] names = inputs.Select(item => item.Name).ToArray();
            // Fixed items come before every input name, so a field can be typed, picked as a
            // literal, or picked as an input reference.
            ComboBox Combo(string text, params string[] items)
            {
                var combo = new ComboBox { Dock = DockStyle.Fill };
                combo.Items.AddRange(items.Concat(names).ToArray());
                combo.Text = text;
                return combo;
            }
            cmbText = Combo(value.Text);
            // The leading empty entry lets a record drop its shape.
            cmbShape = Combo(value.Shape, "");
            cmbResult = Combo(value.Result, "OK", "NG");
            cmbX = Combo(value.X);
            cmbY = Combo(value.Y);

            var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 6, RowCount = 1 };
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 40));
            // The key column stays 40 px wide; the five fields share the rest equally.
            for (int i = 0; i < 5; i++)
                table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 20));
            table.Controls.Add(new Label { Text = key.ToString(), Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter }, 0, 0);
            // The boxes fill the cells after the key label, in header order.
            table.Controls.AddRange(new Control[] { cmbText, cmbShape, cmbResult, cmbX, cmbY });
            Controls.Add(table);
            Height = 30;
        }

        public UserRecord GetUserRecord() => new UserRecord { Text = cmbText.Text, Shape = cmbShape.Text, Result = cmbResult.Text, X = cmbX.Text, Y = cmbY.Text };
    }
}
