namespace MVAPI
{
    /// <summary>
    /// 数据流统计信息
    /// </summary>
    public struct MVStreamStatistic
    {
        /// <summary>
        /// For a failure rate, cast to double before dividing and check for a zero total. For
        /// example, 12 / 48000.0 = 0.025%, while integer division gives 0.
        /// </summary>
        public ulong m_nTotalBuf;           // 总帧数
        public ulong m_nFailedBuf;          // 失败帧数
        public ulong m_nTotalPacket;        // 总包数
        public ulong m_nFailedPacket;       // 失败包数
        public ulong m_nResendPacketReq;    // 重发请求包数
        public ulong m_nResendPacket;       // 重发包数
    }
}
