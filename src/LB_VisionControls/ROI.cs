using Newtonsoft.Json;
using OpenCvSharp;

namespace LB_VisionControls;

/// <summary>
/// Kinds of region the editors offer. Rect2 and Rectangle1 both mean an HRectangle2.
/// </summary>
public enum RoiType
{
    None,
    Rect2,
    Circle,
    Segment,
    Rectangle1
}

/// <summary>
/// A region of interest in image coordinates: X is the column, Y the row, Phi in radians
/// (counter-clockwise on screen, as HALCON's angles). The subclasses are the drawable shapes.
/// </summary>
public class ROI
{
    public virtual double X { get; set; }
    public virtual double Y { get; set; }
    public virtual double Phi { get; set; }

    [JsonIgnore] public double Row { get => Y; set => Y = value; }
    [JsonIgnore] public double Column { get => X; set => X = value; }

    public ROI() { }

    /// <summary>The outline to draw, as image points (column, row).</summary>
    internal virtual PointF[] Outline() => new PointF[0];

    /// <summary>Points the user can drag to change the size; empty when only moving is possible.</summary>
    internal virtual PointF[] Handles() => new PointF[0];

    internal virtual void MoveHandle(int index, double x, double y) { }

    /// <summary>The unit vector along Phi in (column, row) coordinates.</summary>
    internal (double c, double r) Axis() => (Math.Cos(Phi), -Math.Sin(Phi));

    internal static PointF[] Arc(double x, double y, double phi, double r1, double r2, double start, double end)
    {
        int n = 64;
        var pts = new PointF[n + 1];
        for (int i = 0; i <= n; i++)
        {
            double t = start + (end - start) * i / n;
            double a = r1 * Math.Cos(t), b = r2 * Math.Sin(t);
            pts[i] = new PointF((float)(x + a * Math.Cos(phi) - b * Math.Sin(phi)), (float)(y - a * Math.Sin(phi) - b * Math.Cos(phi)));
        }
        return pts;
    }
}

public class HPoint : ROI
{
    public HPoint() { }

    public HPoint(double x, double y, double phi)
    {
        X = x;
        Y = y;
        Phi = phi;
    }

    public HPoint(HPoint point) : this(point.X, point.Y, point.Phi) { }

    public Point2d ToPoint2d() => new Point2d(X, Y);

    internal override PointF[] Outline() => new[]
    {
        new PointF((float)X - 6, (float)Y), new PointF((float)X + 6, (float)Y), new PointF((float)X, (float)Y),
        new PointF((float)X, (float)Y - 6), new PointF((float)X, (float)Y + 6)
    };
}

/// <summary>
/// A line segment from (StartX, StartY) to (EndX, EndY). X and Y are its midpoint and Phi its
/// direction; setting them moves or turns the segment about the midpoint.
/// </summary>
public class HSegment : ROI
{
    public double StartX { get; set; }
    public double StartY { get; set; }
    public double EndX { get; set; }
    public double EndY { get; set; }

    public HSegment() { }

    public HSegment(double startX, double startY, double endX, double endY)
    {
        StartX = startX;
        StartY = startY;
        EndX = endX;
        EndY = endY;
    }

    public HSegment(HPoint start, HPoint end) : this(start.X, start.Y, end.X, end.Y) { }

    [JsonIgnore] public double BeginRow { get => StartY; set => StartY = value; }
    [JsonIgnore] public double BeginColumn { get => StartX; set => StartX = value; }
    [JsonIgnore] public double EndRow { get => EndY; set => EndY = value; }
    [JsonIgnore] public double EndColumn { get => EndX; set => EndX = value; }
    [JsonIgnore] public HPoint StartPoint => new HPoint(StartX, StartY, Phi);
    [JsonIgnore] public HPoint EndPoint => new HPoint(EndX, EndY, Phi);
    [JsonIgnore] public double MidX => (StartX + EndX) / 2;
    [JsonIgnore] public double MidY => (StartY + EndY) / 2;
    [JsonIgnore] public double Length => Math.Sqrt((EndX - StartX) * (EndX - StartX) + (EndY - StartY) * (EndY - StartY));

    [JsonIgnore]
    public override double X
    {
        get => MidX;
        set { double d = value - MidX; StartX += d; EndX += d; }
    }

    [JsonIgnore]
    public override double Y
    {
        get => MidY;
        set { double d = value - MidY; StartY += d; EndY += d; }
    }

    [JsonIgnore]
    public override double Phi
    {
        get => Math.Atan2(StartY - EndY, EndX - StartX);
        set
        {
            double mx = MidX, my = MidY, h = Length / 2;
            StartX = mx - h * Math.Cos(value);
            StartY = my + h * Math.Sin(value);
            EndX = mx + h * Math.Cos(value);
            EndY = my - h * Math.Sin(value);
        }
    }

    internal override PointF[] Outline() => new[] { new PointF((float)StartX, (float)StartY), new PointF((float)EndX, (float)EndY) };

    internal override PointF[] Handles() => Outline();

    internal override void MoveHandle(int index, double x, double y)
    {
        if (index == 0) { StartX = x; StartY = y; }
        else { EndX = x; EndY = y; }
    }
}

/// <summary>
/// A rotated rectangle centred on (X, Y); Width lies along Phi. SemiLength1/2 are HALCON's half
/// lengths.
/// </summary>
public class HRectangle2 : ROI
{
    public double Width { get; set; }
    public double Height { get; set; }

    public HRectangle2() { }

    public HRectangle2(double x, double y, double phi, double width, double height)
    {
        X = x;
        Y = y;
        Phi = phi;
        Width = width;
        Height = height;
    }

    [JsonIgnore] public double SemiLength1 { get => Width / 2; set => Width = value * 2; }
    [JsonIgnore] public double SemiLength2 { get => Height / 2; set => Height = value * 2; }

    internal override PointF[] Outline()
    {
        var (uc, ur) = Axis();
        // The second axis is the first turned by 90 degrees on screen.
        double vc = ur, vr = -uc;
        PointF P(double a, double b) => new PointF((float)(X + a * uc + b * vc), (float)(Y + a * ur + b * vr));
        return new[] { P(SemiLength1, SemiLength2), P(-SemiLength1, SemiLength2), P(-SemiLength1, -SemiLength2), P(SemiLength1, -SemiLength2), P(SemiLength1, SemiLength2) };
    }

    internal override PointF[] Handles() => new[] { Outline()[0] };

    internal override void MoveHandle(int index, double x, double y)
    {
        var (uc, ur) = Axis();
        double dx = x - X, dy = y - Y;
        SemiLength1 = Math.Max(1, Math.Abs(dx * uc + dy * ur));
        SemiLength2 = Math.Max(1, Math.Abs(dx * ur - dy * uc));
    }
}

public class HCircle : ROI
{
    public double Radius { get; set; }

    public HCircle() { }

    public HCircle(double x, double y, double radius)
    {
        X = x;
        Y = y;
        Radius = radius;
    }

    internal override PointF[] Outline() => Arc(X, Y, 0, Radius, Radius, 0, 2 * Math.PI);

    internal override PointF[] Handles() => new[] { new PointF((float)(X + Radius), (float)Y) };

    internal override void MoveHandle(int index, double x, double y) => Radius = Math.Max(1, Math.Sqrt((x - X) * (x - X) + (y - Y) * (y - Y)));
}

/// <summary>
/// An elliptic arc centred on (X, Y): Radius1 along Phi, Radius2 across it, from StartPhi to
/// EndPhi (radians, counter-clockwise).
/// </summary>
public class HEllipse : ROI
{
    public double Radius1 { get; set; }
    public double Radius2 { get; set; }
    public double StartPhi { get; set; }
    public double EndPhi { get; set; }

    public HEllipse() { }

    public HEllipse(double x, double y, double phi, double radius1, double radius2, double startPhi, double endPhi)
    {
        X = x;
        Y = y;
        Phi = phi;
        Radius1 = radius1;
        Radius2 = radius2;
        StartPhi = startPhi;
        EndPhi = endPhi;
    }

    internal override PointF[] Outline() => Arc(X, Y, Phi, Radius1, Radius2, StartPhi, EndPhi);

    internal override PointF[] Handles() => new[] { new PointF((float)(X + Radius1 * Math.Cos(Phi)), (float)(Y - Radius1 * Math.Sin(Phi))) };

    internal override void MoveHandle(int index, double x, double y)
    {
        // Dragging the point on the main axis scales both radii alike.
        double r = Math.Max(1, Math.Sqrt((x - X) * (x - X) + (y - Y) * (y - Y)));
        Radius2 = Radius1 > 0 ? Radius2 * r / Radius1 : r;
        Radius1 = r;
    }
}
