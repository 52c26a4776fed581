// Stand-in for HALCON's HalconDotNet: HOperatorSet, geometry and tuple operators (exact),
// object handling and image operators on pixel arrays.
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace HalconDotNet;

public static partial class HOperatorSet
{
    static HTuple Arg(HTuple t, string name) => t is null ? throw new HalconException($"Parameter {name} is null") : t;
    static double[] Ds(HTuple t, string name = "value") => Arg(t, name).ToDoubles();
    static double D1(HTuple t, string name = "value") => Arg(t, name).Length == 0 ? throw new HalconException($"Parameter {name} is empty") : t.D;
    static string S1(HTuple t, string name = "value") => Arg(t, name).Length == 0 ? throw new HalconException($"Parameter {name} is empty") : t.S;
    static HTuple Tup(IEnumerable<double> d) => new HTuple(d.Cast<object>());
    static HTuple Tup(IEnumerable<int> i) => new HTuple(i.Select(x => (object)(long)x));
    static double At(double[] a, int i) => a.Length == 1 ? a[0] : a[i];

    // Number of elements for operators that take one value or one tuple per parameter.
    static int Count(params double[][] args)
    {
        int n = args.Max(a => a.Length);
        if (args.Any(a => a.Length != n && a.Length != 1)) throw new HalconException("Parameters differ in number of values");
        return args.Any(a => a.Length == 0) ? 0 : n;
    }

    // ---- exact geometry and tuples ----

    public static void AngleLx(HTuple row1, HTuple column1, HTuple row2, HTuple column2, out HTuple angle)
    {
        double[] r1 = Ds(row1), c1 = Ds(column1), r2 = Ds(row2), c2 = Ds(column2);
        angle = Tup(Enumerable.Range(0, Count(r1, c1, r2, c2)).Select(i => Math.Atan2(At(r1, i) - At(r2, i), At(c2, i) - At(c1, i))));
    }

    public static void AngleLl(HTuple rowA1, HTuple columnA1, HTuple rowA2, HTuple columnA2,
        HTuple rowB1, HTuple columnB1, HTuple rowB2, HTuple columnB2, out HTuple angle)
    {
        AngleLx(rowA1, columnA1, rowA2, columnA2, out var a);
        AngleLx(rowB1, columnB1, rowB2, columnB2, out var b);
        double[] pa = a.ToDoubles(), pb = b.ToDoubles();
        angle = Tup(Enumerable.Range(0, Count(pa, pb)).Select(i =>
        {
            double d = At(pb, i) - At(pa, i);
            while (d > Math.PI) d -= 2 * Math.PI;
            while (d <= -Math.PI) d += 2 * Math.PI;
            return d;
        }));
    }

    public static void DistancePp(HTuple row1, HTuple column1, HTuple row2, HTuple column2, out HTuple distance)
    {
        double[] r1 = Ds(row1), c1 = Ds(column1), r2 = Ds(row2), c2 = Ds(column2);
        distance = Tup(Enumerable.Range(0, Count(r1, c1, r2, c2)).Select(i => Math.Sqrt(Math.Pow(At(r2, i) - At(r1, i), 2) + Math.Pow(At(c2, i) - At(c1, i), 2))));
    }

    public static void TupleConcat(HTuple t1, HTuple t2, out HTuple concat) => concat = Arg(t1, "T1").TupleConcat(Arg(t2, "T2"));
    public static void TupleLength(HTuple tuple, out HTuple length) => length = Arg(tuple, "Tuple").TupleLength();

    // Homogeneous 3D matrices: 12 values, a 3x4 matrix row by row.
    public static void HomMat3dIdentity(out HTuple homMat3DIdentity) => homMat3DIdentity = Tup(new double[] { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0 });

    static double[] Mat3d(HTuple t)
    {
        var m = Ds(t, "HomMat3D");
        return m.Length == 12 ? m : throw new HalconException("A 3D homogeneous matrix has 12 values");
    }

    public static void HomMat3dTranslate(HTuple homMat3D, HTuple tx, HTuple ty, HTuple tz, out HTuple homMat3DTranslate)
    {
        var m = Mat3d(homMat3D);
        m[3] += D1(tx); m[7] += D1(ty); m[11] += D1(tz);
        homMat3DTranslate = Tup(m);
    }

    public static void HomMat3dInvert(HTuple homMat3D, out HTuple homMat3DInvert)
    {
        var m = Mat3d(homMat3D);
        double a = m[0], b = m[1], c = m[2], d = m[4], e = m[5], f = m[6], g = m[8], h = m[9], k = m[10];
        double det = a * (e * k - f * h) - b * (d * k - f * g) + c * (d * h - e * g);
        if (Math.Abs(det) < 1e-15) throw new HalconException("HomMat3dInvert: matrix is singular");
        double[] r =
        {
            (e * k - f * h) / det, (c * h - b * k) / det, (b * f - c * e) / det,
            (f * g - d * k) / det, (a * k - c * g) / det, (c * d - a * f) / det,
            (d * h - e * g) / det, (b * g - a * h) / det, (a * e - b * d) / det,
        };
        double[] t = { m[3], m[7], m[11] };
        var res = new double[12];
        for (int i = 0; i < 3; i++)
        {
            for (int j = 0; j < 3; j++) res[i * 4 + j] = r[i * 3 + j];
            res[i * 4 + 3] = -(r[i * 3] * t[0] + r[i * 3 + 1] * t[1] + r[i * 3 + 2] * t[2]);
        }
        homMat3DInvert = Tup(res);
    }

    // Pose: 3 translations, 3 rotation angles in degrees and the pose type code.
    public static void CreatePose(HTuple transX, HTuple transY, HTuple transZ, HTuple rotX, HTuple rotY, HTuple rotZ,
        HTuple orderOfTransform, HTuple orderOfRotation, HTuple viewOfTransform, out HTuple pose)
    {
        string ot = S1(orderOfTransform), or = S1(orderOfRotation), vt = S1(viewOfTransform);
        // Only the "point" view passes here; HALCON also accepts "coordinate_system" for
        // viewOfTransform.
        if (ot != "Rp+T" && ot != "R(p-T)" || or != "gba" && or != "abg" && or != "rodriguez" || vt != "point")
            throw new HalconException("CreatePose: unsupported pose type");
        int code = (ot == "R(p-T)" ? 1 : 0) + (or == "abg" ? 2 : or == "rodriguez" ? 4 : 0);
        pose = Tup(new[] { D1(transX), D1(transY), D1(transZ), D1(rotX), D1(rotY), D1(rotZ) });
        pose.v.Add((long)code);
    }

    // ---- objects ----

    public static void GenEmptyObj(out HObject emptyObject) => emptyObject = new HObject(new List<HElem>());

    public static void ConcatObj(HObject objects1, HObject objects2, out HObject objectsConcat) =>
        objectsConcat = new HObject(HObject.Items(objects1).Concat(HObject.Items(objects2)));

    public static void CountObj(HObject objects, out HTuple number) => number = HObject.Items(objects).Count;

    public static void SelectObj(HObject objects, out HObject objectSelected, HTuple index)
    {
        var all = HObject.Items(objects);
        objectSelected = new HObject(Ds(index, "Index").Select(i =>
            i >= 1 && i <= all.Count ? all[(int)i - 1] : throw new HalconException($"SelectObj: index {i} out of range")));
    }

    // ---- image basics ----

    public static void CountChannels(HObject multiChannelImage, out HTuple channels) =>
        channels = Tup(HObject.Items<HImg>(multiChannelImage).Select(i => i.Channels));

    public static void GetImageSize(HObject image, out HTuple width, out HTuple height)
    {
        var imgs = HObject.Items<HImg>(image);
        width = Tup(imgs.Select(i => i.W));
        height = Tup(imgs.Select(i => i.H));
    }

    static HObject MapImages(HObject image, Func<HImg, HImg> f) => new HObject(HObject.Items<HImg>(image).Select(f).ToList());

    static HImg Channel(HImg i, int c) =>
        c < i.Channels ? i.WithPlanes(new[] { (double[])i.P[c].Clone() }) : throw new HalconException("Image has too few channels");

    public static void Rgb1ToGray(HObject rGBImage, out HObject grayImage) => grayImage = MapImages(rGBImage, i =>
        i.Channels < 3 ? i.WithPlanes(new[] { i.P[0] })
        : i.WithPlanes(new[] { i.P[0].Select((r, k) => 0.299 * r + 0.587 * i.P[1][k] + 0.114 * i.P[2][k]).ToArray() }));

    public static void Decompose3(HObject multiChannelImage, out HObject image1, out HObject image2, out HObject image3)
    {
        image1 = MapImages(multiChannelImage, i => Channel(i, 0));
        image2 = MapImages(multiChannelImage, i => Channel(i, 1));
        image3 = MapImages(multiChannelImage, i => Channel(i, 2));
    }

    public static void Decompose4(HObject multiChannelImage, out HObject image1, out HObject image2, out HObject image3, out HObject image4)
    {
        Decompose3(multiChannelImage, out image1, out image2, out image3);
        image4 = MapImages(multiChannelImage, i => Channel(i, 3));
    }

    public static void Compose3(HObject image1, HObject image2, HObject image3, out HObject multiChannelImage)
    {
        HImg a = HObject.Image(image1), b = HObject.Image(image2), c = HObject.Image(image3);
        if (a.W != b.W || a.W != c.W || a.H != b.H || a.H != c.H || a.Real != b.Real || a.Real != c.Real)
            throw new HalconException("Compose3: images differ in size or type");
        multiChannelImage = new HObject(a.WithPlanes(new[] { a.P[0], b.P[0], c.P[0] }));
    }

    public static void ScaleImage(HObject image, out HObject imageScaled, HTuple mult, HTuple add)
    {
        double m = D1(mult), a = D1(add);
        imageScaled = MapImages(image, i => i.WithPlanes(i.P.Select(p => p.Select(g => g * m + a).ToArray()).ToArray()));
    }

    // Box filter; the border is mirrored.
    static double[] Mean(HImg i, double[] p, int mw, int mh)
    {
        int W = i.W, H = i.H, rx = mw / 2, ry = mh / 2;
        int Mir(int x, int n) => n == 1 ? 0 : x < 0 ? Math.Min(-x, n - 1) : x >= n ? Math.Max(2 * n - 2 - x, 0) : x;
        var tmp = new double[W * H];
        var res = new double[W * H];
        for (int y = 0; y < H; y++)
            for (int x = 0; x < W; x++)
            {
                double s = 0;
                for (int k = -rx; k <= rx; k++) s += p[y * W + Mir(x + k, W)];
                tmp[y * W + x] = s / (2 * rx + 1);
            }
        for (int y = 0; y < H; y++)
            for (int x = 0; x < W; x++)
            {
                double s = 0;
                for (int k = -ry; k <= ry; k++) s += tmp[Mir(y + k, H) * W + x];
                res[y * W + x] = s / (2 * ry + 1);
            }
        return res;
    }

    public static void MeanImage(HObject image, out HObject imageMean, HTuple maskWidth, HTuple maskHeight)
    {
        int mw = (int)D1(maskWidth), mh = (int)D1(maskHeight);
        if (mw < 1 || mh < 1) throw new HalconException("MeanImage: mask size must be at least 1");
        imageMean = MapImages(image, i => i.WithPlanes(i.P.Select(p => Mean(i, p, mw, mh)).ToArray()));
    }

    public static void ZoomImageFactor(HObject image, out HObject imageZoomed, HTuple scaleWidth, HTuple scaleHeight, HTuple interpolation)
    {
        double sw = D1(scaleWidth), sh = D1(scaleHeight);
        // The interpolation argument is ignored: each target pixel copies the source pixel at its
        // truncated position, where HALCON blends neighbouring pixels for modes such as
        // "bilinear".
        imageZoomed = MapImages(image, i =>
        {
            int w = Math.Max(1, (int)Math.Round(i.W * sw)), h = Math.Max(1, (int)Math.Round(i.H * sh));
            return new HImg(w, h, i.Real, i.P.Select(p =>
            {
                var q = new double[w * h];
                for (int y = 0; y < h; y++)
                    for (int x = 0; x < w; x++) q[y * w + x] = p[Math.Min(i.H - 1, (int)(y / sh)) * i.W + Math.Min(i.W - 1, (int)(x / sw))];
                return q;
            }).ToArray());
        });
    }

    // "hsv" only: hue 0..255 for a full turn, saturation 0..255, value = max(r, g, b).
    public static void TransFromRgb(HObject imageRed, HObject imageGreen, HObject imageBlue,
        out HObject imageResult1, out HObject imageResult2, out HObject imageResult3, HTuple colorSpace)
    {
        // Only "hsv" is supported here, while HALCON's TransFromRgb offers many other colour
        // spaces such as "hsi" and "yiq".
        if (S1(colorSpace) != "hsv") throw new HalconException("TransFromRgb: only hsv");
        HImg r = HObject.Image(imageRed), g = HObject.Image(imageGreen), b = HObject.Image(imageBlue);
        if (r.W != g.W || r.W != b.W || r.H != g.H || r.H != b.H) throw new HalconException("TransFromRgb: images differ in size");
        int n = r.W * r.H;
        double[] hh = new double[n], ss = new double[n], vv = new double[n];
        double full = r.Real ? 2 * Math.PI : 255;
        for (int k = 0; k < n; k++)
        {
            double R = r.P[0][k], G = g.P[0][k], B = b.P[0][k];
            double max = Math.Max(R, Math.Max(G, B)), min = Math.Min(R, Math.Min(G, B)), d = max - min;
            double h = d == 0 ? 0 : max == R ? (G - B) / d : max == G ? 2 + (B - R) / d : 4 + (R - G) / d;
            if (h < 0) h += 6;
            hh[k] = h / 6 * full;
            ss[k] = max == 0 ? 0 : d / max * (r.Real ? 1 : 255);
            vv[k] = max;
        }
        imageResult1 = new HObject(r.WithPlanes(new[] { hh }));
        imageResult2 = new HObject(r.WithPlanes(new[] { ss }));
        imageResult3 = new HObject(r.WithPlanes(new[] { vv }));
    }

    // ---- files ----

    public static void ReadImage(out HObject image, HTuple fileName)
    {
        string f = S1(fileName, "FileName");
        if (!File.Exists(f))
            f = new[] { ".bmp", ".png", ".jpg", ".jpeg", ".tif", ".tiff" }.Select(e => f + e).FirstOrDefault(File.Exists)
                ?? throw new HalconException("ReadImage: file not found: " + f);
        using var file = File.OpenRead(f); // through Mono's path mapping, which GDI+ does not see
        using var bmp = new Bitmap(file);
        int w = bmp.Width, h = bmp.Height;
        bool gray = bmp.PixelFormat == PixelFormat.Format8bppIndexed && bmp.Palette.Entries.All(c => c.R == c.G && c.G == c.B);
        bool alpha = Image.IsAlphaPixelFormat(bmp.PixelFormat);
        // Every file is locked as 32-bit ARGB, so 16-bit files come in as byte planes here,
        // whereas HALCON reads, for example, 16-bit PNG files as uint2 images.
        var data = bmp.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
        var raw = new byte[data.Stride * h];
        Marshal.Copy(data.Scan0, raw, 0, raw.Length);
        bmp.UnlockBits(data);
        int nc = gray ? 1 : alpha ? 4 : 3;
        var planes = new double[nc][];
        int[] off = { 2, 1, 0, 3 }; // BGRA in memory
        for (int c = 0; c < nc; c++)
        {
            planes[c] = new double[w * h];
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++) planes[c][y * w + x] = raw[y * data.Stride + x * 4 + off[c]];
        }
        image = new HObject(new HImg(w, h, false, planes));
    }

    // Writes byte images; "bmp", "png", "jpeg" or "tiff"; the extension is added when missing.
    public static void WriteImage(HObject image, HTuple format, HTuple fillColor, HTuple fileName)
    {
        // fillColor is ignored and the whole pixel array is written; HALCON fills pixels outside
        // the image's domain with fillColor.
        var img = HObject.Image(image);
        if (img.Real) throw new HalconException("WriteImage: only byte images");
        string fmt = S1(format, "Format"), f = S1(fileName, "FileName");
        var (ext, imf) = fmt.StartsWith("png") ? (".png", ImageFormat.Png) : fmt.StartsWith("jp") ? (".jpg", ImageFormat.Jpeg)
            : fmt.StartsWith("tif") ? (".tif", ImageFormat.Tiff) : fmt.StartsWith("bmp") ? (".bmp", ImageFormat.Bmp)
            : throw new HalconException("WriteImage: unsupported format " + fmt);
        if (Path.GetExtension(f) == "") f += ext;
        using var bmp = ToBitmap(img);
        try { using var file = File.Create(f); bmp.Save(file, imf); }
        catch (Exception e) { throw new HalconException("WriteImage: " + e.Message); }
    }

    // One channel: 8-bit grey palette; otherwise the first three channels as 24-bit colour.
    static Bitmap ToBitmap(HImg img)
    {
        int w = img.W, h = img.H, nc = img.Channels >= 3 ? 3 : 1;
        var fmt = nc == 1 ? PixelFormat.Format8bppIndexed : PixelFormat.Format24bppRgb;
        var bmp = new Bitmap(w, h, fmt);
        if (nc == 1)
        {
            var pal = bmp.Palette;
            for (int k = 0; k < 256; k++) pal.Entries[k] = Color.FromArgb(k, k, k);
            bmp.Palette = pal;
        }
        var data = bmp.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.WriteOnly, fmt);
        var raw = new byte[data.Stride * h];
        for (int y = 0; y < h; y++)
            for (int x = 0; x < w; x++)
                for (int c = 0; c < nc; c++)
                    raw[y * data.Stride + x * nc + nc - 1 - c] = (byte)img.P[c][y * w + x];
        Marshal.Copy(raw, 0, data.Scan0, raw.Length);
        bmp.UnlockBits(data);
        return bmp;
    }

    // ---- domains ----

    public static void ReduceDomain(HObject image, HObject region, out HObject imageReduced)
    {
        var regs = HObject.Items<HRegion>(region);
        if (regs.Count == 0) throw new HalconException("ReduceDomain: no region");
        var reg = regs[0];
        // The region is clipped to the image rectangle, not intersected with the current domain as
        // in HALCON's reduce_domain, so a second call can widen the domain here.
        imageReduced = MapImages(image, i => i.WithDomain(reg.Intersect(HRegion.Rect(0, 0, i.H - 1, i.W - 1))));
    }

    // Cuts the image to the bounding box of its domain.
    public static void CropDomain(HObject image, out HObject imagePart) => imagePart = MapImages(image, i =>
    {
        var (r0, c0, r1, c1) = i.DomainOrFull.Box;
        if (r1 < r0) throw new HalconException("CropDomain: empty domain");
        int w = c1 - c0 + 1, h = r1 - r0 + 1;
        return new HImg(w, h, i.Real, i.P.Select(p =>
        {
            var q = new double[w * h];
            for (int y = 0; y < h; y++) Array.Copy(p, (y + r0) * i.W + c0, q, y * w, w);
            return q;
        }).ToArray());
    });

    // ---- pixel access (image converters and display) ----

    public static void GetImagePointer1(HObject image, out HTuple pointer, out HTuple type, out HTuple width, out HTuple height)
    {
        var i = HObject.Image(image);
        // Writes through this pointer reach a pinned copy, not the image's planes, unlike HALCON,
        // whose pointer addresses the image data itself.
        pointer = new HTuple(i.Pointer(0));
        type = i.Real ? "real" : "byte";
        width = i.W;
        height = i.H;
    }

    public static void GetImagePointer3(HObject imageRGB, out HTuple pointerRed, out HTuple pointerGreen, out HTuple pointerBlue,
        out HTuple type, out HTuple width, out HTuple height)
    {
        var i = HObject.Image(imageRGB);
        if (i.Channels < 3) throw new HalconException("GetImagePointer3: image has fewer than 3 channels");
        pointerRed = new HTuple(i.Pointer(0));
        pointerGreen = new HTuple(i.Pointer(1));
        pointerBlue = new HTuple(i.Pointer(2));
        type = i.Real ? "real" : "byte";
        width = i.W;
        height = i.H;
    }

    // "image", "region" or "xld_cont" per object.
    public static void GetObjClass(HObject objectVal, out HTuple className) =>
        className = new HTuple(HObject.Items(objectVal).Select(e => (object)(e is HImg ? "image" : e is HRegion ? "region" : "xld_cont")));
}
