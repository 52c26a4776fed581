// Stand-in for ReaLTaiizor (WinForms theme library): Button and Panel are the plain WinForms
// controls with the theme colours kept; ControlBox draws minimise, maximise and close buttons and
// acts on its form.
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace ReaLTaiizor.Controls
{
    public class Button : System.Windows.Forms.Button
    {
        public Color BorderColor { get; set; }
        public Color EnteredBorderColor { get; set; }
        public Color EnteredColor { get; set; }
        public Color InactiveColor { get; set; }
        public Color PressedBorderColor { get; set; }
        public Color PressedColor { get; set; }
        public StringAlignment TextAlignment { get; set; }
    }

    public class Panel : System.Windows.Forms.Panel
    {
        public Color EdgeColor { get; set; }
        public SmoothingMode SmoothingType { get; set; }
    }

    public class ControlBox : Control
    {
        public Color CloseHoverColor { get; set; }
        public Color MaximizeHoverColor { get; set; }
        public Color MinimizeHoverColor { get; set; }
        public bool DefaultLocation { get; set; }
        public bool EnableHoverHighlight { get; set; }
        public bool EnableMaximizeButton { get; set; } = true;
        public bool EnableMinimizeButton { get; set; } = true;

        static readonly string[] glyphs = { "_", "□", "×" };

        // 0 = minimise, 1 = maximise, 2 = close: three equal parts from left to right
        int ButtonAt(int x) => Math.Min(2, Math.Max(0, x * 3 / Math.Max(1, Width)));

        /// <summary>
        /// The hover colours and EnableHoverHighlight are only stored, and nothing is highlighted
        /// under the mouse. The ReaLTaiizor control paints the hovered button in its colour.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            for (int i = 0; i < 3; i++)
            {
                var color = i == 2 || (i == 0 ? EnableMinimizeButton : EnableMaximizeButton) ? ForeColor : Color.Gray;
                TextRenderer.DrawText(e.Graphics, glyphs[i], Font, new Rectangle(i * Width / 3, 0, Width / 3, Height), color);
            }
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            Form form = FindForm();
            if (form == null || e.Button != MouseButtons.Left) return;
            int button = ButtonAt(e.X);
            if (button == 2) form.Close();
            else if (button == 0 && EnableMinimizeButton) form.WindowState = FormWindowState.Minimized;
            else if (button == 1 && EnableMaximizeButton) form.WindowState = form.WindowState == FormWindowState.Maximized ? FormWindowState.Normal : FormWindowState.Maximized;
        }
    }
}
