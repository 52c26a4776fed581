// Stand-in for HALCON's HalconDotNet: HObject and HImage, holding images (byte or real
// planes with a domain), regions (runs) and XLD contours, mixed in one object.
using System.Runtime.InteropServices;

namespace HalconDotNet;

public class HObject : IDisposable
{
    internal List<HElem> items; // null: not initialised

    public HObject() { }
    internal HObject(IEnumerable<HElem> elems) { items = elems.ToList(); }
    internal HObject(HElem elem) { items = new List<HElem> { elem }; }

    public bool IsInitialized() => items != null;
    public int CountObj() => items?.Count ?? 0;

    // index is 1-based; numObj -1 copies up to the end.
    public HObject CopyObj(int index, int numObj)
    {
        var all = Items(this);
        if (index < 1 || index > all.Count) throw new HalconException($"CopyObj: index {index} out of range");
        int n = numObj < 0 ? all.Count - index + 1 : Math.Min(numObj, all.Count - index + 1);
        return new HObject(all.GetRange(index - 1, n));
    }

    public HObject Clone() => items == null ? new HObject() : new HObject(items);
    /// <summary>
    /// Empty here, unlike HALCON, where Dispose releases the iconic object and leaves it
    /// uninitialised, so use after Dispose still works in this stub.
    /// </summary>
    public void Dispose() { }

    internal static List<HElem> Items(HObject o)
    {
        if (o is null) throw new HalconException("Iconic object is null");
        if (o.items == null) throw new HalconException("Iconic object not initialized");
        return o.items;
    }

    internal static List<T> Items<T>(HObject o) where T : HElem
    {
        var all = Items(o);
        if (all.Any(e => e is not T)) throw new HalconException($"Wrong object type, expected {typeof(T).Name}");
        return all.Cast<T>().ToList();
    }

    internal static HImg Image(HObject o)
    {
        var imgs = Items<HImg>(o);
        if (imgs.Count == 0) throw new HalconException("No image in object");
        return imgs[0];
    }
}

public class HImage : HObject
{
    public HImage() { }

    // colorFormat names the byte order of each pixel, e.g. "rgbx", "bgr"; x bytes are skipped.
    public void GenImageInterleaved(IntPtr pixelPointer, string colorFormat, int originalWidth, int originalHeight,
        int alignment, string type, int imageWidth, int imageHeight, int startRow, int startColumn, int bitsPerChannel, int bitShift)
    {
        if (pixelPointer == IntPtr.Zero) throw new HalconException("GenImageInterleaved: null pointer");
        // Only "byte" is accepted here, while HALCON also builds uint2 images; bitsPerChannel and
        // bitShift, which HALCON uses for such data, are ignored.
        if (type != "byte") throw new HalconException("GenImageInterleaved: only byte images");
        string fmt = colorFormat.ToLowerInvariant();
        int bpp = fmt.Length, stride = originalWidth * bpp;
        if (alignment > 1) stride = (stride + alignment - 1) / alignment * alignment;
        // Formats outside these r, g, b and x letter orders are rejected here, including packed
        // formats such as "rgb555" that HALCON accepts.
        if (fmt.Trim('r', 'g', 'b', 'x').Length > 0 || fmt.IndexOf('r') < 0 || fmt.IndexOf('g') < 0 || fmt.IndexOf('b') < 0)
            throw new HalconException("GenImageInterleaved: unsupported color format " + colorFormat);
        var raw = new byte[stride * originalHeight];
        Marshal.Copy(pixelPointer, raw, 0, raw.Length);
        var planes = new double[3][];
        for (int c = 0; c < 3; c++)
        {
            int off = fmt.IndexOf("rgb"[c]);
            var p = planes[c] = new double[imageWidth * imageHeight];
            for (int y = 0; y < imageHeight; y++)
                for (int x = 0; x < imageWidth; x++)
                    p[y * imageWidth + x] = raw[(y + startRow) * stride + (x + startColumn) * bpp + off];
        }
        items = new List<HElem> { new HImg(imageWidth, imageHeight, false, planes) };
    }

    public new HImage Clone() => new HImage { items = items?.ToList() };
}

internal abstract class HElem { }

// An image: one double array per channel, rounded and clipped to 0..255 for byte images,
// and a domain (null: the full image).
internal sealed class HImg : HElem
{
    public readonly int W, H;
    public readonly bool Real;
    public readonly double[][] P;
    public readonly HRegion Domain;
    GCHandle[] pins;

    public HImg(int w, int h, bool real, double[][] planes, HRegion domain = null)
    {
        if (w <= 0 || h <= 0) throw new HalconException("Image size must be positive");
        W = w; H = h; Real = real; P = planes; Domain = domain;
        if (!real)
            foreach (var p in planes)
                for (int i = 0; i < p.Length; i++) p[i] = Math.Max(0, Math.Min(255, Math.Round(p[i])));
    }

    public int Channels => P.Length;
    public HImg WithPlanes(double[][] planes, bool? real = null) => new HImg(W, H, real ?? Real, planes, Domain);
    public HImg WithDomain(HRegion domain) => new HImg(W, H, Real, P, domain);
    public HRegion DomainOrFull => Domain ?? HRegion.Rect(0, 0, H - 1, W - 1);

    // A pinned copy of one channel as HALCON stores it (byte or 4-byte real).
    public IntPtr Pointer(int c)
    {
        pins ??= new GCHandle[Channels];
        if (!pins[c].IsAllocated)
            pins[c] = GCHandle.Alloc(Real ? P[c].Select(d => (float)d).ToArray() : (object)P[c].Select(d => (byte)d).ToArray(), GCHandleType.Pinned);
        return pins[c].AddrOfPinnedObject();
    }

    ~HImg()
    {
        if (pins != null) foreach (var h in pins) if (h.IsAllocated) h.Free();
    }

    public double Get(int c, int row, int col) =>
        P[c][Math.Max(0, Math.Min(H - 1, row)) * W + Math.Max(0, Math.Min(W - 1, col))];
}

// A region as sorted runs (row, first column, last column), in image coordinates.
internal sealed class HRegion : HElem
{
    public readonly List<(int r, int c0, int c1)> Runs;

    public HRegion(IEnumerable<(int r, int c0, int c1)> runs) { Runs = runs.OrderBy(x => x.r).ThenBy(x => x.c0).ToList(); }

    public static HRegion Rect(int r0, int c0, int r1, int c1) =>
        new HRegion(Enumerable.Range(r0, Math.Max(0, r1 - r0 + 1)).Select(r => (r, c0, c1)));

    public static HRegion FromPoints(IEnumerable<(int r, int c)> pts)
    {
        var runs = new List<(int, int, int)>();
        foreach (var g in pts.Distinct().GroupBy(p => p.r))
        {
            var cs = g.Select(p => p.c).OrderBy(c => c).ToList();
            int s = cs[0];
            for (int i = 1; i <= cs.Count; i++)
                if (i == cs.Count || cs[i] != cs[i - 1] + 1) { runs.Add((g.Key, s, cs[i - 1])); if (i < cs.Count) s = cs[i]; }
        }
        return new HRegion(runs);
    }

    // Pixels whose centres lie inside the polygon (rows, cols).
    public static HRegion Polygon(double[] rows, double[] cols)
    {
        var runs = new List<(int, int, int)>();
        int n = rows.Length;
        if (n < 3) return new HRegion(runs);
        for (int r = (int)Math.Ceiling(rows.Min()); r <= (int)Math.Floor(rows.Max()); r++)
        {
            var xs = new List<double>();
            for (int i = 0; i < n; i++)
            {
                int j = (i + 1) % n;
                double ra = rows[i], rb = rows[j];
                if ((ra <= r && rb > r) || (rb <= r && ra > r)) xs.Add(cols[i] + (r - ra) / (rb - ra) * (cols[j] - cols[i]));
            }
            xs.Sort();
            for (int k = 0; k + 1 < xs.Count; k += 2)
            {
                int c0 = (int)Math.Ceiling(xs[k]), c1 = (int)Math.Floor(xs[k + 1]);
                if (c1 >= c0) runs.Add((r, c0, c1));
            }
        }
        if (runs.Count == 0) runs.Add(((int)Math.Round(rows.Average()), (int)Math.Round(cols.Average()), (int)Math.Round(cols.Average())));
        return new HRegion(runs);
    }

    public IEnumerable<(int r, int c)> Points()
    {
        foreach (var (r, c0, c1) in Runs)
            for (int c = c0; c <= c1; c++) yield return (r, c);
    }

    public int Area => Runs.Sum(x => x.c1 - x.c0 + 1);

    public HRegion Intersect(HRegion o)
    {
        var res = new List<(int, int, int)>();
        var other = o.Runs.ToLookup(x => x.r);
        foreach (var a in Runs)
            foreach (var b in other[a.r])
            {
                int c0 = Math.Max(a.c0, b.c0), c1 = Math.Min(a.c1, b.c1);
                if (c0 <= c1) res.Add((a.r, c0, c1));
            }
        return new HRegion(res);
    }

    public (int r0, int c0, int r1, int c1) Box =>
        Runs.Count == 0 ? (0, 0, -1, -1) : (Runs.Min(x => x.r), Runs.Min(x => x.c0), Runs.Max(x => x.r), Runs.Max(x => x.c1));
}

// An XLD contour: a polyline of sub-pixel points.
internal sealed class HXld : HElem
{
    public readonly double[] Rows, Cols;
    public HXld(double[] rows, double[] cols)
    {
        if (rows.Length != cols.Length) throw new HalconException("Contour rows and columns differ in number");
        Rows = rows; Cols = cols;
    }
}
