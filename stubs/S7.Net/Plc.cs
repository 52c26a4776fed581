// Stand-in for S7.Net (S7NetPlus, Siemens S7 PLC client): the PLC is in memory, one per IP
// address and shared by every Plc object for that address. Addresses DBn.DBX/DBB/DBW/DBD and
// I, Q, M in bit, B, W and D forms; values are stored big-endian as on an S7 CPU.
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace S7.Net
{
    public enum CpuType { S7200 = 0, S7300 = 10, S7400 = 20, S71200 = 30, S71500 = 40 }

    public enum DataType { Input = 129, Output = 130, Memory = 131, DataBlock = 132 }

    public static class Conversion
    {
        public static int ConvertToInt(this uint input) => unchecked((int)input);
    }

    public class Plc
    {
        static readonly Dictionary<string, byte[]> memory = new Dictionary<string, byte[]>();
        static readonly Regex dbAddress = new Regex(@"^DB(\d+)\.DB([XBWD])(\d+)(?:\.(\d+))?$");
        static readonly Regex areaAddress = new Regex(@"^([IQM])([BWD]?)(\d+)(?:\.(\d+))?$");

        public CpuType CPU { get; }
        public string IP { get; }
        public short Rack { get; }
        public short Slot { get; }
        public bool IsConnected { get; private set; }

        public Plc(CpuType cpu, string ip, short rack, short slot)
        {
            CPU = cpu;
            IP = ip;
            Rack = rack;
            Slot = slot;
        }

        /// <summary>
        /// No network connection is made: this only checks that IP parses. S7.Net's Open connects
        /// over TCP and fails when the CPU does not answer.
        /// </summary>
        public void Open()
        {
            if (!IPAddress.TryParse(IP ?? "", out _)) throw new ArgumentException("not an IP address: " + IP);
            IsConnected = true;
        }

        public void Close() => IsConnected = false;

        public object Read(string variable)
        {
            Parse(variable, out var area, out int db, out int start, out char size, out int bit);
            byte[] b = ReadBytes(area, db, start, size == 'W' ? 2 : size == 'D' ? 4 : 1);
            switch (size)
            {
                case 'X': return (b[0] >> bit & 1) == 1;
                case 'B': return b[0];
                case 'W': return (ushort)(b[0] << 8 | b[1]);
                default: return (uint)(b[0] << 24 | b[1] << 16 | b[2] << 8 | b[3]);
            }
        }

        public void Write(string variable, object value)
        {
            Parse(variable, out var area, out int db, out int start, out char size, out int bit);
            if (size == 'X')
            {
                bool on = value is bool v ? v : value is int i && (i == 0 || i == 1) ? i == 1 : throw new ArgumentException("a bit takes a bool or 0/1", nameof(value));
                byte b = ReadBytes(area, db, start, 1)[0];
                WriteBytes(area, db, start, new[] { (byte)(on ? b | 1 << bit : b & ~(1 << bit)) });
                return;
            }
            byte[] bytes;
            // Values are written at their own size, not the address's. For example, int 5 sent to
            // DB1.DBW0 fills bytes 0 to 3 with 00 00 00 05, so reading DBW0 gives 0. S7.Net
            // converts the value to a word first.
            switch (value)
            {
                case bool v: bytes = new[] { (byte)(v ? 1 : 0) }; break;
                case byte v: bytes = new[] { v }; break;
                case short v: bytes = BitConverter.GetBytes(v); break;
                case ushort v: bytes = BitConverter.GetBytes(v); break;
                case int v: bytes = BitConverter.GetBytes(v); break;
                case uint v: bytes = BitConverter.GetBytes(v); break;
                case float v: bytes = BitConverter.GetBytes(v); break;
                case double v: bytes = BitConverter.GetBytes(v); break;
                case string v: WriteBytes(area, db, start, Encoding.ASCII.GetBytes(v)); return;
                case byte[] v: WriteBytes(area, db, start, v); return;
                default: throw new ArgumentException("cannot write a " + value?.GetType().Name, nameof(value));
            }
            if (BitConverter.IsLittleEndian && bytes.Length > 1) Array.Reverse(bytes);
            WriteBytes(area, db, start, bytes);
        }

        public byte[] ReadBytes(DataType dataType, int db, int startByteAdr, int count)
        {
            lock (memory)
            {
                byte[] block = Block(dataType, db, startByteAdr + count);
                var result = new byte[count];
                Array.Copy(block, startByteAdr, result, 0, count);
                return result;
            }
        }

        public void WriteBytes(DataType dataType, int db, int startByteAdr, byte[] value)
        {
            lock (memory) value.CopyTo(Block(dataType, db, startByteAdr + value.Length), startByteAdr);
        }

        // The memory area, grown to at least size bytes (an S7 area holds at most 65536).
        byte[] Block(DataType dataType, int db, int size)
        {
            if (!IsConnected) throw new InvalidOperationException("PLC not connected");
            if (!Enum.IsDefined(typeof(DataType), dataType) || db < 0 || size < 0 || size > 65536) throw new ArgumentOutOfRangeException(nameof(size));
            string key = $"{IP}/{dataType}/{(dataType == DataType.DataBlock ? db : 0)}";
            memory.TryGetValue(key, out byte[] block);
            // Areas start as zeros and grow on demand, so a read past anything written still
            // succeeds. A real CPU rejects an address beyond the data block's length.
            if (block == null || block.Length < size)
            {
                Array.Resize(ref block, size);
                memory[key] = block;
            }
            return block;
        }

        static void Parse(string variable, out DataType area, out int db, out int start, out char size, out int bit)
        {
            string text = (variable ?? "").Trim().ToUpperInvariant();
            Match m = dbAddress.Match(text), a = areaAddress.Match(text);
            if (m.Success)
            {
                area = DataType.DataBlock;
                db = int.Parse(m.Groups[1].Value);
                size = m.Groups[2].Value[0];
                start = int.Parse(m.Groups[3].Value);
            }
            else if (a.Success)
            {
                area = a.Groups[1].Value == "I" ? DataType.Input : a.Groups[1].Value == "Q" ? DataType.Output : DataType.Memory;
                db = 0;
                size = a.Groups[2].Value == "" ? 'X' : a.Groups[2].Value[0];
                start = int.Parse(a.Groups[3].Value);
                m = a;
            }
            else throw new ArgumentException("not an S7 address: " + variable, nameof(variable));
            bool hasBit = m.Groups[4].Success;
            bit = hasBit ? int.Parse(m.Groups[4].Value) : 0;
            if (hasBit != (size == 'X') || bit > 7) throw new ArgumentException("not an S7 address: " + variable, nameof(variable));
        }
    }
}
