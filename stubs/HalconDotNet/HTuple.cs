// Stand-in for HALCON's HalconDotNet: HTuple, a tuple of integers, reals, strings and handles,
// with HALCON's element-wise arithmetic, comparisons and conversions.
using System.Globalization;
using System.Text;

namespace HalconDotNet;

public enum HTupleType { EMPTY, INTEGER, DOUBLE, STRING, MIXED, HANDLE }

public class HTuple : IDisposable
{
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
    // Elements: long (integer), double (real), string, or a handle object.
    internal readonly List<object> v = new();

    public HTuple() { }
    public HTuple(HTuple t) { if (t is not null) v.AddRange(t.v); }
    public HTuple(int i) { v.Add((long)i); }
    public HTuple(double d) { v.Add(d); }
    public HTuple(string s) { v.Add(s ?? ""); }
    public HTuple(IntPtr p) { v.Add((long)p); }
    internal HTuple(IEnumerable<object> items) { v.AddRange(items); }
    internal static HTuple Of(params object[] items) => new HTuple((IEnumerable<object>)items);

    public static implicit operator HTuple(int i) => new HTuple(i);
    public static implicit operator HTuple(double d) => new HTuple(d);
    public static implicit operator HTuple(string s) => new HTuple(s);
    public static implicit operator HTuple(IntPtr p) => new HTuple(p);
    public static implicit operator HTuple(double[] d) => d == null ? new HTuple() : new HTuple(d.Cast<object>());
    public static implicit operator int(HTuple t) => t.I;
    public static implicit operator double(HTuple t) => t.D;
    public static implicit operator string(HTuple t) => t?.S;

    public int Length => v.Count;

    public HTupleType Type
    {
        get
        {
            if (v.Count == 0) return HTupleType.EMPTY;
            var kinds = v.Select(Kind).Distinct().ToList();
            return kinds.Count > 1 ? HTupleType.MIXED : kinds[0];
        }
    }

    static HTupleType Kind(object o) => o is long ? HTupleType.INTEGER : o is double ? HTupleType.DOUBLE : o is string ? HTupleType.STRING : HTupleType.HANDLE;

    public double D => Num(First());
    public int I => (int)(First() is long l ? l : (long)Num(First()));
    public IntPtr IP => new IntPtr(First() is long l ? l : throw new HalconException("Tuple element is not a pointer"));
    public string S => First() is string s ? s : Str(First());

    object First()
    {
        if (v.Count == 0) throw new HalconException("HTuple is empty");
        return v[0];
    }

    internal static bool IsNum(object o) => o is long || o is double;

    internal static double Num(object o) => o switch
    {
        long l => l,
        double d => d,
        _ => throw new HalconException("Tuple element is not a number: " + o),
    };

    internal static string Str(object o) => o switch
    {
        string s => s,
        long l => l.ToString(Inv),
        double d => d.ToString("0.0#####", Inv),
        _ => o?.ToString() ?? "",
    };

    internal double[] ToDoubles() => v.Select(Num).ToArray();

    public HTuple this[int index]
    {
        get
        {
            if (index < 0 || index >= v.Count) throw new HalconException($"Tuple index {index} out of range");
            return new HTuple(new[] { v[index] });
        }
        set
        {
            if (index < 0) throw new HalconException($"Tuple index {index} out of range");
            while (v.Count <= index) v.Add(0L);
            v[index] = value is not null && value.Length > 0 ? value.v[0] : 0L;
        }
    }

    // HDevelop's for loop: continue while the counter has not passed the end value.
    public bool Continue(HTuple final_value, HTuple increment) =>
        increment.D >= 0 ? D <= final_value.D : D >= final_value.D;

    public HTuple Clone() => new HTuple(this);
    /// <summary>
    /// Does nothing here, whereas HALCON's HTuple.Dispose releases the handles held in the tuple.
    /// </summary>
    public void Dispose() { }
    public void Append(HTuple tuple) { if (tuple is not null) v.AddRange(tuple.v); }
    public override string ToString() => v.Count == 1 ? Str(v[0]) : "[" + string.Join(",", v.Select(Str)) + "]";

    // Element-wise application with HALCON's broadcasting of single-element tuples.
    static HTuple Zip(HTuple a, HTuple b, Func<object, object, object> f)
    {
        if (a is null || b is null) throw new HalconException("Tuple is null");
        int n = a.Length == 1 ? b.Length : b.Length == 1 ? a.Length : a.Length;
        if (a.Length == 0 || b.Length == 0) return new HTuple();
        if (a.Length != b.Length && a.Length != 1 && b.Length != 1)
            throw new HalconException("Tuples of different length in element-wise operation");
        var r = new HTuple();
        for (int i = 0; i < n; i++) r.v.Add(f(a.v[a.Length == 1 ? 0 : i], b.v[b.Length == 1 ? 0 : i]));
        return r;
    }

    HTuple Map(Func<object, object> f) => new HTuple(v.Select(f).ToList());

    static object Arith(object x, object y, Func<long, long, long> fi, Func<double, double, double> fd) =>
        x is long a && y is long b ? (object)fi(a, b) : fd(Num(x), Num(y));

    public static HTuple operator +(HTuple a, HTuple b) => Zip(a, b, (x, y) =>
        x is string || y is string ? Str(x) + Str(y) : Arith(x, y, (p, q) => p + q, (p, q) => p + q));
    public static HTuple operator -(HTuple a, HTuple b) => Zip(a, b, (x, y) => Arith(x, y, (p, q) => p - q, (p, q) => p - q));
    public static HTuple operator *(HTuple a, HTuple b) => Zip(a, b, (x, y) => Arith(x, y, (p, q) => p * q, (p, q) => p * q));
    public static HTuple operator /(HTuple a, HTuple b) => Zip(a, b, (x, y) => Arith(x, y,
        (p, q) => q == 0 ? throw new HalconException("Division by zero") : p / q, (p, q) => p / q));
    public static HTuple operator -(HTuple a) => a.Map(x => x is long l ? -l : (object)(-Num(x)));

    // Element-wise operators
    public HTuple TupleAbs() => Map(x => x is long l ? Math.Abs(l) : (object)Math.Abs(Num(x)));
    public HTuple TupleAdd(HTuple s2) => this + s2;
    public HTuple TupleSin() => Map(x => Math.Sin(Num(x)));
    public HTuple TupleCos() => Map(x => Math.Cos(Num(x)));
    public HTuple TupleRad() => Map(x => Num(x) * Math.PI / 180);
    public HTuple TupleInt() => Map(x => (object)(long)Math.Truncate(Num(x)));
    public HTuple TupleReal() => Map(x => Num(x));
    public HTuple TupleStrlen() => Map(x => (object)(long)(x is string s ? s.Length : throw new HalconException("TupleStrlen needs strings")));
    public HTuple TupleOr(HTuple t2) => Zip(this, t2, (x, y) => (object)(Num(x) != 0 || Num(y) != 0 ? 1L : 0L));

    // Whole-tuple comparisons, returning a single 0 or 1
    static int Compare(HTuple a, HTuple b)
    {
        for (int i = 0; i < Math.Min(a.Length, b.Length); i++)
        {
            object x = a.v[i], y = b.v[i];
            int c = IsNum(x) && IsNum(y) ? Num(x).CompareTo(Num(y)) : string.CompareOrdinal(Str(x), Str(y));
            if (c != 0) return c;
        }
        return a.Length.CompareTo(b.Length);
    }

    public HTuple TupleEqual(HTuple t2) => new HTuple(Compare(this, t2) == 0 ? 1 : 0);
    public HTuple TupleNotEqual(HTuple t2) => new HTuple(Compare(this, t2) != 0 ? 1 : 0);
    public HTuple TupleGreater(HTuple t2) => new HTuple(Compare(this, t2) > 0 ? 1 : 0);
    public HTuple TupleLess(HTuple t2) => new HTuple(Compare(this, t2) < 0 ? 1 : 0);

    // Tuple manipulation
    public HTuple TupleConcat(HTuple t2) { var r = new HTuple(this); r.Append(t2); return r; }
    public HTuple TupleLength() => new HTuple(v.Count);
    public HTuple TupleSelect(HTuple index) => new HTuple(index.v.Select(i => this[(int)Num(i)].v[0]).ToList());

    public HTuple TupleReplace(HTuple index, HTuple replaceTuple)
    {
        var r = new HTuple(this);
        for (int k = 0; k < index.Length; k++)
        {
            int i = (int)Num(index.v[k]);
            if (i < 0 || i >= r.Length) throw new HalconException($"Tuple index {i} out of range");
            r.v[i] = replaceTuple.v[replaceTuple.Length == 1 ? 0 : k];
        }
        return r;
    }

    // Start indices of every occurrence of toFind, or -1.
    public HTuple TupleFind(HTuple toFind)
    {
        var r = new HTuple();
        for (int i = 0; toFind.Length > 0 && i + toFind.Length <= Length; i++)
            if (Compare(new HTuple(v.GetRange(i, toFind.Length)), toFind) == 0) r.v.Add((long)i);
        return r.Length > 0 ? r : new HTuple(-1);
    }

    public static HTuple TupleGenSequence(HTuple start, HTuple end, HTuple step)
    {
        var r = new HTuple();
        bool ints = start.v[0] is long && step.v[0] is long;
        double s = start.D, e = end.D, d = step.D;
        if (d == 0) throw new HalconException("Step width 0");
        for (int k = 0; d > 0 ? s + k * d <= e : s + k * d >= e; k++)
            r.v.Add(ints ? (long)(s + k * d) : (object)(s + k * d));
        return r;
    }

    // printf-like formatting: [flags][width][.precision][conversion], conversion d, f, e, g, s or x.
    public HTuple TupleString(HTuple format)
    {
        string f = format.S;
        int p = 0;
        string flags = "";
        while (p < f.Length && "-+ #0".IndexOf(f[p]) >= 0) flags += f[p++];
        int w0 = p;
        while (p < f.Length && char.IsDigit(f[p])) p++;
        int width = p > w0 ? int.Parse(f.Substring(w0, p - w0)) : 0;
        int prec = -1;
        if (p < f.Length && f[p] == '.')
        {
            int p0 = ++p;
            while (p < f.Length && char.IsDigit(f[p])) p++;
            prec = p > p0 ? int.Parse(f.Substring(p0, p - p0)) : 0;
        }
        char conv = p < f.Length ? f[p] : '\0';
        return Map(x =>
        {
            char c = conv != '\0' ? conv : x is long ? 'd' : x is double ? 'f' : 's';
            string s = c switch
            {
                'd' or 'i' => ((long)Math.Truncate(Num(x))).ToString(Inv),
                'f' => Num(x).ToString("F" + (prec < 0 ? 6 : prec), Inv),
                'e' or 'E' => Num(x).ToString((c == 'e' ? "e" : "E") + (prec < 0 ? 6 : prec), Inv),
                'g' or 'G' => Num(x).ToString("G" + (prec < 0 ? 6 : Math.Max(prec, 1)), Inv),
                'x' or 'X' => ((long)Num(x)).ToString(c == 'x' ? "x" : "X", Inv),
                _ => prec >= 0 && Str(x).Length > prec ? Str(x).Substring(0, prec) : Str(x),
            };
            // Of the parsed flags, only "+" here and "-" and "0" below take effect; space and "#"
            // are read but never applied, unlike the printf-style formats HALCON follows.
            if (flags.Contains('+') && IsNum(x) && Num(x) >= 0) s = "+" + s;
            if (s.Length < width)
                s = flags.Contains('-') ? s.PadRight(width) : flags.Contains('0') && IsNum(x) ? s.PadLeft(width, '0') : s.PadLeft(width);
            return s;
        });
    }
}

public class HalconException : Exception
{
    public HalconException(string message) : base(message) { }
}

// HDevelop's helper for the temporaries of exported expressions; nothing to release here.
public class HDevDisposeHelper : IDisposable
{
    public void Dispose() { }
}

// HDevelop's stack of open graphics windows.
public static class HDevWindowStack
{
    static readonly Stack<HTuple> stack = new();
    static HTuple active;

    public static bool IsOpen() => stack.Count > 0;
    public static void Push(HTuple win_handle) { stack.Push(win_handle); active = win_handle; }
    public static HTuple Pop() => stack.Count > 0 ? stack.Pop() : throw new HalconException("No window open");
    public static void SetActive(HTuple win_handle) => active = win_handle;
}
