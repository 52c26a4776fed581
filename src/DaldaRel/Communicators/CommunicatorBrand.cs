using System.Diagnostics.CodeAnalysis;

namespace DaldaRel.Communicators
{

    // 通信器品牌
    public enum CommunicatorBrand
    {
        /// <summary>
        /// Members take implicit values 0 to 7; UNSUPPORTED is kept last.
        /// </summary>
        SiemensS7, // 西门子Plc.
        UARTPort, // 串口.
        TCPClient, // TCP客户端.
        TCPServer, // TCP服务端.
        LocalMonitor, // 本地监控.
        ModbusRTUMaster, // ModbusRTU协议.
        ModbusTCPMaster, // ModbusTCP.
        UNSUPPORTED, // 不支持该类型通信器.
    }

    // 通信连接类型
    public enum CommunicatorType
    {
        /// <summary>
        /// Values are set explicitly, so reordering the members does not change them.
        /// </summary>
        Sender = 0, // 发送端
        Receiver = 1, // 接收端
    }
}
