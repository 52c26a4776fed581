/*
 * Drives a Siemens S7 PLC through S7.Net as a BaseCommunicator. Connection settings are kept in
 * CommunicatorConnections; the constructor seeds them with defaults and Connect reads them, opens
 * a Plc and starts the heartbeat thread. SendMessage turns a text message into a typed write,
 * either at the configured address or at an address prefixed to the message. ReceiveMsg reads that
 * address back into text, treating String as an S7 string whose first two bytes hold the maximum
 * and current length. ReadSignal, WriteSignal and BuildAddress do the same for a SignalConfig by
 * building an address from its area, offsets and data type, while ReadRaw, WriteRaw, Read and
 * Write pass an address straight through. Each PLC call first checks that plc exists and is
 * connected, and the last text read is kept in strReceiveMsg, which ReadSignal and ReceiveMsg
 * share.
 */
using System;
using System.Linq;
using System.Text;
using S7.Net;
using System.Dynamic;
using LB_SmartVisionCommon;
using System.Text.RegularExpressions;


namespace DaldaRel.Communicators.SiemensS7;

public class SiemensLBS7 : BaseCommunicator
{
    /// <summary>
    /// Created anew on every Connect and set to null by Dispose; every read or write method checks
    /// it before use.
    /// </summary>
    Plc plc;

    #region 测试变量

    /// <summary>
    /// The address ReceiveMsg reads; Connect and the start of each SendMessage replace it with the
    /// 变量地址 setting, so this initial text only matters before either runs.
    /// </summary>
    public string variable = "DB100.DBX0.1";

    /// <summary>
    /// Set from 数据类型 in Connect, but SendMessage and ReceiveMsg read the type from
    /// CommunicatorConnections directly.
    /// </summary>
    private string dataType = "Bool";

    // PLC 配置参数
    private string ip = "127.0.0.1"; // S7仿真器
    private short rack = 0;
    private short slot = 1;
    /// <summary>
    /// These keep their last value when Connect finds no matching key.
    /// </summary>
    private CpuType cpuType = CpuType.S71500;

    #endregion

    public SiemensLBS7(string name = "西门子S7") : base(name)
    {
        CommunicatorName = name;
        CommunicatorBrand = DaldaRel.Communicators.CommunicatorBrand.SiemensS7;

        // 构造函数中不做逻辑，只做初始化
        if (!CommunicatorConnections.Contains("地址")) CommunicatorConnections.Add("地址", "192.168.0.1");
        if (!CommunicatorConnections.Contains("机架号")) CommunicatorConnections.Add("机架号", "0");
        if (!CommunicatorConnections.Contains("插槽号")) CommunicatorConnections.Add("插槽号", "1");
        // The CPU type is stored as the enum value itself; Connect accepts either that value or
        // its name as text.
        if (!CommunicatorConnections.Contains("型号")) CommunicatorConnections.Add("型号", CpuType.S71500);
        if (!CommunicatorConnections.Contains("变量地址")) CommunicatorConnections.Add("变量地址", "DB1.DBD0");
        if (!CommunicatorConnections.Contains("数据类型")) CommunicatorConnections.Add("数据类型", "String");

        // Compatibility for UI field mapping which uses "端口"
        if (CommunicatorConnections.Contains("端口"))
        {
            // Connect reads 插槽号 before 端口, so copying here is what lets a value entered under 端口
            // become the slot.
            CommunicatorConnections["插槽号"] = CommunicatorConnections["端口"];
        }

        // SendMessage compares each message to this text and answers it with the connection state
        // instead of writing to the PLC.
        strHeartbeat = "HEARTBEAT";
    }

    /// <summary>
    /// 连接到 PLC
    /// </summary>
    public override bool Connect()
    {
        try
        {
            if (CommunicatorConnections.Contains("地址")) ip = CommunicatorConnections["地址"].ToString();
            // short.TryParse leaves 0 when the text doesn't parse, so an unparsable entry gives
            // rack or slot 0 rather than the earlier value.
            if (CommunicatorConnections.Contains("机架号")) short.TryParse(CommunicatorConnections["机架号"].ToString(), out rack);
            if (CommunicatorConnections.Contains("插槽号")) short.TryParse(CommunicatorConnections["插槽号"].ToString(), out slot);
            else if (CommunicatorConnections.Contains("端口")) short.TryParse(CommunicatorConnections["端口"].ToString(), out slot);

            if (CommunicatorConnections.Contains("型号"))
            {
                // A failed Enum.TryParse on the text likewise sets cpuType to the enum's default
                // value.
                if (CommunicatorConnections["型号"] is CpuType c) cpuType = c;
                else Enum.TryParse(CommunicatorConnections["型号"].ToString(), out cpuType);
            }

            if (CommunicatorConnections.Contains("变量地址"))
            {
                variable = CommunicatorConnections["变量地址"].ToString();
            }

            if (CommunicatorConnections.Contains("数据类型"))
            {
                dataType = CommunicatorConnections["数据类型"].ToString();
            }

            // Any previous connection is closed first, so repeated Connect calls don't leave an
            // open Plc behind.
            plc?.Close();
            plc = new Plc(cpuType, ip, rack, slot);
            plc.Open();

            if (plc.IsConnected)
            {
                bConnected = true;
                // The thread is started only when none is running, so reconnecting doesn't add a
                // second one; as a background thread it won't keep the process alive.
                if (heartbeatThread?.IsAlive != true) (heartbeatThread = new System.Threading.Thread(SendHeartbeat) { IsBackground = true }).Start();
                AsyncLogHelper.Info($"Device:[{CommunicatorName}] 已连接到 {ip} 机架:{rack} 插槽:{slot}");
                return true;
            }
            else
            {
                bConnected = false;
                AsyncLogHelper.Error($"Device:[{CommunicatorName}] 连接失败: IsConnected 为 false");
                return false;
            }
        }
        catch (Exception ex)
        {
            bConnected = false;
            AsyncLogHelper.Error($"Device:[{CommunicatorName}] 连接错误: {ex.Message}");
            return false;
        }
    }

    /// <summary>
    /// 断开连接
    /// </summary>
    public override bool Disconnect()
    {
        try
        {
            // The Plc object is kept after closing, so a later Connect closes it again before
            // replacing it; with no Plc at all this still returns true.
            if (plc != null)
            {
                plc.Close();
                bConnected = false;
                AsyncLogHelper.Info($"Device:[{CommunicatorName}] 已断开连接");
            }
            return true;
        }
        catch (Exception ex)
        {
            AsyncLogHelper.Error($"Device:[{CommunicatorName}] 断开连接错误: {ex.Message}");
            return false;
        }
    }

    /// <summary>
    /// 发送字节数组: the bytes are the UTF-8 text of a message for SendMessage(string)
    /// </summary>
    public override bool SendMessage(byte[] message) => SendMessage(System.Text.Encoding.UTF8.GetString(message));

    /// <summary>
    /// 发送消息
    /// </summary>
    public override bool SendMessage(string message)
    {
        // Msg carries the reason for a false return to the caller.
        if (plc == null || !plc.IsConnected)
        {
            Msg = "连接未开启";
            return false;
        }

        // 处理心跳检测
        if (message == strHeartbeat)
        {
            // A heartbeat message is never written; the result is simply whether the PLC is still
            // connected.
            return plc.IsConnected; // PLC 连接状态作为心跳检测
        }

        try
        {
            // 每次写参数前从通讯协议配置中更新变量地址与数据类型
            variable = CommunicatorConnections.Contains("变量地址") ? CommunicatorConnections["变量地址"].ToString() : "DB100.DBX0.1";

            // 消息格式支持 “变量地址:值” —— 拆分地址和值
            string targetVariable = variable;
            string valueStr = message;
            // "DB1.DBW2:15" writes 15 to DB1.DBW2. Split with a limit of 2 keeps later colons in
            // the value, so "a:b:c" gives address "a" and value "b:c". A message starting with ":"
            // is written whole to the configured address.
            if (message.Contains(":"))
            {
                var parts = message.Split(new[] { ':' }, 2);
                if (parts.Length == 2 && !string.IsNullOrWhiteSpace(parts[0]))
                {
                    targetVariable = parts[0];
                    valueStr = parts[1];
                }
            }

            object typedValue = valueStr;
            string configuredType = CommunicatorConnections.Contains("数据类型") ? CommunicatorConnections["数据类型"].ToString() : "String";

            // 依据配置的数据类型进行值类型转换
            try
            {
                // Type names are matched case-sensitively. Any name not listed falls to the String
                // branch and is written as text, but without the S7 string header, because that
                // path below requires configuredType to be exactly "String".
                switch (configuredType)
                {
                    // bool.Parse accepts true/false in any letter case, with surrounding spaces;
                    // "1" and "0" are checked first because Parse rejects them.
                    case "Bool":
                        // 支持 1/0 和 true/false
                        if (valueStr == "1") { typedValue = true; }
                        else if (valueStr == "0") { typedValue = false; }
                        else { typedValue = bool.Parse(valueStr); }
                        break;
                    case "Byte":
                        // Out-of-range numbers, such as 300 for Byte or 40000 for Int, throw
                        // OverflowException and land in the general catch below, not the
                        // FormatException one.
                        typedValue = byte.Parse(valueStr);
                        break;
                    case "Int":
                        // Int is 16-bit signed and DInt 32-bit signed, matching the S7 types.
                        typedValue = short.Parse(valueStr);
                        break;
                    case "DInt":
                        typedValue = int.Parse(valueStr);
                        break;
                    case "Word":
                        typedValue = ushort.Parse(valueStr);
                        break;
                    case "DWord":
                        typedValue = uint.Parse(valueStr);
                        break;
                    case "Real":
                        // float.Parse and double.Parse use the current culture, so the decimal
                        // separator follows the machine settings.
                        typedValue = float.Parse(valueStr);
                        break;
                    case "Double":
                        typedValue = double.Parse(valueStr);
                        break;
                    case "String":
                    default:
                        typedValue = valueStr;
                        break;
                }
            }
            catch (FormatException)
            {
                Msg = $"无效的{configuredType}值，请输入正确格式。";
                if (configuredType == "Bool") Msg += " (true/false 或 1/0)";
                AsyncLogHelper.Error($"Device:[{CommunicatorName}] {Msg}");
                return false;
            }
            catch (Exception convErr)
            {
                Msg = $"数据转换错误({configuredType}): {convErr.Message}";
                AsyncLogHelper.Error($"Device:[{CommunicatorName}] {Msg}");
                return false;
            }

            // S7.Net 的 Plc.Write 方法接收地址字符串和对象值; a String at a DB address gets the S7 String header ReceiveMsg reads
            if (!(configuredType == "String" && WriteS7StringWithPadding(targetVariable, valueStr))) plc.Write(targetVariable, typedValue);

            // For String, plc.Write runs only when WriteS7StringWithPadding returned false,
            // meaning the address isn't a DB address or that write threw.
            AsyncLogHelper.Info($"Device:[{CommunicatorName}] 写入({configuredType}) {targetVariable} = {typedValue}");
            return true;
        }
        catch (Exception ex)
        {
            // Errors from the write itself end here, with the message in Msg.
            Msg = "发送消息错误: " + ex.Message;
            AsyncLogHelper.Error($"Device:[{CommunicatorName}] {Msg}");
            return false;
        }
    }

    /// <summary>
    /// 根据信号配置读取PLC信号
    /// </summary>
    /// <param name="signal"></param>
    /// <returns></returns>
    public object ReadSignal(SignalConfig signal)
    {
        if (plc == null || !plc.IsConnected)
        {
            AsyncLogHelper.Error("PLC 未连接");
            return null;
        }

        // Data type names are compared case-sensitively in this method.
        string address = BuildAddress(signal);

        // 使用 S7.Net 读取数据
        if (signal.DataType.Equals("Real"))
        {
            // Real is read as a 32-bit unsigned value and its bits are reinterpreted as a float,
            // so 0x3F800000 reads as 1.
            dynamic rawValue = plc.Read(address);
            byte[] bytes = BitConverter.GetBytes(Convert.ToUInt32(rawValue));
            float floatValue = BitConverter.ToSingle(bytes, 0);
            strReceiveMsg = floatValue.ToString();
        }

        else if(signal.DataType.Equals("Bool"))
        {
            // S7.Net returns a bool for a bit address, so the text is "True" or "False".
            dynamic value = plc.Read(address);
            strReceiveMsg = value.ToString();
        }

        else if(signal.DataType.Equals("Int"))
        {
            // The read (32-bit at DB, a byte at I, Q, M) is converted to a signed value by S7.Net's ConvertToInt.
            dynamic value = S7.Net.Conversion.ConvertToInt(Convert.ToUInt32(plc.Read(address)));
            strReceiveMsg = value.ToString();
        }

        // Data types other than Real, Bool and Int are not read here, so nothing is returned.
        else return null;

        // The text is also left in strReceiveMsg, the field ReceiveMsg fills; exceptions from
        // plc.Read are not caught here and reach the caller.
        return strReceiveMsg;
    }

    /// <summary>
    /// 根据信号配置写入PLC信号
    /// </summary>
    /// <param name="signal"></param>
    /// <param name="value"></param>
    public void WriteSignal(SignalConfig signal, object value)
    {
        if(plc == null || !plc.IsConnected)
        {
            AsyncLogHelper.Error("PLC 未连接");
            return;
        }

        string address = BuildAddress(signal);

        // The value goes to plc.Write unchanged, so its .NET type decides how S7.Net encodes it;
        // nothing is logged on success, and write errors reach the caller.
        plc.Write(address, value);
    }

    /// <summary>
    /// 按信号配置拼装地址字符串
    /// </summary>
    /// <param name="signal">信号配置</param>
    /// <returns>S7 地址字符串</returns>
    public string BuildAddress(SignalConfig signal)
    {
        // Area is matched case-insensitively; at I, Q and M a Real maps to a double word (ID, QD, MD)
        // and other non-Bool values to a single byte (IB, QB, MB).
        switch (signal.Area.ToUpper())
        {
            // With DbNumber 100, ByteOffset 0 and BitOffset 1, a Bool gives "DB100.DBX0.1".
            case "DB":
                // Bool 型按位访问 DBX 语法：DB100.DBX0.1
                if (signal.DataType.Equals("Bool", StringComparison.OrdinalIgnoreCase))
                {
                    return $"DB{signal.DbNumber}.DBX{signal.ByteOffset}.{signal.BitOffset}";
                }
                // Every non-Bool DB type leaves the switch here and takes the 32-bit DBD form
                // below; for example, an Int at offset 4 gives "DB100.DBD4".
                break;
            // At I, Q and M, DbNumber is ignored: M with a Real at offset 20 gives "MD20", and Q
            // with an Int at offset 3 gives "QB3".
            case "I":
                if (signal.DataType.Equals("Bool", StringComparison.OrdinalIgnoreCase))
                {
                    return $"I{signal.ByteOffset}.{signal.BitOffset}";
                }
                else
                {
                    return $"I{(signal.DataType.Equals("Real", StringComparison.OrdinalIgnoreCase) ? "D" : "B")}{signal.ByteOffset}";
                }
            case "Q":
                if (signal.DataType.Equals("Bool", StringComparison.OrdinalIgnoreCase))
                {
                    return $"Q{signal.ByteOffset}.{signal.BitOffset}";
                }
                else
                {
                    return $"Q{(signal.DataType.Equals("Real", StringComparison.OrdinalIgnoreCase) ? "D" : "B")}{signal.ByteOffset}";
                }
            case "M":
                if (signal.DataType.Equals("Bool", StringComparison.OrdinalIgnoreCase))
                {
                    return $"M{signal.ByteOffset}.{signal.BitOffset}";
                }
                else
                {
                    return $"M{(signal.DataType.Equals("Real", StringComparison.OrdinalIgnoreCase) ? "D" : "B")}{signal.ByteOffset}";
                }
            // An unmatched area such as "T" yields this message text in place of an address, after
            // logging it.
            default:
                AsyncLogHelper.Error("不支持的存储区: " + signal.Area);
                return "不支持的存储区: " + signal.Area;
        }
        // 非Bool类型：使用 DBD 语法（32bit）
        return $"DB{signal.DbNumber}.DBD{signal.ByteOffset}";
    }

    /// <summary>
    /// 直接通过地址读取PLC数据（兼容手动变量读取）
    /// </summary>
    public object ReadRaw(string address)
    {
        if (plc == null || !plc.IsConnected)
        {
            AsyncLogHelper.Error("PLC 未连接");
            return null;
        }
        // Returns S7.Net's own value for the address without type conversion; unlike ReceiveMsg,
        // exceptions from the read are not caught.
        return plc.Read(address);
    }

    /// <summary>
    /// 直接通过地址写入PLC数据（兼容手动变量写入）
    /// </summary>
    public void WriteRaw(string address, object value)
    {
        if (plc == null || !plc.IsConnected)
        {
            AsyncLogHelper.Error("PLC 未连接");
            return;
        }
        // The value is written as given, and errors from the write reach the caller.
        plc.Write(address, value);
    }

    /// <summary>
    /// 接收消息（从 PLC 读取数据）
    /// </summary>
    public override string ReceiveMsg()
    {
        // Returns an empty string, not null, when disconnected, on a read error, or when the read
        // yields null.
        if (plc == null || !plc.IsConnected)
        {
            return string.Empty;
        }

        try
        {
            // 1. 获取数据类型
            string configuredType = CommunicatorConnections.Contains("数据类型") ? CommunicatorConnections["数据类型"].ToString() : "String";

            // 2. 特殊处理 S7 String
            if (configuredType == "String")
            {
                // 尝试解析 DB 地址: DB100.DBB10 或 DB100.DBW10
                Match match = Regex.Match(variable, @"DB(\d+)\.DB[B|W|D|X]?(\d+)", RegexOptions.IgnoreCase);
                // The regex takes the DB number and the first number after the DB prefix, so
                // "DB100.DBB10" gives DB 100 at byte 10 and "DB100.DBX0.1" gives byte 0; addresses
                // outside a DB skip to the standard read.
                if (match.Success)
                {
                    try
                    {
                        int dbNum = int.Parse(match.Groups[1].Value);
                        int startByte = int.Parse(match.Groups[2].Value);

                        // 读取前2个字节 (MaxLen, CurrentLen)
                        byte[] header = plc.ReadBytes(DataType.DataBlock, dbNum, startByte, 2);

                        // A header shorter than two bytes falls through to the standard read.
                        if (header != null && header.Length >= 2)
                        {
                            // Only the current length is used, so a header {20, 5} reads the 5
                            // bytes starting at startByte + 2.
                            int currentLen = header[1];

                            if (currentLen > 0)
                            {
                                // 读取实际数据
                                byte[] content = plc.ReadBytes(DataType.DataBlock, dbNum, startByte + 2, currentLen);
                                // The bytes are decoded as ASCII, so any byte above 127 becomes
                                // '?'.
                                strReceiveMsg = Encoding.ASCII.GetString(content);
                                return strReceiveMsg;
                            }
                            else
                            {
                                strReceiveMsg = string.Empty;
                                return strReceiveMsg;
                            }
                        }
                    }
                    catch (Exception exInner)
                    {
                        LB_SmartVisionCommon.AsyncLogHelper.Error($"Device:[{CommunicatorName}] 读取S7String失败: " + exInner.Message);
                        // 读取失败，回退尝试标准读取
                    }
                }
            }

            // 3. 标准读取 (Bool, Int, Real, 或者 String 读取失败时的回退)
            object value = plc.Read(variable);

            // Word and double-word reads come back as unsigned values and are reinterpreted by the
            // configured type: Real 0x40490FDB gives about 3.14159, an Int word 65535 gives -1,
            // and a DInt 4294967295 gives -1.
            if (value != null)
            {
                // 格式化输出
                if (configuredType == "Real" && (value is uint || value is int))
                {
                    // 通常 Real 被读取为整数，需要转换
                    byte[] bytes = BitConverter.GetBytes(Convert.ToUInt32(value));
                    float floatValue = BitConverter.ToSingle(bytes, 0);
                    strReceiveMsg = floatValue.ToString();
                }
                else if (configuredType == "Int" && value is ushort word) strReceiveMsg = ((short)word).ToString();
                else if (configuredType == "DInt" && value is uint dword) strReceiveMsg = ((int)dword).ToString();
                else
                {
                    strReceiveMsg = value.ToString();
                }
                // strReceiveMsg keeps this text until the next read by this method or by
                // ReadSignal.
                return strReceiveMsg;
            }
        }
        catch (Exception ex)
        {
            LB_SmartVisionCommon.AsyncLogHelper.Error($"Device:[{CommunicatorName}] 接收消息错误: " + ex.Message);
        }

        return string.Empty;
    }

    /// <summary>
    /// 向 S7 String 结构写入数据，包含 MaxLen 和 CurrentLen 头部信息
    /// </summary>
    private bool WriteS7StringWithPadding(string address, string value)
    {
        try
        {
            // 解析 DB 编号与起始字节偏移：如 DB100.DBB10
            var match = Regex.Match(address, @"DB(\d+)\.DB[B|W|D|X]?(\d+)", RegexOptions.IgnoreCase);
            // A non-DB address returns false, so SendMessage writes through plc.Write instead.
            if (!match.Success) return false;

            int dbNum = int.Parse(match.Groups[1].Value);
            int startByte = int.Parse(match.Groups[2].Value);

            // 读取头部 MaxLen 字节
            byte maxLen = 254; // 默认最大长度
            byte[] header = null;
            try
            {
                // Only byte 0 is read, which keeps the declared size already in the PLC; a failed
                // read or a zero byte leaves the 254 default.
                header = plc.ReadBytes(DataType.DataBlock, dbNum, startByte, 1);
                if (header != null && header.Length >= 1 && header[0] > 0)
                {
                    maxLen = header[0];
                }
            }
            catch { }

            // 构造待写入数据: 保留原始 MaxLen，更新 CurrentLen
            var bytes = new byte[maxLen + 2];
            // The whole string area of maxLen + 2 bytes is written, so old characters past the new
            // length are zeroed: with maxLen 10, "HELLO" becomes 10, 5, 'H','E','L','L','O' and
            // five zero bytes.
            bytes[0] = maxLen;
            // Longer text is cut, so 300 characters with the default 254 keep only the first 254.
            var valLen = Math.Min(value.Length, (int)maxLen);
            bytes[1] = (byte)valLen;
            if (valLen > 0)
            {
                var data = Encoding.ASCII.GetBytes(value);
                Array.Copy(data, 0, bytes, 2, Math.Min(data.Length, valLen));
            }

            plc.WriteBytes(DataType.DataBlock, dbNum, startByte, bytes);
            return true;
        }
        catch
        {
            // Any failure, including the write, returns false, and SendMessage then tries
            // plc.Write with the same text.
            return false;
        }
    }

    /// <summary>
    /// Action Block 调用：读取 PLC 数据
    /// </summary>
    public object Read(string address)
    {
        // Returns null when not connected instead of throwing, like ReadRaw.
        if (plc == null || !plc.IsConnected)
        {
            return null;
        }

        return plc.Read(address);
    }

    /// <summary>
    /// Action Block 调用：写入 PLC 数据
    /// </summary>
    public void Write(string address, object value)
    {
        // When disconnected, the value is dropped without a log entry or error, unlike WriteRaw,
        // which logs.
        if (plc != null && plc.IsConnected)
        {
            plc.Write(address, value);
        }
    }

    public override void Dispose()
    {
        try
        {
            LB_SmartVisionCommon.AsyncLogHelper.Info($"Device:[{CommunicatorName}],释放资源(Dispose)");
            // 释放托管资源
            bConnected = false; // ends the heartbeat, which would otherwise connect again
            plc?.Close();
            // With plc null, later calls see no connection: reads give null or empty text,
            // SendMessage gives false, and a new Connect can still create a fresh Plc.
            plc = null;
            GC.SuppressFinalize(this);
        }
        catch (Exception ex)
        {
            LB_SmartVisionCommon.AsyncLogHelper.Error($"Device:[{CommunicatorName}],释放资源(Dispose)错误: " + ex.Message);
        }
    }
}
