namespace DaldaRel.Communicators
{
    /// <summary>
    /// Modbus功能码
    /// </summary>
    public enum ModbusFunctionCode
    {
        // 离散输出线圈（功能码 0x01）
        Coils,
        // 离散输入（功能码 0x02）
        DiscreteInputs,
        // 保持寄存器（功能码 0x03）
        HoldingRegisters,
        // 输入寄存器（功能码 0x04）
        InputRegisters
    }

    // 用于判断是读取数据还是发送数据
    public enum ModbusType
    {
        /// <summary>
        /// Picks the direction of a Modbus exchange: Read fetches from the slave, Write sends to
        /// it.
        /// </summary>
        Read,
        Write
    }
}
