/*
 * Keeps ProcessCollectionItem entries that are unique by name (ignoring case) and ordered by their
 * Index. Add either updates the value of an existing item or appends one with the next Index, then
 * re-sorts; removal renumbers Index to match list position. Lookups go by name, by the Index
 * property (Get(int), Remove(int)) or by list position (the int indexer, GetKey).
 * NaturalStringComparer orders strings with embedded numbers by numeric value through the Windows
 * shell API.
 */
using System.Runtime.InteropServices;

namespace DaldaRel
{
    [Serializable]
    public class ProcessCollections<T> : ICollection<ProcessCollectionItem<T>>
    {
        /// <summary>
        /// One lock guards the list, and a C# lock is reentrant per thread, so Add and Remove can
        /// call Get and Remove while already holding it.
        /// </summary>
        private readonly object _lock = new object();

        private List<ProcessCollectionItem<T>> _items = new List<ProcessCollectionItem<T>>();

        public ProcessCollectionItem<T> Get(string name)
        {
            lock (_lock)
            {
                // Returns the first case-insensitive match or null; "Tool1" finds an item named
                // "TOOL1".
                return _items.FirstOrDefault(item => item.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
            }
        }

        public ProcessCollectionItem<T> Get(int index)
        {
            lock (_lock)
            {
                // Compares the Index property, not the list position; the two can differ when the
                // explicit ICollection Add inserted an item with its own Index.
                return _items.FirstOrDefault(item => item.Index == index);
            }
        }

        public Dictionary<string, object> GetAllByName()
        {
            try
            {
                Dictionary<string, object> dicResults = new Dictionary<string, object>();
                // Walks the list in order and keeps only the first value for each exact-case name;
                // on any exception the caller gets an empty dictionary.
                for (int i = 0; i < _items.Count; i++)
                    if (!dicResults.ContainsKey(_items[i].Name)) dicResults.Add(_items[i].Name, _items[i].Value);
                return dicResults;
            }
            catch (Exception ex)
            {
                return new Dictionary<string, object>();
            }
        }
        public List<object> GetAllByIndex()
        {
            try
            {
                List<object> lstResults = new List<object>();
                for (int i = 0;i < _items.Count; i++)
                    lstResults.Add(_items[i].Value);
                return lstResults;
            }
            catch (Exception ex)
            {
                return new List<object>();
            }
        }

        public int Count => _items.Count;

        public bool IsReadOnly => false;

        void ICollection<ProcessCollectionItem<T>>.Add(ProcessCollectionItem<T> item)
        {
            lock (_lock)
            {
                // 检查是否存在已经存在的名称，如果是则替换并重新排序
                var existingItem = Get(item.Name);
                // The explicit interface Add keeps the caller's Index, so a same-name item
                // replaced in place may move to a new position after the sort.
                if (existingItem != null)
                {
                    _items[_items.IndexOf(existingItem)] = item; // 替换
                }
                else
                {
                    _items.Add(item);
                }

                // 排序
                SortItems();
            }
        }

        public void Add(string name, T value)
        {
            lock (_lock)
            {
                // 检查是否存在已经存在的名称，如果是则替换并重新排序
                var existingItem = Get(name);
                if (existingItem != null)
                {
                    // For an existing name only Value changes, and the item keeps its Index.
                    existingItem.Value = value; // 替换
                }
                else
                {
                    // 默认index为当前最大index加1
                    var item = new ProcessCollectionItem<T>(name, _items.Count > 0 ? _items.Max(i => i.Index) + 1 : 0, value);
                    _items.Add(item);
                }
                // 排序
                SortItems();
            }
        }

        // 排序
        private void SortItems()
        {
            lock (_lock)
            {
                // OrderBy is stable, so items with equal Index keep their current relative order;
                // the list is replaced, not sorted in place.
                _items = _items.OrderBy(item => item.Index).ToList();
            }
        }

        // 允许通过索引访问
        public T this[int index]
        {
            get
            {
                // Works by position: an out-of-range read yields default(T) instead of throwing,
                // and the setter ignores it.
                if (index < 0 || index >= _items.Count)
                {
                    return default(T); // 返回默认值
                }

                return _items[index].Value;
            }
            set
            {
                lock (_lock)
                {
                    if (index < 0 || index >= _items.Count)
                    {
                        return;
                    }

                    _items[index].Value = value; // 设置新的值
                }
            }
        }

        // 索引器通过指定的名称获取和设置值
        public T this[string name]
        {
            get
            {
                var item = Get(name);
                if (item != null)
                {
                    return item.Value;
                }
                // 名称不存在，返回默认值
                return default(T);
            }
            set
            {
                lock (_lock)
                {
                    // Only updates an existing name; an unknown name is not added.
                    var item = Get(name);
                    if (item != null)
                    {
                        item.Value = value;
                    }
                }
            }
        }

        // 清空所有项
        public void Clear()
        {
            lock (_lock)
            {
                _items.Clear();
                // 清除集合中的元素并修剪掉预留空间
                _items.TrimExcess();
            }
        }

        public bool Contains(ProcessCollectionItem<T> item)
        {
            // ProcessCollectionItem does not override Equals, so this is a reference match.
            return _items.Contains(item);
        }

        // 检查是否包含指定的名称
        public bool Contains(string name)
        {
            var item = Get(name);
            if (item != null) return true;
            return false;
        }

        public bool ContainsKey(string name)
        {
            var item = Get(name);
            if (item != null) return true;
            return false;
        }

        // 根据索引获取名称
        public bool GetKey(int index, out string name)
        {
            // Uses list position like the int indexer, and sets name to null on failure.
            if (index < 0 || index >= _items.Count)
            {
                name = null;
                return false; // 索引超出范围
            }

            // 返回对应项的名称
            name = _items[index].Name;
            return true;
        }
        public void CopyTo(ProcessCollectionItem<T>[] array, int arrayIndex)
        {
            lock (_lock)
            {
                _items.CopyTo(array, arrayIndex);
            }
        }

        public bool Remove(ProcessCollectionItem<T> item)
        {
            lock (_lock)
            {
                var result = _items.Remove(item);
                // Renumbering follows any successful removal: Index values 0, 1 and 2 with 1
                // removed become 0 and 1.
                if (result)
                {
                    // 如果成功移除，重新排序索引
                    UpdateIndexes();
                }
                return result;
            }
        }
        public IEnumerator<ProcessCollectionItem<T>> GetEnumerator()
        {
            lock (_lock)
            {
                return _items.GetEnumerator();
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            lock (_lock)
            {
                return _items.GetEnumerator();
            }
        }
        public bool Remove(string name)
        {
            lock (_lock)
            {
                var item = Get(name);
                if (item != null)
                {
                    return Remove(item);
                }
                return false;
            }
        }

        public bool Remove(int index)
        {
            lock (_lock)
            {
                // Looks up by the Index property, not by position.
                var item = Get(index);
                if (item != null)
                {
                    return Remove(item);
                }
                return false;
            }
        }

        private void UpdateIndexes()
        {
            lock (_lock)
            {
                for (int i = 0; i < _items.Count; i++)
                {
                    _items[i].Index = i; // 重新分配索引
                }
            }
        }
    }

    public class NaturalStringComparer : IComparer<string>
    {
        [DllImport("shlwapi.dll", CharSet = CharSet.Unicode)]
        public static extern int StrCmpLogicalW(string psz1, string psz2);
        /// <summary>
        /// StrCmpLogicalW returns a negative, zero or positive result and compares digit runs as
        /// numbers, so "Tool2" sorts before "Tool10".
        /// </summary>
        public int Compare(string x, string y)
        {
            return StrCmpLogicalW(x, y);
        }
    }
}
