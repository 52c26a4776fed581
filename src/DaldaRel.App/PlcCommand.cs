using System.Globalization;
using DaldaRel.Communicators.SiemensS7;

namespace DaldaRel.App
{
    /// <summary>
    /// The host's part for the PLC: connects a SiemensLBS7 and writes or reads the given addresses
    /// in order. A setting (key=value, e.g. 地址=127.0.0.1, 数据类型=Int) applies to the addresses
    /// after it; the connection settings take effect before the first address. With --config, the
    /// file's PLC address, rack and slot come first, and its signals are named by SignalName.
    /// </summary>
    public static class PlcCommand
    {
        public static int Run(List<string> args)
        {
            var plc = new SiemensLBS7();
            plc.CommunicatorConnections.Add("地址", "127.0.0.1");
            string file = Program.Option(args, "--config");
            PlcConfig config = S7ConfigService.LoadConfig(file ?? "");
            if (file != null)
            {
                plc.CommunicatorConnections.Add("地址", config.PlcIpAddress);
                plc.CommunicatorConnections.Add("机架号", config.Rack.ToString());
                plc.CommunicatorConnections.Add("插槽号", config.Slot.ToString());
            }
            bool connected = false, ok = true;
            foreach (string arg in args)
            {
                int eq = arg.IndexOf('='), colon = arg.IndexOf(':');
                if (eq > 0 && (colon < 0 || eq < colon))
                {
                    plc.CommunicatorConnections.Add(arg.Substring(0, eq), arg.Substring(eq + 1));
                    continue;
                }
                if (!connected && !(connected = plc.Connect()))
                    throw new InvalidOperationException("cannot connect to " + plc.CommunicatorConnections["地址"]);
                string type = plc.CommunicatorConnections["数据类型"].ToString();
                SignalConfig signal = config.Signals.Find(s => s.SignalName == (colon > 0 ? arg.Substring(0, colon) : arg));
                if (signal != null && colon > 0)
                {
                    string text = arg.Substring(colon + 1);
                    plc.WriteSignal(signal, signal.DataType == "Bool" ? text == "1" || text != "0" && bool.Parse(text)
                        : signal.DataType == "Real" ? float.Parse(text, CultureInfo.InvariantCulture)
                        : signal.Area.ToUpper() == "DB" ? int.Parse(text) : (object)byte.Parse(text));
                    Console.WriteLine($"{signal.SignalName} <- {text} ({signal.DataType} at {plc.BuildAddress(signal)})");
                }
                else if (signal != null)
                    Console.WriteLine($"{arg} = {plc.ReadSignal(signal)} ({signal.DataType} at {plc.BuildAddress(signal)})");
                else if (colon > 0)
                {
                    bool written = plc.SendMessage(arg);
                    ok &= written;
                    Console.WriteLine(written ? $"{arg.Substring(0, colon)} <- {arg.Substring(colon + 1)} ({type})" : $"{arg.Substring(0, colon)}: {plc.Msg}");
                }
                else
                {
                    plc.variable = arg;
                    string value = plc.ReceiveMsg();
                    // ReceiveMsg logs a failed read and gives ""; a plain read shows why.
                    if (value == "") plc.Read(arg);
                    Console.WriteLine($"{arg} = {value} ({type})");
                }
            }
            plc.Disconnect();
            return ok ? 0 : 2;
        }
    }
}
