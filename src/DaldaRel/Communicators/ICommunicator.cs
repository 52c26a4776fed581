using System;

namespace DaldaRel.Communicators
{
    /// <summary>
    /// 通信器接口
    /// </summary>
    public interface ICommunicator : IDisposable
    {
        // 建立连接
        bool Connect();

        // 断开连接
        bool Disconnect();

        // 接收消息
        string ReceiveMsg();

        // 发送消息
        bool SendMessage(string message);

        // 发送心跳
        void SendHeartbeat();
    }
}
