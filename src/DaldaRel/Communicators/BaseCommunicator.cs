using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace DaldaRel.Communicators
{
    public abstract class BaseCommunicator : ICommunicator, IDisposable
    {
        /// <summary>
        /// 通讯类名称，用途:"校级器报警灯", "Modbus通讯", "光源IO通讯"， "振盘", "机械臂", "AGV通讯", "扫码枪", "光源", "IO控制卡", "SMEMA对接"
        /// </summary>
        public string ClassName { get; set; } = string.Empty;

        /// <summary>
        ///  通讯口自定义名 例如："系统CCD1通讯"，"机械臂通讯1"
        /// </summary>
        public string CommunicatorName { get; set; } = string.Empty;

        /// <summary>
        /// 通讯口类型
        /// </summary>
        public CommunicatorBrand CommunicatorBrand { get; set; } = CommunicatorBrand.UARTPort;

        /// <summary>
        /// 连接状态
        /// </summary>
        public bool bConnected = true;

        protected bool bHeart = true;//心跳返回状态

        /// <summary>
        /// 通讯连接实例存储
        /// </summary>
        public CommunicatorCollections<Object> CommunicatorConnections = new CommunicatorCollections<Object>();
        /// <summary>
        /// 通讯状态信息
        /// </summary>
        public string Msg = string.Empty;

        /// <summary>
        /// 通讯接收字符串缓存
        /// </summary>
        protected string strReceiveMsg = string.Empty;

        /// <summary>
        /// 通讯发送字符串缓存
        /// </summary>
        protected string strSendMsg = string.Empty;

        /// <summary>
        /// 心跳响应触发动作
        /// </summary>
        public string strHeartbeat = "\0";

        public Action<string> MessageReceived;
        /// <summary>
        /// 上位机触发运行信息接收
        /// </summary>
        public Action<string, string> TriggerRunMessageReceived;

        private const int HeartbeatInterval = 30;

        /// <summary>
        /// 心跳超时处理线程
        /// </summary>
        public Thread heartbeatThread;

        public BaseCommunicator(string name = "")
        {
            CommunicatorName = name;
        }

        /// <summary>
        /// 建立连接
        /// </summary>
        public abstract bool Connect();

        /// <summary>
        /// 断开连接
        /// </summary>
        /// <returns></returns>
        public abstract bool Disconnect();

        /// <summary>
        /// 发送字符串消息
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        public abstract bool SendMessage(string message);

        /// <summary>
        /// 发送字节数组消息
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        public abstract bool SendMessage(byte[] message);

        /// <summary>
        /// 发送心跳
        /// </summary>
        public virtual void SendHeartbeat()
        {
            // Runs until bConnected goes false or an exception occurs; stopping takes up to about
            // one second because each wait step re-checks bConnected.
            while (true)
            {
                Thread.Sleep(50);
                if (!bConnected) return;
                try
                {
                    // Once bHeart is false, this loop alone never sets it back to true, so each
                    // cycle calls Connect again until other code sets bHeart to true.
                    if (!SendMessage(strHeartbeat) || !bHeart)
                    {
                        bHeart = false;
                        Connect();
                    }
                    else bHeart = true;
                    // Waits HeartbeatInterval one-second steps (30 s) between heartbeats, so
                    // clearing bConnected is noticed within a second.
                    for (int i = 0; i < HeartbeatInterval; i++)
                    {
                        Thread.Sleep(1000);
                        if (!bConnected) return;
                    }

                }
                catch (Exception ex)
                {
                    // An exception ends the heartbeat thread for good; only Msg records why.
                    Msg = $"心跳丢失+{ex.Message}";
                    return;
                }
            }
        }

        /// <summary>
        /// 接收消息（同步方法，将异步过程同步化）
        /// </summary>
        /// <returns></returns>
        public virtual string ReceiveMsg()
        {
            string msg = string.Empty;
            // Polls four times with a 25 ms sleep after each empty check, so it waits about 100 ms
            // at most and returns an empty string if nothing arrived.
            for (int i = 0; i <= 3; i++)
            {
                if (string.IsNullOrEmpty(this.strReceiveMsg)) Thread.Sleep(25);
                else
                {
                    msg = this.strReceiveMsg;
                    // Reading clears the buffer, so each received text is returned to one caller
                    // only.
                    this.strReceiveMsg = string.Empty;
                    return msg;
                }
            }
            return msg;
        }

        /// <summary>
        /// 重置接收消息缓存
        /// </summary>
        public void ClearMessage() => strReceiveMsg = string.Empty;

        /// <summary>
        /// One entry per 4-bit nibble value of Modbus's reflected polynomial 0xA001, so the CRC handles
        /// each byte as two nibble lookups.
        /// </summary>
        public static ushort[] CRC_TABLE = new ushort[]
        {
                0x0000, 0xcc01, 0xd801, 0x1400, 0xf001, 0x3c00, 0x2800, 0xe401, 0xa001, 0x6c00, 0x7800, 0xb401, 0x5000, 0x9c01, 0x8801, 0x4400
        };

        /// <summary>
        /// Modbus 中 CRC16 校验算法
        /// </summary>
        /// <param name="data">原始命令字节集</param>
        /// <param name="length">校验长度</param>
        /// <returns></returns>
        public static ushort CRC16Calculate(byte[] data, int length)
        {
            // The register starts at 0xFFFF, and the result is returned as the raw register with
            // no final XOR or byte swap; the caller sets the byte order on the wire.
            ushort reg_crc = 0xFFFF;
            // length must not exceed data.Length, or indexing data throws.
            for (int i = 0; i < length; i++)
            {
                // The low four register bits XOR a nibble of the data, so the table index is
                // always 0..15; the low nibble goes first, then the high one, as Modbus is LSB-first.
                byte da = (byte)(reg_crc & 15);
                reg_crc >>= 4;
                reg_crc ^= CRC_TABLE[da ^ (data[i] & 15)];
                da = (byte)(reg_crc & 15);
                reg_crc >>= 4;
                reg_crc ^= CRC_TABLE[da ^ (data[i] >> 4)];
            }
            return reg_crc;
        }

        /// <summary>将16进制的字符串,转化为16进制数值存储在字节数组中</summary>
        public static byte[] strToHexByte(string hexString)
        {
            try
            {
                

                // Example: "01 A3 FF" becomes "01A3FF", giving { 0x01, 0xA3, 0xFF }.
                hexString = hexString.Replace(" ", "");
                // Pads odd-length input so Length / 2 includes the last lone digit ("ABC" gives AB 0C).
                if ((hexString.Length % 2) != 0) hexString = hexString.Insert(hexString.Length - 1, "0");
                byte[] returnBytes = new byte[hexString.Length / 2]; //创建一个命令长度一半的空数组

                for (int i = 0; i < returnBytes.Length; i++) //遍历新数组赋值
                    returnBytes[i] = Convert.ToByte(hexString.Substring(i * 2, 2), 16);  //目前位置*2开始,取2位长度的字符串进行拼接
                return returnBytes;
            }
            catch
            {
                // Null input, non-hex characters or any other parse failure give an empty array,
                // not an exception.
                return new byte[0];
            }
        }

        public virtual void Dispose()
        {
            Disconnect();
        }


    }

    [Serializable]
    public class CommunicatorCollections<T> : ICollection<CommunicatorCollectionItem<T>>
    {
        private List<CommunicatorCollectionItem<T>> _items = new List<CommunicatorCollectionItem<T>>();
        /// <summary>
        /// 根据名读取数据
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public CommunicatorCollectionItem<T> Get(string name)
        {
            // Names match case-insensitively here, so "Cam1" and "cam1" are the same entry for
            // Get, Add and Remove(string).
            return _items.FirstOrDefault(item => item.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// 根据序号读取数据
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public CommunicatorCollectionItem<T> Get(int index)
        {
            // Matches the item's Index property, not its position in the list.
            return _items.FirstOrDefault(item => item.Index == index);
        }

        public int Count => _items.Count;
        public bool IsReadOnly => false;

        void ICollection<CommunicatorCollectionItem<T>>.Add(CommunicatorCollectionItem<T> item)
        {
            var existingItem = Get(item.Name);

            if (existingItem != null)
            {
                // Replaces the whole item, so the new item's Index wins, then the list is
                // re-sorted.
                _items[_items.IndexOf(existingItem)] = item;
            }
            else
            {
                _items.Add(item);
            }
            SortItems();
        }

        // Method to add an item with custom name, index, and value
        public void Add(string name, T value)
        {
            var existingItem = Get(name);
            if (existingItem != null)
            {
                // An existing name keeps its Index; only the value changes.
                existingItem.Value = value;
            }
            else
            {
                // New items take the highest Index plus one, or 0 when the collection is empty.
                var item = new CommunicatorCollectionItem<T>(name, _items.Count > 0 ? _items.Max(i => i.Index) + 1 : 0, value);
                _items.Add(item);
            }
            SortItems();
        }
        // 私有方法：按 Index 排序
        private void SortItems()
        {
            // OrderBy is stable, so items with equal Index keep their relative order.
            _items = _items.OrderBy(item => item.Index).ToList();
        }

        /// <summary>
        /// Uses the position in the sorted list, not the Index property; an out-of-range read gives
        /// default(T) and an out-of-range write is ignored.
        /// </summary>
        public T this[int index]
        {
            get
            {
                // 验证索引的有效性
                if (index < 0 || index >= _items.Count)
                {
                    return default(T);
                }
                return _items[index].Value;
            }
            set
            {
                // 设置值
                if (index < 0 || index >= _items.Count)
                {
                }
                else _items[index].Value = value;
            }
        }

        public T this[string name]
        {
            get 
            {
                var existingItem = Get(name);
                if (existingItem != null)
                {
                    return existingItem.Value;
                }
                return default(T);
            }
            set 
            {
                // Unlike Get, this match is case-sensitive, so a name differing only in case is
                // not updated.
                var item = _items.FirstOrDefault(i => i.Name == name);
                if (item != null)
                {   
                    item.Value = value;
                }
            }
        }

        // Clear method
        public void Clear() => _items.Clear();

        // Check if contains item
        public bool Contains(CommunicatorCollectionItem<T> item) => _items.Contains(item);

        public bool Contains(string name)
        {
            // Case-sensitive, unlike Get.
            var item = _items.FirstOrDefault(i => i.Name == name);
            if (item != null) return true;
            return false;
        }

        // Copy to array
        public void CopyTo(CommunicatorCollectionItem<T>[] array, int arrayIndex) => _items.CopyTo(array, arrayIndex);

        // Remove item
        public bool Remove(CommunicatorCollectionItem<T> item)
        {
            var result = _items.Remove(item);
            if (result)
            {
                // Renumbers after each removal: with Indexes 0, 1, 2, removing 1 leaves 0, 1.
                UpdateIndexes();
            }
            return result;
        }

        // Enumerable interface
        public IEnumerator<CommunicatorCollectionItem<T>> GetEnumerator() => _items.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => _items.GetEnumerator();

        // Additional methods to remove by Name or Index, handling index reordering

        /// <summary>
        /// Remove item by Name and reorder indexes.
        /// </summary>
        public bool Remove(string name)
        {
            var item = Get(name);
            if (item != null)
            {
                return Remove(item);
            }
            return false;
        }

        /// <summary>
        /// Remove item by Index and reorder indexes.
        /// </summary>
        public bool Remove(int index)
        {
            var item = Get(index);
            if (item != null)
            {
                return Remove(item);
            }
            return false;
        }

        // Update the Index values after removing items
        private void UpdateIndexes()
        {
            for (int i = 0; i < _items.Count; i++)
            {
                _items[i].Index = i;  // Adjust indexes starting from 0
            }
        }
    }

    /// <summary>
    /// Custom class to store Name, Index, and Value
    /// </summary>
    public class CommunicatorCollectionItem<T>
    {
        public string Name { get; set; }
        public int Index { get; set; }
        public T Value { get; set; }

        // Constructor for CommunicatorCollectionItem
        public CommunicatorCollectionItem(string name, int index, T value)
        {
            Name = name;
            Index = index;
            Value = value;
        }

        // ToString override for easy debugging
        public override string ToString()
        {
            return $"{Name} (Index: {Index}, Value: {Value})";
        }
    }
}
