using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using HalconDotNet;

namespace LB_VisionControls;

/// <summary>
/// Shows a HALCON image scaled to the control, with regions and contours in green (OK) or red
/// (NG), text messages and the current ROI. While bAollowDraw is set the user drags the ROI with
/// the mouse (inside it to move it, on its handle to size it); oRoi stays in image coordinates.
/// Everything is read out of the HObjects when shown, so callers may dispose them afterwards.
/// </summary>
public class UserHSmartWindowControl : UserControl
{
    private class Shape
    {
        public Color Color;
        public List<RectangleF> Runs = new List<RectangleF>();
        public List<PointF[]> Lines = new List<PointF[]>();
    }

    private class Message
    {
        public string Text;
        public Color Color;
        public PointF? At; // image point, or null for the window's top-left corner
        public float Size;
    }

    private Bitmap image;
    private bool fit = true;
    private readonly List<Shape> shapes = new List<Shape>();
    private readonly List<Message> messages = new List<Message>();
    private Color color = Color.Green;
    private ROI roi;
    private int dragHandle = -2; // -2 none, -1 moving, >=0 a handle
    private PointF dragLast;

    public static readonly Color OkColor = Color.Lime;
    public static readonly Color NgColor = Color.Red;

    public UserHSmartWindowControl()
    {
        DoubleBuffered = true;
        ResizeRedraw = true;
        BackColor = Color.Black;
    }

    /// <summary>The ROI shown, in image coordinates. Setting it (even to itself) redraws.</summary>
    public ROI oRoi
    {
        get => roi;
        set { roi = value; Invalidate(); }
    }

    /// <summary>When set, the mouse moves and sizes oRoi.</summary>
    public bool bAollowDraw { get; set; }

    /// <summary>
    /// Shows a new image and clears the objects and messages of the previous one. fit scales it
    /// to the control; otherwise it is shown 1:1 from the top-left corner.
    /// </summary>
    public void ShowHoImage(HObject hoImage, bool fit = true)
    {
        Bitmap bmp = ToBitmap(hoImage);
        image?.Dispose();
        image = bmp;
        this.fit = fit;
        ClearObj();
    }

    /// <summary>Removes the objects and messages, keeping the image.</summary>
    public void ClearObj()
    {
        shapes.Clear();
        messages.Clear();
        Invalidate();
    }

    /// <summary>Sets the colour of DispObj and ShowMsg calls that do not say OK or NG ("green", "red", "#rrggbb").</summary>
    public void SetColor(string color)
    {
        this.color = ColorTranslator.FromHtml(color);
        Invalidate();
    }

    public void DispObj(HObject obj) => AddObj(obj, color);

    public void DispObj(HObject obj, bool ok) => AddObj(obj, ok ? OkColor : NgColor);

    /// <summary>Shows a message at the top-left corner in the current colour.</summary>
    public void ShowMsg(string msg)
    {
        messages.Add(new Message { Text = msg, Color = color, Size = 12 });
        Invalidate();
    }

    /// <summary>Shows a message at an image point; size 0 is the default font size.</summary>
    public void ShowMsg(string msg, bool ok, double col, double row, int size = 0)
    {
        messages.Add(new Message { Text = msg, Color = ok ? OkColor : NgColor, At = new PointF((float)col, (float)row), Size = size > 0 ? size : 12 });
        Invalidate();
    }

    private void AddObj(HObject obj, Color c)
    {
        if (obj == null || !obj.IsInitialized()) return;
        HOperatorSet.CountObj(obj, out HTuple count);
        var shape = new Shape { Color = c };
        for (int i = 1; i <= count.I; i++)
        {
            HOperatorSet.SelectObj(obj, out HObject one, i);
            HOperatorSet.GetObjClass(one, out HTuple cls);
            if (cls.S == "region")
            {
                HOperatorSet.GetRegionRuns(one, out HTuple rows, out HTuple begins, out HTuple ends);
                for (int k = 0; k < rows.Length; k++)
                    shape.Runs.Add(new RectangleF(begins[k].I, rows[k].I, ends[k].I - begins[k].I + 1, 1));
            }
            else if (cls.S.StartsWith("xld"))
            {
                HOperatorSet.GetContourXld(one, out HTuple rows, out HTuple cols);
                var pts = new PointF[rows.Length];
                for (int k = 0; k < pts.Length; k++)
                    pts[k] = new PointF((float)cols[k].D, (float)rows[k].D);
                shape.Lines.Add(pts);
            }
            one.Dispose();
        }
        shapes.Add(shape);
        Invalidate();
    }

    /// <summary>Copies a byte or real image (1 or 3 channels) into a 24-bit bitmap.</summary>
    private static Bitmap ToBitmap(HObject hoImage)
    {
        HOperatorSet.CountChannels(hoImage, out HTuple channels);
        IntPtr[] planes;
        HTuple type, width, height;
        if (channels.I >= 3)
        {
            HOperatorSet.GetImagePointer3(hoImage, out HTuple r, out HTuple g, out HTuple b, out type, out width, out height);
            planes = new[] { r.IP, g.IP, b.IP };
        }
        else
        {
            HOperatorSet.GetImagePointer1(hoImage, out HTuple p, out type, out width, out height);
            planes = new[] { p.IP, p.IP, p.IP };
        }
        int w = width.I, h = height.I;
        byte[][] data = planes.Select(p => ReadPlane(p, type.S, w * h)).ToArray();
        var bmp = new Bitmap(w, h, PixelFormat.Format24bppRgb);
        BitmapData bd = bmp.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.WriteOnly, bmp.PixelFormat);
        var line = new byte[bd.Stride];
        for (int y = 0; y < h; y++)
        {
            for (int x = 0; x < w; x++)
            {
                // Bitmaps store blue, green, red.
                line[3 * x] = data[2][y * w + x];
                line[3 * x + 1] = data[1][y * w + x];
                line[3 * x + 2] = data[0][y * w + x];
            }
            Marshal.Copy(line, 0, bd.Scan0 + y * bd.Stride, bd.Stride);
        }
        bmp.UnlockBits(bd);
        return bmp;
    }

    /// <summary>Byte pixels as they are; real pixels clipped to 0..255.</summary>
    private static byte[] ReadPlane(IntPtr p, string type, int n)
    {
        var a = new byte[n];
        if (type == "byte")
        {
            Marshal.Copy(p, a, 0, n);
            return a;
        }
        var f = new float[n];
        Marshal.Copy(p, f, 0, n);
        for (int k = 0; k < n; k++) a[k] = (byte)Math.Max(0, Math.Min(255, f[k]));
        return a;
    }

    private float Scale => image == null ? 1 : fit ? Math.Min((float)ClientSize.Width / image.Width, (float)ClientSize.Height / image.Height) : 1;

    private PointF Offset => image == null || !fit ? PointF.Empty
        : new PointF((ClientSize.Width - image.Width * Scale) / 2, (ClientSize.Height - image.Height * Scale) / 2);

    private PointF ToScreen(PointF p) => new PointF(Offset.X + (p.X + 0.5f) * Scale, Offset.Y + (p.Y + 0.5f) * Scale);

    private PointF ToImage(Point p) => new PointF((p.X - Offset.X) / Scale - 0.5f, (p.Y - Offset.Y) / Scale - 0.5f);

    protected override void OnPaint(PaintEventArgs e)
    {
        base.OnPaint(e);
        Graphics g = e.Graphics;
        float s = Scale;
        PointF o = Offset;
        if (image != null)
            g.DrawImage(image, o.X, o.Y, image.Width * s, image.Height * s);
        foreach (Shape shape in shapes)
        {
            using var brush = new SolidBrush(Color.FromArgb(110, shape.Color));
            using var pen = new Pen(shape.Color, 1);
            foreach (RectangleF r in shape.Runs)
                g.FillRectangle(brush, o.X + r.X * s, o.Y + r.Y * s, Math.Max(r.Width * s, 1), Math.Max(s, 1));
            foreach (PointF[] line in shape.Lines)
                if (line.Length > 1) g.DrawLines(pen, line.Select(ToScreen).ToArray());
        }
        if (roi != null)
        {
            using var pen = new Pen(Color.DodgerBlue, 1);
            PointF[] outline = roi.Outline().Select(ToScreen).ToArray();
            if (outline.Length > 1) g.DrawLines(pen, outline);
            if (bAollowDraw)
                foreach (PointF h in roi.Handles().Select(ToScreen))
                    g.FillRectangle(Brushes.DodgerBlue, h.X - 4, h.Y - 4, 8, 8);
        }
        float y = 4;
        foreach (Message m in messages)
        {
            using var font = new Font(Font.FontFamily, m.Size);
            using var brush = new SolidBrush(m.Color);
            if (m.At is PointF at)
                g.DrawString(m.Text, font, brush, ToScreen(at));
            else
            {
                g.DrawString(m.Text, font, brush, 4, y);
                y += font.GetHeight(g) + 2;
            }
        }
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
        base.OnMouseDown(e);
        if (!bAollowDraw || roi == null || e.Button != MouseButtons.Left) return;
        PointF[] handles = roi.Handles().Select(ToScreen).ToArray();
        dragHandle = Array.FindIndex(handles, h => Math.Abs(h.X - e.X) <= 6 && Math.Abs(h.Y - e.Y) <= 6);
        if (dragHandle < 0)
        {
            // Inside a closed shape, or within a few pixels of its line, moves it.
            using var path = new GraphicsPath();
            PointF[] outline = roi.Outline().Select(ToScreen).ToArray();
            if (outline.Length > 1) path.AddLines(outline);
            using var pen = new Pen(Color.Black, 12);
            bool closed = roi is HRectangle2 || roi is HCircle;
            dragHandle = outline.Length > 1 && ((closed && path.IsVisible(e.Location)) || path.IsOutlineVisible(e.Location, pen)) ? -1 : -2;
        }
        dragLast = ToImage(e.Location);
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
        base.OnMouseMove(e);
        if (dragHandle == -2 || roi == null) return;
        PointF p = ToImage(e.Location);
        if (dragHandle >= 0)
            roi.MoveHandle(dragHandle, p.X, p.Y);
        else
        {
            roi.X += p.X - dragLast.X;
            roi.Y += p.Y - dragLast.Y;
        }
        dragLast = p;
        Invalidate();
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
        base.OnMouseUp(e);
        dragHandle = -2;
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing) image?.Dispose();
        base.Dispose(disposing);
    }
}
