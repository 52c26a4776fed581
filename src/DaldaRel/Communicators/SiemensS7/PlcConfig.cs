using System;
using System.Collections.Generic;

namespace DaldaRel.Communicators.SiemensS7;

/// <summary>
/// Describes one PLC signal; BuildAddress turns Area, DataType, DbNumber, ByteOffset and BitOffset
/// into an S7 address string.
/// </summary>
public class SignalConfig
{
    /// <summary>
    /// 信号名称
    /// </summary>
    public string SignalName { get; set; } = "新信号";

    /// <summary>
    /// 寄存器类型 (DB, I, Q, M)
    /// </summary>
    public string Area { get; set; } = "DB";

    /// <summary>
    /// 数据类型 (Bool, Int, DInt, Real, String)
    /// </summary>
    public string DataType { get; set; } = "Bool";

    /// <summary>
    /// DB号 (仅当Area为DB时有效)
    /// </summary>
    public int DbNumber { get; set; }

    /// <summary>
    /// 偏移地址 (如 100.0)
    /// </summary>
    public int ByteOffset { get; set; }

    /// <summary>
    /// 位偏移 (Bool类型有效)
    /// </summary>
    public int BitOffset { get; set; }

    /// <summary>
    /// Has no default, so it stays null unless set or loaded.
    /// </summary>
    public string Value { get; set; }
}

/// <summary>
/// Connection and signal settings for one PLC, loaded and saved through S7ConfigService.
/// </summary>
public class PlcConfig
{
    /// <summary>
    /// 三方通讯类的名称,用于管理
    /// </summary>
    public string CommunicatorsName { get; set; }

    /// <summary>
    /// 产品名称,用于筛选
    /// </summary>
    public string ProductName { get; set; }

    /// <summary>
    /// PLC IP 地址
    /// </summary>
    public string PlcIpAddress { get; set; } = "192.168.10.10";

    /// <summary>
    /// 机架号
    /// </summary>
    public short Rack { get; set; } = 0;

    /// <summary>
    /// 插槽号
    /// </summary>
    public short Slot { get; set; } = 1;

    /// <summary>
    /// Starts empty rather than null, so callers can add or enumerate signals without a null check.
    /// </summary>
    public List<SignalConfig> Signals { get; set; } = new List<SignalConfig>();
}
