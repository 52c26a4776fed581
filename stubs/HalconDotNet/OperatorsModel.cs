// Stand-in for HALCON's HalconDotNet: HOperatorSet, anisotropic shape and local deformable
// models as normalised cross-correlation over the angle and scale range, on an image pyramid.
// Model files are this stand-in's own format, not HALCON's.
using System.Diagnostics;

namespace HalconDotNet;

public static partial class HOperatorSet
{
    sealed class MatchModel
    {
        public string Kind; // "shape" or "deformable"
        public int W, H;
        public double[] T;  // template grey values, row by row
        public bool[] Mask; // template domain
        public bool IgnorePolarity;
        public int TimeoutMs = -1;
    }

    // A grey image at one pyramid level.
    sealed class Gray
    {
        public int W, H;
        public double[] P;
        public Gray Half()
        {
            int w = Math.Max(1, W / 2), h = Math.Max(1, H / 2);
            var q = new double[w * h];
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                {
                    int x1 = Math.Min(W - 1, 2 * x + 1), y1 = Math.Min(H - 1, 2 * y + 1);
                    q[y * w + x] = (P[2 * y * W + 2 * x] + P[2 * y * W + x1] + P[y1 * W + 2 * x] + P[y1 * W + x1]) / 4;
                }
            return new Gray { W = w, H = h, P = q };
        }
    }

    static Gray GrayOf(HImg i) => new Gray
    {
        W = i.W, H = i.H,
        P = i.Channels >= 3 ? i.P[0].Select((r, k) => 0.299 * r + 0.587 * i.P[1][k] + 0.114 * i.P[2][k]).ToArray() : i.P[0],
    };

    static void CreateModel(string kind, HObject template, HTuple metric, out HTuple modelID)
    {
        var img = HObject.Image(template);
        var g = GrayOf(img);
        var dom = img.DomainOrFull;
        var (r0, c0, r1, c1) = dom.Box;
        if (r1 < r0) throw new HalconException("Template domain is empty");
        var m = new MatchModel { Kind = kind, W = c1 - c0 + 1, H = r1 - r0 + 1, IgnorePolarity = S1(metric).StartsWith("ignore") };
        m.T = new double[m.W * m.H];
        m.Mask = new bool[m.W * m.H];
        foreach (var (r, c) in dom.Points())
        {
            m.T[(r - r0) * m.W + c - c0] = g.P[r * g.W + c];
            m.Mask[(r - r0) * m.W + c - c0] = true;
        }
        if (m.Mask.Count(b => b) < 9) throw new HalconException("Template too small");
        modelID = HTuple.Of(m);
    }

    /// <summary>
    /// Only the template and the metric are used; level count, angle and scale ranges and steps,
    /// optimization and contrast are ignored, unlike HALCON, which builds the model for them, so a
    /// find call here searches whatever ranges it is given.
    /// </summary>
    public static void CreateAnisoShapeModel(HObject template, HTuple numLevels, HTuple angleStart, HTuple angleExtent, HTuple angleStep,
        HTuple scaleRMin, HTuple scaleRMax, HTuple scaleRStep, HTuple scaleCMin, HTuple scaleCMax, HTuple scaleCStep,
        HTuple optimization, HTuple metric, HTuple contrast, HTuple minContrast, out HTuple modelID) =>
        CreateModel("shape", template, metric, out modelID);

    /// <summary>
    /// As with the shape model, every argument except the template and the metric is ignored,
    /// generic parameters included.
    /// </summary>
    public static void CreateLocalDeformableModel(HObject template, HTuple numLevels, HTuple angleStart, HTuple angleExtent, HTuple angleStep,
        HTuple scaleRMin, HTuple scaleRMax, HTuple scaleRStep, HTuple scaleCMin, HTuple scaleCMax, HTuple scaleCStep,
        HTuple optimization, HTuple metric, HTuple contrast, HTuple minContrast, HTuple genParamName, HTuple genParamValue, out HTuple modelID) =>
        CreateModel("deformable", template, metric, out modelID);

    /// <summary>
    /// "timeout" is the only parameter accepted here; HALCON's set_shape_model_param knows others,
    /// which throw in this stub.
    /// </summary>
    public static void SetShapeModelParam(HTuple modelID, HTuple genParamName, HTuple genParamValue)
    {
        var m = Handle<MatchModel>(modelID);
        if (m.Kind != "shape") throw new HalconException("SetShapeModelParam: not a shape model");
        if (S1(genParamName) != "timeout") throw new HalconException("SetShapeModelParam: unknown parameter " + genParamName.S);
        m.TimeoutMs = (int)D1(genParamValue);
    }

    static void WriteModel(HTuple modelID, HTuple fileName, string kind)
    {
        var m = Handle<MatchModel>(modelID);
        if (m.Kind != kind) throw new HalconException($"Model is not a {kind} model");
        try
        {
            using var w = new BinaryWriter(File.Create(S1(fileName, "FileName")));
            w.Write("HalconDotNet stand-in model");
            w.Write(m.Kind); w.Write(m.W); w.Write(m.H); w.Write(m.IgnorePolarity);
            for (int k = 0; k < m.T.Length; k++) { w.Write(m.T[k]); w.Write(m.Mask[k]); }
        }
        catch (IOException e) { throw new HalconException("Cannot write model: " + e.Message); }
    }

    static void ReadModel(HTuple fileName, string kind, out HTuple modelID)
    {
        string f = S1(fileName, "FileName");
        try
        {
            using var r = new BinaryReader(File.OpenRead(f));
            if (r.ReadString() != "HalconDotNet stand-in model") throw new HalconException("Not a model file: " + f);
            var m = new MatchModel { Kind = r.ReadString(), W = r.ReadInt32(), H = r.ReadInt32(), IgnorePolarity = r.ReadBoolean() };
            if (m.Kind != kind) throw new HalconException($"Not a {kind} model file: {f}");
            m.T = new double[m.W * m.H];
            m.Mask = new bool[m.W * m.H];
            for (int k = 0; k < m.T.Length; k++) { m.T[k] = r.ReadDouble(); m.Mask[k] = r.ReadBoolean(); }
            modelID = HTuple.Of(m);
        }
        catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
        {
            throw new HalconException("Cannot read model: " + e.Message);
        }
    }

    public static void WriteShapeModel(HTuple modelID, HTuple fileName) => WriteModel(modelID, fileName, "shape");
    public static void ReadShapeModel(HTuple fileName, out HTuple modelID) => ReadModel(fileName, "shape", out modelID);
    public static void WriteDeformableModel(HTuple modelID, HTuple fileName) => WriteModel(modelID, fileName, "deformable");
    public static void ReadDeformableModel(HTuple fileName, out HTuple modelID) => ReadModel(fileName, "deformable", out modelID);

    // Template sample points for one pose: offsets from the match position and centred grey values.
    sealed class Pose
    {
        public double A, SR, SC;
        public int[] Dr, Dc;
        public double[] Fr, Fc; // exact offsets, for bilinear sampling
        public double[] Tv;
        public double Tss;
        public int MinR, MaxR, MinC, MaxC;
    }

    static Pose MakePose(Gray t, bool[] mask, double a, double sr, double sc, int maxPts)
    {
        double cy = (t.H - 1) / 2.0, cx = (t.W - 1) / 2.0, fy = cy - Math.Floor(cy), fx = cx - Math.Floor(cx);
        int n = mask.Count(b => b), step = Math.Max(1, (int)Math.Sqrt(n / (double)maxPts));
        var dr = new List<double>(); var dc = new List<double>(); var tv = new List<double>();
        double ca = Math.Cos(a), sa = Math.Sin(a);
        for (int y = 0; y < t.H; y += step)
            for (int x = 0; x < t.W; x += step)
            {
                if (!mask[y * t.W + x]) continue;
                double oy = (y - cy) * sr, ox = (x - cx) * sc;
                dr.Add(fy + oy * ca - ox * sa);
                dc.Add(fx + ox * ca + oy * sa);
                tv.Add(t.P[y * t.W + x]);
            }
        double mean = tv.Average();
        var p = new Pose
        {
            A = a, SR = sr, SC = sc, Fr = dr.ToArray(), Fc = dc.ToArray(), Tv = tv.Select(v => v - mean).ToArray(),
            Dr = dr.Select(v => (int)Math.Round(v)).ToArray(), Dc = dc.Select(v => (int)Math.Round(v)).ToArray(),
        };
        p.Tss = p.Tv.Sum(v => v * v);
        p.MinR = (int)Math.Floor(p.Fr.Min()); p.MaxR = (int)Math.Ceiling(p.Fr.Max()); p.MinC = (int)Math.Floor(p.Fc.Min()); p.MaxC = (int)Math.Ceiling(p.Fc.Max());
        return p;
    }

    // Nearest-neighbour sampling for the exhaustive search, bilinear for the refinement.
    static double Ncc(Gray g, Pose p, int r, int c, bool ignorePolarity, bool bilinear = true)
    {
        if (r + p.MinR < 0 || r + p.MaxR >= g.H || c + p.MinC < 0 || c + p.MaxC >= g.W || p.Tss <= 0) return -1;
        double si = 0, sii = 0, sit = 0;
        int n = p.Tv.Length;
        for (int k = 0; k < n; k++)
        {
            double v;
            if (bilinear)
            {
                double y = r + p.Fr[k], x = c + p.Fc[k];
                int y0 = Math.Min((int)y, g.H - 2), x0 = Math.Min((int)x, g.W - 2);
                double fy = y - y0, fx = x - x0;
                int i0 = y0 * g.W + x0;
                v = (g.P[i0] * (1 - fx) + g.P[i0 + 1] * fx) * (1 - fy) + (g.P[i0 + g.W] * (1 - fx) + g.P[i0 + g.W + 1] * fx) * fy;
            }
            else v = g.P[(r + p.Dr[k]) * g.W + c + p.Dc[k]];
            si += v; sii += v * v; sit += v * p.Tv[k];
        }
        double vi = sii - si * si / n;
        if (vi <= 1e-9) return 0;
        double s = sit / Math.Sqrt(vi * p.Tss);
        return ignorePolarity ? Math.Abs(s) : s;
    }

    static IEnumerable<double> Range(double min, double max, double step)
    {
        if (max < min) (min, max) = (max, min);
        int n = Math.Max(0, (int)Math.Ceiling((max - min) / step - 1e-9));
        return Enumerable.Range(0, n + 1).Select(k => n == 0 ? (min + max) / 2 : min + (max - min) * k / n);
    }

    // Matches of one model: centre row and column, angle, row and column scale, score.
    static List<(double r, double c, double a, double sr, double sc, double s)> Match(HObject image, MatchModel m,
        double aS, double aE, double sRmin, double sRmax, double sCmin, double sCmax, double minScore, int num, double maxOverlap)
    {
        var sw = Stopwatch.StartNew();
        void Check() { if (m.TimeoutMs > 0 && sw.ElapsedMilliseconds > m.TimeoutMs) throw new HalconException("Matching timeout"); }
        var img = HObject.Image(image);
        var imgs = new List<Gray> { GrayOf(img) };
        var tpls = new List<Gray> { new Gray { W = m.W, H = m.H, P = m.T } };
        var masks = new List<bool[]> { m.Mask };
        bool Deeper(Gray t, Gray i) => (Math.Min(t.W, t.H) >= 16 || Math.Min(t.W, t.H) >= 12 && i.W * i.H > 200000) && i.W >= 32 && i.H >= 32 && tpls.Count < 7;
        while (Deeper(tpls[tpls.Count - 1], imgs[imgs.Count - 1]))
        {
            var t = tpls[tpls.Count - 1];
            var mk = masks[masks.Count - 1];
            int w = t.W / 2, h = t.H / 2;
            masks.Add(Enumerable.Range(0, w * h).Select(k => mk[2 * (k / w) * t.W + 2 * (k % w)]).ToArray());
            tpls.Add(t.Half());
            imgs.Add(imgs[imgs.Count - 1].Half());
        }
        int top = tpls.Count - 1;
        double rad = Math.Sqrt(m.W * m.W + m.H * m.H) / 2;
        double AStep(int l) => Math.Min(Math.Atan(1 / rad) * (1 << l), Math.PI / 8);
        double SStep(int l) => Math.Min(1 / rad * (1 << l), 0.25);

        // Exhaustive search at the top level: the best pose per position.
        var g0 = imgs[top];
        var best = new double[g0.W * g0.H];
        var bestPose = new Pose[g0.W * g0.H];
        for (int k = 0; k < best.Length; k++) best[k] = -1;
        foreach (var a in Range(aS, aS + aE, 2 * AStep(top)))
            foreach (var sr in Range(sRmin, sRmax, 2 * SStep(top)))
                foreach (var sc in Range(sCmin, sCmax, 2 * SStep(top)))
                {
                    Check();
                    var p = MakePose(tpls[top], masks[top], a, sr, sc, 400);
                    for (int r = 0; r < g0.H; r++)
                        for (int c = 0; c < g0.W; c++)
                        {
                            double s = Ncc(g0, p, r, c, m.IgnorePolarity, false);
                            if (s > best[r * g0.W + c]) { best[r * g0.W + c] = s; bestPose[r * g0.W + c] = p; }
                        }
                }
        var cands = new List<(int r, int c, double a, double sr, double sc, double s)>();
        for (int r = 0; r < g0.H; r++)
            for (int c = 0; c < g0.W; c++)
            {
                double s = best[r * g0.W + c];
                if (s < Math.Max(0.1, minScore - 0.3)) continue;
                bool isMax = true;
                for (int dy = -1; dy <= 1 && isMax; dy++)
                    for (int dx = -1; dx <= 1; dx++)
                    {
                        int y = r + dy, x = c + dx;
                        if ((dy != 0 || dx != 0) && y >= 0 && x >= 0 && y < g0.H && x < g0.W && best[y * g0.W + x] > s) { isMax = false; break; }
                    }
                if (isMax) cands.Add((r, c, bestPose[r * g0.W + c].A, bestPose[r * g0.W + c].SR, bestPose[r * g0.W + c].SC, s));
            }
        int keep = num > 0 ? Math.Max(8, 2 * num) : 30;
        cands = cands.OrderByDescending(x => x.s).Take(keep).ToList();

        // Refinement level by level: hill climbing over position, angle and scales.
        bool In(double x, double lo, double hi) => x >= Math.Min(lo, hi) - 1e-9 && x <= Math.Max(lo, hi) + 1e-9;
        for (int l = top - 1; l >= 0; l--)
        {
            var g = imgs[l];
            double da = AStep(l), ds = SStep(l);
            for (int k = 0; k < cands.Count; k++)
            {
                var cd = cands[k];
                var res = (r: 2 * cd.r, c: 2 * cd.c, a: cd.a, sr: cd.sr, sc: cd.sc, s: -1.0);
                for (int it = 0; it < 6; it++)
                {
                    Check();
                    var start = res;
                    int win = it == 0 ? 2 : 1;
                    var poses = new[] { (start.a, start.sr, start.sc), (start.a - da, start.sr, start.sc), (start.a + da, start.sr, start.sc),
                        (start.a, start.sr - ds, start.sc), (start.a, start.sr + ds, start.sc), (start.a, start.sr, start.sc - ds), (start.a, start.sr, start.sc + ds) };
                    foreach (var (a, sr, sc) in poses.Where(x => In(x.Item1, aS, aS + aE) && In(x.Item2, sRmin, sRmax) && In(x.Item3, sCmin, sCmax)))
                            {
                                var p = MakePose(tpls[l], masks[l], a, sr, sc, 1500);
                                for (int dy = -win; dy <= win; dy++)
                                    for (int dx = -win; dx <= win; dx++)
                                    {
                                        double s = Ncc(g, p, start.r + dy, start.c + dx, m.IgnorePolarity);
                                        if (s > res.s + 1e-12) res = (start.r + dy, start.c + dx, a, sr, sc, s);
                                    }
                            }
                    if (it > 0 && res.r == start.r && res.c == start.c && res.a == start.a && res.sr == start.sr && res.sc == start.sc) break;
                }
                cands[k] = res;
            }
            cands = cands.Where(x => x.s >= minScore - 0.1 * l).OrderByDescending(x => x.s).Take(keep).ToList();
        }

        // Sub-pixel position from a parabola through the neighbouring scores; overlap suppression.
        var found = new List<(double r, double c, double a, double sr, double sc, double s)>();
        // The reported position is relative to the centre of the template's bounding box, whereas
        // HALCON reports the model origin, by default the centre of gravity of the template
        // domain, so results differ for domains that are not rectangles.
        double cy = (m.H - 1) / 2.0 - Math.Floor((m.H - 1) / 2.0), cx = (m.W - 1) / 2.0 - Math.Floor((m.W - 1) / 2.0);
        foreach (var cd in cands.Where(x => x.s >= minScore).OrderByDescending(x => x.s))
        {
            var p = MakePose(tpls[0], masks[0], cd.a, cd.sr, cd.sc, 1500);
            double Off(double sm, double s0, double sp) => sm < 0 || sp < 0 || sm - 2 * s0 + sp >= 0 ? 0 : Math.Max(-0.5, Math.Min(0.5, (sm - sp) / (2 * (sm - 2 * s0 + sp))));
            double r = cd.r + cy + Off(Ncc(imgs[0], p, cd.r - 1, cd.c, m.IgnorePolarity), cd.s, Ncc(imgs[0], p, cd.r + 1, cd.c, m.IgnorePolarity));
            double c = cd.c + cx + Off(Ncc(imgs[0], p, cd.r, cd.c - 1, m.IgnorePolarity), cd.s, Ncc(imgs[0], p, cd.r, cd.c + 1, m.IgnorePolarity));
            double hw = Math.Max(m.W * cd.sc, m.H * cd.sr) / 2;
            bool overlaps = found.Any(f =>
            {
                double fw = Math.Max(m.W * f.sc, m.H * f.sr) / 2;
                double ow = Math.Max(0, Math.Min(c + hw, f.c + fw) - Math.Max(c - hw, f.c - fw));
                double oh = Math.Max(0, Math.Min(r + hw, f.r + fw) - Math.Max(r - hw, f.r - fw));
                return ow * oh > maxOverlap * 4 * Math.Min(hw * hw, fw * fw) || Math.Abs(f.r - r) < 1 && Math.Abs(f.c - c) < 1;
            });
            if (!overlaps) found.Add((r, c, cd.a, cd.sr, cd.sc, Math.Min(1, cd.s)));
            if (num > 0 && found.Count >= num) break;
        }
        return found;
    }

    /// <summary>
    /// SubPixel, numLevels and greediness are ignored; sub-pixel refinement is always applied here,
    /// even where HALCON would return whole-pixel positions for "none".
    /// </summary>
    public static void FindAnisoShapeModel(HObject image, HTuple modelID, HTuple angleStart, HTuple angleExtent,
        HTuple scaleRMin, HTuple scaleRMax, HTuple scaleCMin, HTuple scaleCMax, HTuple minScore, HTuple numMatches,
        HTuple maxOverlap, HTuple subPixel, HTuple numLevels, HTuple greediness, out HTuple row, out HTuple column,
        out HTuple angle, out HTuple scaleR, out HTuple scaleC, out HTuple score)
    {
        FindAnisoShapeModels(image, modelID, angleStart, angleExtent, scaleRMin, scaleRMax, scaleCMin, scaleCMax, minScore,
            numMatches, maxOverlap, subPixel, numLevels, greediness, out row, out column, out angle, out scaleR, out scaleC, out score, out _);
    }

    public static void FindAnisoShapeModels(HObject image, HTuple modelIDs, HTuple angleStart, HTuple angleExtent,
        HTuple scaleRMin, HTuple scaleRMax, HTuple scaleCMin, HTuple scaleCMax, HTuple minScore, HTuple numMatches,
        HTuple maxOverlap, HTuple subPixel, HTuple numLevels, HTuple greediness, out HTuple row, out HTuple column,
        out HTuple angle, out HTuple scaleR, out HTuple scaleC, out HTuple score, out HTuple model)
    {
        if (Arg(modelIDs, "ModelIDs").Length == 0) throw new HalconException("No model given");
        int num = (int)D1(numMatches);
        var all = new List<(double r, double c, double a, double sr, double sc, double s, int m)>();
        for (int i = 0; i < modelIDs.Length; i++)
        {
            var m = Handle<MatchModel>(modelIDs[i]);
            if (m.Kind != "shape") throw new HalconException("Not a shape model");
            all.AddRange(Match(image, m, D1(angleStart), D1(angleExtent), D1(scaleRMin), D1(scaleRMax), D1(scaleCMin), D1(scaleCMax),
                D1(minScore), num, D1(maxOverlap)).Select(x => (x.r, x.c, x.a, x.sr, x.sc, x.s, i)));
        }
        all = all.OrderByDescending(x => x.s).Take(num > 0 ? num : int.MaxValue).ToList();
        row = Tup(all.Select(x => x.r)); column = Tup(all.Select(x => x.c)); angle = Tup(all.Select(x => x.a));
        scaleR = Tup(all.Select(x => x.sr)); scaleC = Tup(all.Select(x => x.sc)); score = Tup(all.Select(x => x.s));
        model = Tup(all.Select(x => x.m));
    }

    // The rectified image, vector field and deformed contours are not computed: empty objects.
    public static void FindLocalDeformableModel(HObject image, out HObject imageRectified, out HObject vectorField,
        out HObject deformedContours, HTuple modelID, HTuple angleStart, HTuple angleExtent, HTuple scaleRMin,
        HTuple scaleRMax, HTuple scaleCMin, HTuple scaleCMax, HTuple minScore, HTuple numMatches, HTuple maxOverlap,
        HTuple numLevels, HTuple greediness, HTuple resultType, HTuple genParamName, HTuple genParamValue,
        out HTuple score, out HTuple row, out HTuple column)
    {
        var m = Handle<MatchModel>(modelID);
        if (m.Kind != "deformable") throw new HalconException("Not a deformable model");
        var res = Match(image, m, D1(angleStart), D1(angleExtent), D1(scaleRMin), D1(scaleRMax), D1(scaleCMin), D1(scaleCMax),
            D1(minScore), (int)D1(numMatches), D1(maxOverlap));
        GenEmptyObj(out imageRectified);
        GenEmptyObj(out vectorField);
        GenEmptyObj(out deformedContours);
        score = Tup(res.Select(x => x.s)); row = Tup(res.Select(x => x.r)); column = Tup(res.Select(x => x.c));
    }
}
