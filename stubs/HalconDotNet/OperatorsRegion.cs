// Stand-in for HALCON's HalconDotNet: HOperatorSet, regions, XLD contours, fitting and 1-D
// edge measuring. Angles follow HALCON: counter-clockwise from the column axis, rows point down.
namespace HalconDotNet;

public static partial class HOperatorSet
{
    // Corners of a rotated rectangle, in order.
    static (double[] r, double[] c) Corners(double row, double col, double phi, double l1, double l2)
    {
        double ur = -Math.Sin(phi), uc = Math.Cos(phi), wr = Math.Cos(phi), wc = Math.Sin(phi);
        double[] s1 = { 1, -1, -1, 1 }, s2 = { -1, -1, 1, 1 };
        return (Enumerable.Range(0, 4).Select(k => row + s1[k] * l1 * ur + s2[k] * l2 * wr).ToArray(),
                Enumerable.Range(0, 4).Select(k => col + s1[k] * l1 * uc + s2[k] * l2 * wc).ToArray());
    }

    static HObject PerElement(int n, Func<int, HElem> f) => new HObject(Enumerable.Range(0, n).Select(f).ToList());

    public static void GenRectangle2(out HObject rectangle, HTuple row, HTuple column, HTuple phi, HTuple length1, HTuple length2)
    {
        double[] r = Ds(row), c = Ds(column), p = Ds(phi), a = Ds(length1), b = Ds(length2);
        rectangle = PerElement(Count(r, c, p, a, b), i =>
        {
            var (cr, cc) = Corners(At(r, i), At(c, i), At(p, i), At(a, i), At(b, i));
            return HRegion.Polygon(cr, cc);
        });
    }

    public static void GenRegionLine(out HObject regionLines, HTuple beginRow, HTuple beginCol, HTuple endRow, HTuple endCol)
    {
        double r0 = D1(beginRow), c0 = D1(beginCol), r1 = D1(endRow), c1 = D1(endCol);
        int n = (int)Math.Ceiling(Math.Max(Math.Abs(r1 - r0), Math.Abs(c1 - c0)));
        regionLines = new HObject(HRegion.FromPoints(Enumerable.Range(0, n + 1).Select(k =>
            ((int)Math.Round(r0 + (n == 0 ? 0 : (r1 - r0) * k / n)), (int)Math.Round(c0 + (n == 0 ? 0 : (c1 - c0) * k / n))))));
    }

    static HRegion MergeRuns(IEnumerable<(int r, int c0, int c1)> runs)
    {
        var res = new List<(int, int, int)>();
        foreach (var g in runs.GroupBy(x => x.r).OrderBy(g => g.Key))
        {
            int s = int.MinValue, e = int.MinValue;
            foreach (var (_, c0, c1) in g.OrderBy(x => x.c0))
            {
                if (s != int.MinValue && c0 <= e + 1) { e = Math.Max(e, c1); continue; }
                if (s != int.MinValue) res.Add((g.Key, s, e));
                s = c0; e = c1;
            }
            res.Add((g.Key, s, e));
        }
        return new HRegion(res);
    }

    public static void DilationRectangle1(HObject region, out HObject regionDilation, HTuple width, HTuple height)
    {
        int w = (int)D1(width), h = (int)D1(height);
        if (w < 1 || h < 1) throw new HalconException("DilationRectangle1: mask size must be at least 1");
        regionDilation = new HObject(HObject.Items<HRegion>(region).Select(reg => (HElem)MergeRuns(reg.Runs.SelectMany(x =>
            Enumerable.Range(x.r - (h - 1) / 2, h).Select(r => (r, x.c0 - (w - 1) / 2, x.c1 + w / 2))))).ToList());
    }

    // Smallest enclosing rotated rectangle of a point set (convex hull, one side on a hull edge).
    static (double row, double col, double phi, double l1, double l2) MinRect(List<(double r, double c)> pts)
    {
        if (pts.Count == 0) throw new HalconException("SmallestRectangle2: empty object");
        var s = pts.Distinct().OrderBy(p => p.c).ThenBy(p => p.r).ToList();
        double Cross((double r, double c) o, (double r, double c) a, (double r, double c) b) => (a.c - o.c) * (b.r - o.r) - (a.r - o.r) * (b.c - o.c);
        var hull = new List<(double r, double c)>();
        for (int pass = 0; pass < 2; pass++)
        {
            int start = hull.Count;
            foreach (var p in pass == 0 ? s : Enumerable.Reverse(s))
            {
                while (hull.Count >= start + 2 && Cross(hull[hull.Count - 2], hull[hull.Count - 1], p) <= 0) hull.RemoveAt(hull.Count - 1);
                hull.Add(p);
            }
            hull.RemoveAt(hull.Count - 1);
        }
        if (hull.Count == 0) hull.Add(s[0]);
        var best = (area: double.MaxValue, row: 0.0, col: 0.0, phi: 0.0, l1: 0.0, l2: 0.0);
        for (int k = 0; k < hull.Count; k++)
        {
            var a = hull[k];
            var b = hull[(k + 1) % hull.Count];
            double phi = hull.Count == 1 ? 0 : Math.Atan2(a.r - b.r, b.c - a.c);
            double ur = -Math.Sin(phi), uc = Math.Cos(phi), wr = Math.Cos(phi), wc = Math.Sin(phi);
            var u = hull.Select(p => p.r * ur + p.c * uc).ToList();
            var w = hull.Select(p => p.r * wr + p.c * wc).ToList();
            double area = (u.Max() - u.Min()) * (w.Max() - w.Min());
            if (area >= best.area - 1e-9) continue;
            double mu = (u.Max() + u.Min()) / 2, mw = (w.Max() + w.Min()) / 2;
            best = (area, mu * ur + mw * wr, mu * uc + mw * wc, phi, (u.Max() - u.Min()) / 2, (w.Max() - w.Min()) / 2);
        }
        double ph = best.phi, l1 = best.l1, l2 = best.l2;
        if (l2 > l1) { (l1, l2) = (l2, l1); ph += Math.PI / 2; }
        while (ph > Math.PI / 2) ph -= Math.PI;
        while (ph <= -Math.PI / 2) ph += Math.PI;
        return (best.row, best.col, ph, l1, l2);
    }

    static void Rect2Out(IEnumerable<List<(double, double)>> sets, out HTuple row, out HTuple column, out HTuple phi, out HTuple length1, out HTuple length2)
    {
        var res = sets.Select(MinRect).ToList();
        row = Tup(res.Select(x => x.row)); column = Tup(res.Select(x => x.col)); phi = Tup(res.Select(x => x.phi));
        length1 = Tup(res.Select(x => x.l1)); length2 = Tup(res.Select(x => x.l2));
    }

    public static void SmallestRectangle2(HObject regions, out HTuple row, out HTuple column, out HTuple phi, out HTuple length1, out HTuple length2) =>
        Rect2Out(HObject.Items<HRegion>(regions).Select(g => g.Points().Select(p => ((double)p.r, (double)p.c)).ToList()),
            out row, out column, out phi, out length1, out length2);

    public static void SmallestRectangle2Xld(HObject xLD, out HTuple row, out HTuple column, out HTuple phi, out HTuple length1, out HTuple length2) =>
        Rect2Out(HObject.Items<HXld>(xLD).Select(x => x.Rows.Zip(x.Cols, (r, c) => (r, c)).ToList()),
            out row, out column, out phi, out length1, out length2);

    public static void GetRegionRuns(HObject region, out HTuple row, out HTuple columnBegin, out HTuple columnEnd)
    {
        var runs = HObject.Items<HRegion>(region).FirstOrDefault()?.Runs ?? throw new HalconException("GetRegionRuns: no region");
        row = Tup(runs.Select(x => x.r)); columnBegin = Tup(runs.Select(x => x.c0)); columnEnd = Tup(runs.Select(x => x.c1));
    }

    // ---- XLD contours ----

    public static void GenRectangle2ContourXld(out HObject rectangle, HTuple row, HTuple column, HTuple phi, HTuple length1, HTuple length2)
    {
        double[] r = Ds(row), c = Ds(column), p = Ds(phi), a = Ds(length1), b = Ds(length2);
        rectangle = PerElement(Count(r, c, p, a, b), i =>
        {
            var (cr, cc) = Corners(At(r, i), At(c, i), At(p, i), At(a, i), At(b, i));
            return new HXld(cr.Append(cr[0]).ToArray(), cc.Append(cc[0]).ToArray());
        });
    }

    public static void GenCircleContourXld(out HObject contCircle, HTuple row, HTuple column, HTuple radius,
        HTuple startPhi, HTuple endPhi, HTuple pointOrder, HTuple resolution)
    {
        double[] r = Ds(row), c = Ds(column), rad = Ds(radius), s = Ds(startPhi), e = Ds(endPhi);
        // Any pointOrder other than "positive" draws the arc clockwise. HALCON instead raises an
        // error for a value it does not know.
        bool pos = S1(pointOrder) == "positive";
        double res = D1(resolution);
        if (res <= 0) throw new HalconException("GenCircleContourXld: resolution must be positive");
        contCircle = PerElement(Count(r, c, rad, s, e), i =>
        {
            double a0 = At(s, i), a1 = At(e, i), R = At(rad, i);
            double span = pos ? a1 - a0 : a0 - a1;
            while (span <= 0) span += 2 * Math.PI;
            int n = Math.Max(1, (int)Math.Ceiling(span * R / res));
            var ang = Enumerable.Range(0, n + 1).Select(k => a0 + (pos ? 1 : -1) * span * k / n).ToList();
            return new HXld(ang.Select(a => At(r, i) - R * Math.Sin(a)).ToArray(), ang.Select(a => At(c, i) + R * Math.Cos(a)).ToArray());
        });
    }

    public static void GenContourPolygonXld(out HObject contour, HTuple row, HTuple col) =>
        contour = new HObject(new HXld(Ds(row), Ds(col)));

    public static void GenCrossContourXld(out HObject cross, HTuple row, HTuple col, HTuple size, HTuple angle)
    {
        double[] r = Ds(row), c = Ds(col);
        double h = D1(size) / 2, a = D1(angle), ur = -Math.Sin(a) * h, uc = Math.Cos(a) * h;
        // One polyline per point: along the first arm, back to the centre, then along the second.
        cross = PerElement(Count(r, c), i => new HXld(
            new[] { At(r, i) - ur, At(r, i) + ur, At(r, i), At(r, i) - uc, At(r, i) + uc },
            new[] { At(c, i) - uc, At(c, i) + uc, At(c, i), At(c, i) + ur, At(c, i) - ur }));
    }

    public static void GetContourXld(HObject contour, out HTuple row, out HTuple col)
    {
        var x = HObject.Items<HXld>(contour).FirstOrDefault() ?? throw new HalconException("GetContourXld: no contour");
        row = Tup(x.Rows); col = Tup(x.Cols);
    }

    // ---- 1-D measuring ----

    sealed class MeasureHandle
    {
        public double Row, Col, Phi, L1, L2;
    }

    /// <summary>
    /// Width, height and interpolation are ignored, so MeasurePos always samples the nearest pixel.
    /// HALCON interpolates the profile as the interpolation argument asks.
    /// </summary>
    public static void GenMeasureRectangle2(HTuple row, HTuple column, HTuple phi, HTuple length1, HTuple length2,
        HTuple width, HTuple height, HTuple interpolation, out HTuple measureHandle)
    {
        var m = new MeasureHandle { Row = D1(row), Col = D1(column), Phi = D1(phi), L1 = D1(length1), L2 = D1(length2) };
        if (m.L1 <= 0 || m.L2 < 0) throw new HalconException("GenMeasureRectangle2: wrong rectangle size");
        measureHandle = HTuple.Of(m);
    }

    /// <summary>
    /// This only checks the handle type: nothing is freed, and the handle still works afterwards.
    /// HALCON makes a closed measure handle invalid.
    /// </summary>
    public static void CloseMeasure(HTuple measureHandle) => Handle<MeasureHandle>(measureHandle);

    static T Handle<T>(HTuple h) where T : class =>
        Arg(h, "Handle").Length == 1 && h.v[0] is T t ? t : throw new HalconException("Wrong handle type, expected " + typeof(T).Name);

    // The grey profile along the rectangle's major axis (direction phi), averaged across it,
    // Gaussian-smoothed, derived; edges are sub-pixel extrema of the signed derivative.
    public static void MeasurePos(HObject image, HTuple measureHandle, HTuple sigma, HTuple threshold, HTuple transition,
        HTuple select, out HTuple rowEdge, out HTuple columnEdge, out HTuple amplitude, out HTuple distance)
    {
        var img = HObject.Image(image);
        var m = Handle<MeasureHandle>(measureHandle);
        double sg = D1(sigma), thr = D1(threshold);
        string tr = S1(transition), sel = S1(select);
        if (img.Channels != 1) throw new HalconException("MeasurePos: image must have one channel");
        double ur = -Math.Sin(m.Phi), uc = Math.Cos(m.Phi), wr = Math.Cos(m.Phi), wc = Math.Sin(m.Phi);
        int n = 2 * (int)Math.Round(m.L1) + 1, hw = (int)Math.Round(m.L2);
        double t0 = -(n - 1) / 2.0;
        var prof = new double[n];
        for (int i = 0; i < n; i++)
        {
            double s = 0;
            for (int k = -hw; k <= hw; k++)
                s += img.Get(0, (int)Math.Round(m.Row + (t0 + i) * ur + k * wr), (int)Math.Round(m.Col + (t0 + i) * uc + k * wc));
            prof[i] = s / (2 * hw + 1);
        }
        int kr = (int)Math.Ceiling(3 * sg);
        var ker = Enumerable.Range(-kr, 2 * kr + 1).Select(k => Math.Exp(-k * k / (2 * sg * sg))).ToArray();
        double ks = ker.Sum();
        var sm = Enumerable.Range(0, n).Select(i => Enumerable.Range(-kr, 2 * kr + 1)
            .Sum(k => prof[Math.Max(0, Math.Min(n - 1, i + k))] * ker[k + kr]) / ks).ToArray();
        var d = Enumerable.Range(0, n).Select(i => i == 0 || i == n - 1 ? 0 : (sm[i + 1] - sm[i - 1]) / 2).ToArray();
        var edges = new List<(double t, double a)>();
        for (int i = 1; i < n - 1; i++)
        {
            double a = Math.Abs(d[i]);
            if (a < thr || a < Math.Abs(d[i - 1]) || a <= Math.Abs(d[i + 1])) continue;
            if (tr == "positive" && d[i] <= 0 || tr == "negative" && d[i] >= 0) continue;
            double den = d[i - 1] - 2 * d[i] + d[i + 1];
            double off = Math.Abs(den) > 1e-12 ? Math.Max(-0.5, Math.Min(0.5, (d[i - 1] - d[i + 1]) / (2 * den))) : 0;
            edges.Add((t0 + i + off, d[i]));
        }
        if (edges.Count > 0 && sel == "first") edges = edges.Take(1).ToList();
        if (edges.Count > 0 && sel == "last") edges = edges.Skip(edges.Count - 1).ToList();
        rowEdge = Tup(edges.Select(e => m.Row + e.t * ur));
        columnEdge = Tup(edges.Select(e => m.Col + e.t * uc));
        amplitude = Tup(edges.Select(e => e.a));
        distance = Tup(edges.Skip(1).Select((e, k) => e.t - edges[k].t));
    }
}
