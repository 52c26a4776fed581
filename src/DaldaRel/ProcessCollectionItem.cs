/*
 * Pairs a name and an ordering Index with a value; ProcessCollections looks items up by Name and
 * sorts them by Index.
 */
namespace DaldaRel
{
    public class ProcessCollectionItem<T>
    {
        public string Name { get; set; } // 自定义名称
        public int Index { get; set; } // 项目的索引
        public T Value { get; set; } // 与名称关联的值

        public ProcessCollectionItem(string name, int index, T value)
        {
            Name = name;
            Index = index;
            Value = value;
        }

        public override string ToString()
        {
            return $"{Name} (Index: {Index}, Value: {Value})";
        }
    }
}
