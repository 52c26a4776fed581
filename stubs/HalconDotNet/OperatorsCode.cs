// Stand-in for HALCON's HalconDotNet: HOperatorSet, bar codes and 2D data codes decoded by
// ZXing.Net; 3D object models as plain point lists; graphics windows as plain handles.
using ZXing;

namespace HalconDotNet;

public static partial class HOperatorSet
{
    sealed class CodeModel
    {
        public readonly Dictionary<string, HTuple> Params = new();
        public List<BarcodeFormat> Formats;
        public List<Result> Last = new();
    }

    static readonly Dictionary<string, BarcodeFormat> CodeNames = new()
    {
        ["Code 128"] = BarcodeFormat.CODE_128, ["Code 39"] = BarcodeFormat.CODE_39, ["Code 93"] = BarcodeFormat.CODE_93,
        ["Codabar"] = BarcodeFormat.CODABAR, ["EAN-8"] = BarcodeFormat.EAN_8, ["EAN-13"] = BarcodeFormat.EAN_13,
        ["2/5 Interleaved"] = BarcodeFormat.ITF, ["UPC-A"] = BarcodeFormat.UPC_A, ["UPC-E"] = BarcodeFormat.UPC_E,
        ["GS1 DataBar Omnidir"] = BarcodeFormat.RSS_14, ["QR Code"] = BarcodeFormat.QR_CODE,
        ["Data Matrix ECC 200"] = BarcodeFormat.DATA_MATRIX, ["PDF417"] = BarcodeFormat.PDF_417, ["Aztec Code"] = BarcodeFormat.AZTEC,
    };

    static List<Result> Decode(HObject image, List<BarcodeFormat> formats)
    {
        var img = HObject.Image(image);
        var g = GrayOf(img);
        var bytes = g.P.Select(v => (byte)Math.Max(0, Math.Min(255, Math.Round(v)))).ToArray();
        var reader = new BarcodeReaderGeneric { AutoRotate = true };
        reader.Options.TryHarder = true;
        reader.Options.PossibleFormats = formats;
        return reader.DecodeMultiple(new RGBLuminanceSource(bytes, g.W, g.H, RGBLuminanceSource.BitmapFormat.Gray8))?.ToList() ?? new List<Result>();
    }

    /// <summary>
    /// Generic parameters are only stored in this stub, and decoding never reads them, unlike
    /// HALCON, where they tune the search.
    /// </summary>
    public static void CreateBarCodeModel(HTuple genParamName, HTuple genParamValue, out HTuple barCodeHandle)
    {
        var m = new CodeModel { Formats = CodeNames.Where(x => x.Key != "QR Code" && x.Key != "Data Matrix ECC 200" && x.Key != "PDF417" && x.Key != "Aztec Code").Select(x => x.Value).ToList() };
        for (int i = 0; i < Arg(genParamName, "GenParamName").Length; i++) m.Params[genParamName[i].S] = genParamValue[i];
        barCodeHandle = HTuple.Of(m);
    }

    public static void SetBarCodeParam(HTuple barCodeHandle, HTuple genParamName, HTuple genParamValue) =>
        Handle<CodeModel>(barCodeHandle).Params[S1(genParamName)] = Arg(genParamValue, "GenParamValue");

    // One region per decoded code, in the order of the strings: a rectangle along the scan line.
    public static void FindBarCode(HObject image, out HObject symbolRegions, HTuple barCodeHandle, HTuple codeType, out HTuple decodedDataStrings)
    {
        var m = Handle<CodeModel>(barCodeHandle);
        string t = S1(codeType);
        var formats = t == "auto" ? m.Formats : CodeNames.TryGetValue(t, out var f) ? new List<BarcodeFormat> { f }
            : throw new HalconException("FindBarCode: unknown code type " + t);
        m.Last = Decode(image, formats);
        symbolRegions = new HObject(m.Last.Select(r =>
        {
            var p = r.ResultPoints;
            if (p == null || p.Length == 0) return (HElem)new HRegion(new List<(int, int, int)>());
            double r0 = p.Min(x => x.Y), r1 = p.Max(x => x.Y), c0 = p.Min(x => x.X), c1 = p.Max(x => x.X);
            double phi = p.Length >= 2 ? Math.Atan2(p[0].Y - p[p.Length - 1].Y, p[p.Length - 1].X - p[0].X) : 0;
            double l1 = Math.Max(1, Math.Sqrt((r1 - r0) * (r1 - r0) + (c1 - c0) * (c1 - c0)) / 2);
            var (cr, cc) = Corners((r0 + r1) / 2, (c0 + c1) / 2, phi, l1, Math.Max(2, l1 / 4));
            return HRegion.Polygon(cr, cc);
        }));
        decodedDataStrings = new HTuple(m.Last.Select(r => (object)r.Text));
    }

    public static void GetBarCodeResult(HTuple barCodeHandle, HTuple candidateHandle, HTuple resultName, out HTuple barCodeResults)
    {
        var m = Handle<CodeModel>(barCodeHandle);
        // Only "decoded_types" is answered here; HALCON's get_bar_code_result also returns many
        // other results, which throw in this stub.
        if (S1(resultName) != "decoded_types") throw new HalconException("GetBarCodeResult: unsupported result " + resultName.S);
        var sel = S1(candidateHandle) == "all" ? m.Last : new List<Result> { m.Last[(int)D1(candidateHandle)] };
        barCodeResults = new HTuple(sel.Select(r => (object)CodeNames.FirstOrDefault(x => x.Value == r.BarcodeFormat).Key ?? r.BarcodeFormat.ToString()));
    }

    /// <summary>
    /// Generic parameters are ignored here, unlike HALCON, which applies them to the model.
    /// </summary>
    public static void CreateDataCode2dModel(HTuple symbolType, HTuple genParamName, HTuple genParamValue, out HTuple dataCodeHandle)
    {
        string t = S1(symbolType);
        if (!CodeNames.TryGetValue(t, out var f) || f != BarcodeFormat.QR_CODE && f != BarcodeFormat.DATA_MATRIX && f != BarcodeFormat.PDF_417 && f != BarcodeFormat.AZTEC)
            throw new HalconException("CreateDataCode2dModel: unknown symbol type " + t);
        dataCodeHandle = HTuple.Of(new CodeModel { Formats = new List<BarcodeFormat> { f } });
    }

    // One closed XLD per symbol through the corner points ZXing reports; result handles 0, 1, ...
    public static void FindDataCode2d(HObject image, out HObject symbolXLDs, HTuple dataCodeHandle, HTuple genParamName,
        HTuple genParamValue, out HTuple resultHandles, out HTuple decodedDataStrings)
    {
        var m = Handle<CodeModel>(dataCodeHandle);
        m.Last = Decode(image, m.Formats);
        symbolXLDs = new HObject(m.Last.Select(r =>
        {
            var p = (r.ResultPoints ?? new ResultPoint[0]).Take(3).ToList();
            if (p.Count == 3) p.Add(new ResultPoint(p[0].X + p[2].X - p[1].X, p[0].Y + p[2].Y - p[1].Y));
            if (p.Count > 0) p.Add(p[0]);
            return (HElem)new HXld(p.Select(x => (double)x.Y).ToArray(), p.Select(x => (double)x.X).ToArray());
        }));
        resultHandles = Tup(Enumerable.Range(0, m.Last.Count));
        decodedDataStrings = new HTuple(m.Last.Select(r => (object)r.Text));
    }

    // ---- 3D object models: point lists ----

    sealed class ObjectModel3d
    {
        public double[] X, Y, Z;
    }

    public static void XyzToObjectModel3d(HObject x, HObject y, HObject z, out HTuple objectModel3D)
    {
        HImg ix = HObject.Image(x), iy = HObject.Image(y), iz = HObject.Image(z);
        if (ix.W != iy.W || ix.W != iz.W || ix.H != iy.H || ix.H != iz.H) throw new HalconException("XyzToObjectModel3d: images differ in size");
        var pts = ix.DomainOrFull.Points().Where(p => p.r >= 0 && p.c >= 0 && p.r < ix.H && p.c < ix.W).Select(p => p.r * ix.W + p.c).ToList();
        objectModel3D = HTuple.Of(new ObjectModel3d
        {
            X = pts.Select(k => ix.P[0][k]).ToArray(), Y = pts.Select(k => iy.P[0][k]).ToArray(), Z = pts.Select(k => iz.P[0][k]).ToArray(),
        });
    }

    static double[] Coords(ObjectModel3d om, string name) => name switch
    {
        "point_coord_x" => om.X, "point_coord_y" => om.Y, "point_coord_z" => om.Z,
        _ => throw new HalconException("Unsupported 3D object model attribute " + name),
    };

    public static void GetObjectModel3dParams(HTuple objectModel3D, HTuple genParamName, out HTuple genParamValue)
    {
        var om = Handle<ObjectModel3d>(objectModel3D);
        string n = S1(genParamName);
        genParamValue = n == "num_points" ? new HTuple(om.X.Length) : Tup(Coords(om, n));
    }

    public static void SelectPointsObjectModel3d(HTuple objectModel3D, HTuple attrib, HTuple minValue, HTuple maxValue, out HTuple objectModel3DThresholded)
    {
        var om = Handle<ObjectModel3d>(objectModel3D);
        var a = Coords(om, S1(attrib));
        double lo = D1(minValue), hi = D1(maxValue);
        var keep = Enumerable.Range(0, a.Length).Where(k => a[k] >= lo && a[k] <= hi).ToList();
        objectModel3DThresholded = HTuple.Of(new ObjectModel3d
        {
            X = keep.Select(k => om.X[k]).ToArray(), Y = keep.Select(k => om.Y[k]).ToArray(), Z = keep.Select(k => om.Z[k]).ToArray(),
        });
    }

    static HalconException No3d(string op) => new HalconException(op + " is not available for plain point lists");

    /// <summary>
    /// Each of these operators always throws in this stub, where HALCON computes the result.
    /// </summary>
    public static void PrepareObjectModel3d(HTuple objectModel3D, HTuple purpose, HTuple overwriteData, HTuple genParamName, HTuple genParamValue) => throw No3d("PrepareObjectModel3d");
    public static void ConnectionObjectModel3d(HTuple objectModel3D, HTuple feature, HTuple value, out HTuple objectModel3DConnected) => throw No3d("ConnectionObjectModel3d");
    public static void VolumeObjectModel3dRelativeToPlane(HTuple objectModel3D, HTuple plane, HTuple mode, HTuple useFaceOrientation, out HTuple volume) => throw No3d("VolumeObjectModel3dRelativeToPlane");
    public static void MaxDiameterObjectModel3d(HTuple objectModel3D, out HTuple diameter) => throw No3d("MaxDiameterObjectModel3d");
    public static void AffineTransObjectModel3d(HTuple objectModel3D, HTuple homMat3D, out HTuple objectModel3DAffineTrans) => throw No3d("AffineTransObjectModel3d");
    public static void SetObjectModel3dAttribMod(HTuple objectModel3D, HTuple attribName, HTuple attachExtAttribTo, HTuple attribValues) => throw No3d("SetObjectModel3dAttribMod");
    public static void SelectObjectModel3d(HTuple objectModel3D, HTuple feature, HTuple operation, HTuple minValue, HTuple maxValue, out HTuple objectModel3DSelected) => throw No3d("SelectObjectModel3d");
    /// <summary>
    /// Nothing is released here, unlike HALCON, which frees the model and invalidates its handle.
    /// </summary>
    public static void ClearObjectModel3d(HTuple objectModel3D) { }

    // ---- graphics windows: handles only, nothing is shown ----

    static int windows;

    /// <summary>
    /// Position, size, parent, mode and machine are ignored, and no window opens; HALCON opens a
    /// graphics window.
    /// </summary>
    public static void OpenWindow(HTuple row, HTuple column, HTuple width, HTuple height, HTuple fatherWindow, HTuple mode,
        HTuple machine, out HTuple windowHandle) => windowHandle = new HTuple(++windows);

    /// <summary>
    /// Only the argument is checked; nothing is closed.
    /// </summary>
    public static void CloseWindow(HTuple windowHandle) => Arg(windowHandle, "WindowHandle");
    /// <summary>
    /// Both arguments are ignored here, unlike HALCON, which sets the attribute for windows opened
    /// afterwards.
    /// </summary>
    public static void SetWindowAttr(HTuple attributeName, HTuple attributeValue) { }
}
