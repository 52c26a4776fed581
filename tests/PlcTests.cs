/*
 * Tests the SiemensLBS7 communicator against the in-memory PLC, along with the S7ConfigService
 * JSON files, the program's plc command and the helpers in BaseCommunicator. Each test gets a
 * connected PLC from Connected and writes through SendMessage with "address:value" text, or
 * through Write, WriteRaw and WriteSignal. It then checks the stored bytes with Read, ReadRaw,
 * ReadSignal or ReceiveMsg. Settings go in CommunicatorConnections, with "地址" holding the host and
 * "数据类型" holding the type used by text writes.
 */
using DaldaRel.Communicators;
using DaldaRel.Communicators.SiemensS7;
using Xunit;
using static DaldaRel.Tests.StepFiles;

namespace DaldaRel.Tests
{
    public class PlcTests
    {
        // Each test has its own PLC: the in-memory PLC is one per IP address.
        static SiemensLBS7 Connected(string ip)
        {
            var plc = new SiemensLBS7();
            // Connect takes the host from the "地址" entry, so that entry is added before Connect is
            // called.
            plc.CommunicatorConnections.Add("地址", ip);
            Assert.True(plc.Connect());
            return plc;
        }

        [Fact]
        public void EachDataTypeWrittenReadsBackAtDbMIQ()
        {
            var plc = Connected("127.0.14.1");
            // Each row gives a type, an address in a data block or in the marker, input or output
            // area, the text written, and the text expected back; Bool accepts both 1 and true.
            foreach (var (type, address, value, expected) in new[] {
                ("Bool", "DB1.DBX0.3", "1", "True"), ("Bool", "M0.1", "true", "True"), ("Byte", "IB2", "200", "200"),
                ("Int", "DB1.DBW2", "-5", "-5"), ("DInt", "QD4", "-70000", "-70000"), ("Word", "MW10", "65000", "65000"),
                ("DWord", "DB1.DBD4", "4000000000", "4000000000"), ("Real", "MD20", "1.5", "1.5"), ("String", "DB2.DBB0", "OK-123", "OK-123") })
            {
                plc.CommunicatorConnections.Add("数据类型", type);
                Assert.True(plc.SendMessage(address + ":" + value), plc.Msg);
                // ReceiveMsg reads the address set in variable and renders it in the current type,
                // so 4000000000 comes back as an unsigned DWord and 1.5 as a Real.
                plc.variable = address;
                Assert.Equal(expected, plc.ReceiveMsg());
            }
            // Big-endian, the bit next to its neighbours, and the S7 String header (max 254, length 6).
            Assert.Equal((byte)0xFB, plc.ReadRaw("DB1.DBB3"));
            // The Bool written at DB1.DBX0.3 set bit 3 of byte 0, so the whole byte reads 0x08.
            Assert.Equal((byte)0x08, plc.Read("DB1.DBB0"));
            // 254 << 8 | 6 is 0xFE06, with the first header byte read as the high byte of the
            // word.
            Assert.Equal((ushort)(254 << 8 | 6), plc.Read("DB2.DBW0"));
        }

        [Fact]
        public void ConnectsFromSettingsWritesRawAndStopsOnDisconnect()
        {
            var bad = new SiemensLBS7();
            bad.CommunicatorConnections.Add("地址", "plc.example");
            // A host name rather than an IP address does not connect: Connect returns false and
            // bConnected stays false.
            Assert.False(bad.Connect());
            Assert.False(bad.bConnected);

            var plc = Connected("127.0.14.2");
            // A successful Connect starts the heartbeat thread, which is joined after Disconnect
            // at the end of the test.
            Assert.True(plc.heartbeatThread.IsAlive);
            plc.WriteRaw("QW6", (short)-2);
            plc.Write("I1.7", true);
            // -2 as a 16-bit two's complement value is 0xFFFE, read back unsigned.
            Assert.Equal((ushort)0xFFFE, plc.ReadRaw("QW6"));
            // I1.7 is the top bit of input byte 1, so IB1 reads 0x80, that is 128.
            Assert.Equal((byte)0x80, plc.Read("IB1"));

            Assert.True(plc.Disconnect());
            Assert.Null(plc.Read("IB1"));
            var signal = new SignalConfig { Area = "I", ByteOffset = 1, BitOffset = 7 };
            // A disconnected PLC and one that was never connected behave alike: writes return
            // without throwing and every read gives null.
            foreach (var unconnected in new[] { plc, new SiemensLBS7() })
            {
                unconnected.WriteSignal(signal, false);
                unconnected.WriteRaw("IB1", (byte)0);
                Assert.Null(unconnected.ReadSignal(signal));
                Assert.Null(unconnected.ReadRaw("IB1"));
            }
            // SendMessage also refuses while disconnected and leaves "连接未开启" in Msg.
            Assert.False(plc.SendMessage("MB0:1"));
            Assert.Equal("连接未开启", plc.Msg);
            // Disconnect lets the heartbeat thread end, and Join waits up to 3000 ms for that.
            Assert.True(plc.heartbeatThread.Join(3000));
        }

        [Fact]
        public void PlcCommandWritesAndReadsTheSignalsOfItsConfigFile()
        {
            var config = new PlcConfig { PlcIpAddress = "127.0.14.3" };
            config.Signals.AddRange(new[] {
                new SignalConfig { SignalName = "count", Area = "DB", DataType = "Int", DbNumber = 5, ByteOffset = 4 },
                new SignalConfig { SignalName = "parts", Area = "M", DataType = "Int", ByteOffset = 7 },
                new SignalConfig { SignalName = "lamp", Area = "Q", DataType = "Bool", ByteOffset = 0, BitOffset = 2 },
                new SignalConfig { SignalName = "speed", Area = "DB", DataType = "Real", DbNumber = 5, ByteOffset = 8 },
                new SignalConfig { SignalName = "heat", Area = "M", DataType = "Real", ByteOffset = 20 },
                new SignalConfig { SignalName = "total", Area = "DB", DataType = "DInt", DbNumber = 5, ByteOffset = 12 } });
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".json");
            S7ConfigService.SaveConfig(config, file);
            // Arguments with a colon write a signal by its name, bare names read it back, and QB0
            // is a raw address that is not in the config.
            string output = Command(0, "plc", "--config", file, "count:-3", "parts:200", "lamp:true", "speed:2.5", "heat:1.5", "count", "parts", "lamp", "speed", "heat", "total", "QB0");
            Assert.Contains("count = -3 (Int at DB5.DBD4)", output);
            Assert.Contains("parts = 200 (Int at MB7)", output);
            Assert.Contains("lamp = True (Bool at Q0.2)", output);
            Assert.Contains("speed = 2.5 (Real at DB5.DBD8)", output);
            Assert.Contains("heat = 1.5 (Real at MD20)", output);
            // total is never written, so its value prints empty.
            Assert.Contains("total =  (DInt at DB5.DBD12)", output);
            // lamp set bit 2 of output byte 0, so QB0 reads 4.
            Assert.Contains("QB0 = 4 (String)", output);
        }

        [Fact]
        public void ConfigSavedAndLoaded()
        {
            var config = new PlcConfig { PlcIpAddress = "127.0.0.1", Slot = 2 };
            config.Signals.Add(new SignalConfig { SignalName = "trigger", Area = "M", ByteOffset = 1, BitOffset = 3 });
            string bare = "plc-" + Guid.NewGuid().ToString("N") + ".json";
            // The folders of the nested path do not exist yet, so SaveConfig has to create them.
            string nested = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "plc", "plc.json");
            try
            {
                foreach (string path in new[] { bare, nested })
                {
                    S7ConfigService.SaveConfig(config, path);
                    var loaded = S7ConfigService.LoadConfig(path);
                    Assert.Equal(("127.0.0.1", 2), (loaded.PlcIpAddress, loaded.Slot));
                    Assert.Equal(3, Assert.Single(loaded.Signals).BitOffset);
                }
            }
            finally { File.Delete(bare); }
            // Loading a path that does not exist gives a config with no signals rather than
            // failing.
            Assert.Empty(S7ConfigService.LoadConfig(nested + ".missing").Signals);
        }

        [Fact]
        public void RejectedAddressesAndValuesFail()
        {
            var plc = Connected("127.0.14.5");
            // DBQ is not an S7 address kind, so the write fails and the reason is left in Msg.
            Assert.False(plc.SendMessage("DB1.DBQ4:1"));
            Assert.Contains("not an S7 address", plc.Msg);
            plc.CommunicatorConnections.Add("数据类型", "Byte");
            // 300 is outside the Byte range 0..255, so the write fails and MB0 keeps 0.
            Assert.False(plc.SendMessage("MB0:300"));
            Assert.Equal((byte)0, plc.Read("MB0"));
            // Area "T" is not accepted, and ReadSignal throws ArgumentException.
            Assert.Throws<ArgumentException>(() => plc.ReadSignal(new SignalConfig { Area = "T" }));
        }

        /// <summary>
        /// Echo stores each text message as the received message, so the base class's ReceiveMsg
        /// and ClearMessage can be tested without a device.
        /// </summary>
        class Echo : BaseCommunicator
        {
            public override bool Connect() => true;
            public override bool Disconnect() => true;
            public override bool SendMessage(string message) { strReceiveMsg = message; return true; }
            public override bool SendMessage(byte[] message) => false;
        }

        [Fact]
        public void BaseCommunicatorHandsEachMessageOnceParsesHexAndComputesTheModbusCrc()
        {
            var echo = new Echo();
            echo.SendMessage("a");
            Assert.Equal("a", echo.ReceiveMsg());
            // ReceiveMsg hands a message out once, and a second call gives an empty string.
            Assert.Equal("", echo.ReceiveMsg());
            echo.SendMessage("b");
            echo.ClearMessage();
            Assert.Equal("", echo.ReceiveMsg());
            // Hex pairs are split on spaces, and a lone digit such as F becomes 0x0F.
            Assert.Equal(new byte[] { 0x01, 0xA3, 0x0F }, BaseCommunicator.strToHexByte("01 A3 F"));
            Assert.Empty(BaseCommunicator.strToHexByte("0G"));
            // Modbus RTU: read 3 holding registers from 0x6B of slave 0x11; the frame ends 76 87.
            Assert.Equal(0x8776, BaseCommunicator.CRC16Calculate(BaseCommunicator.strToHexByte("11 03 00 6B 00 03"), 6));
        }

        [Fact]
        public void PlcCommandRefusesABadAddress()
        {
            // The plc command takes "地址=..." as a connection setting and exits with 1 on an
            // address it cannot parse.
            Assert.Contains("error: not an S7 address", Command(1, "plc", "地址=127.0.14.7", "DB1.DBQ4"));
        }
    }
}
