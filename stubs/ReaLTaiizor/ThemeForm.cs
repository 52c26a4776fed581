// Stand-in for ReaLTaiizor (WinForms theme library): ThemeForm is a plain container that shows
// its image and title in its top padding; the theme settings are only kept.
using System.Drawing;
using System.Windows.Forms;

namespace ReaLTaiizor.Forms
{
    public class ThemeForm : ContainerControl
    {
        public Image Image { get; set; }
        public bool RoundCorners { get; set; }
        public bool Sizable { get; set; }
        public bool SmartBounds { get; set; }
        public FormStartPosition StartPosition { get; set; }

        public ThemeForm()
        {
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
            ForeColor = Color.White;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            int x = Padding.Left;
            if (Image != null)
            {
                e.Graphics.DrawImage(Image, x, 10, 32, 32);
                x += 40;
            }
            TextRenderer.DrawText(e.Graphics, Text, Font, new Point(x, 18), ForeColor);
        }
    }
}
