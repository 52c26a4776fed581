using System.Collections;
using System.Globalization;
using LB_VisionControls;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DaldaRel
{
    /// <summary>
    /// A step's settings: named inputs and outputs, the region it works in, and the fixture the
    /// region is relative to. Saved and loaded as JSON by the steps.
    /// </summary>
    public class ProcessParams
    {
        public ProcessCollections<object> Inputs = new ProcessCollections<object>();
        public ProcessCollections<object> Outputs = new ProcessCollections<object>();
        /// <summary>
        /// Kept as its concrete shape (HSegment, HRectangle2, ...) through JSON, since the tools
        /// test its type.
        /// </summary>
        [JsonProperty(TypeNameHandling = TypeNameHandling.Auto)]
        public ROI ROI = new ROI();
        public Fixture Fixture = new Fixture();

        public ProcessParams() { }

        /// <summary>
        /// 反序列后的数据类型有问题,需要手动转换: JSON gives integers back as Int64 and lists as JArray;
        /// they become int and List&lt;double&gt; or List&lt;string&gt;. Objects (JObject) stay as they are.
        /// </summary>
        public void FixDeserializedData()
        {
            ROI ??= new ROI();
            Fixture ??= new Fixture();
            foreach (var items in new[] { Inputs, Outputs })
                foreach (var item in items)
                {
                    if (item.Value is long l && l >= int.MinValue && l <= int.MaxValue)
                        item.Value = (int)l;
                    else if (item.Value is JArray array)
                    {
                        if (array.All(t => t.Type == JTokenType.Integer || t.Type == JTokenType.Float))
                            item.Value = array.Select(t => (double)t).ToList();
                        else if (array.All(t => t.Type == JTokenType.String))
                            item.Value = array.Select(t => (string)t).ToList();
                    }
                }
        }

        public static int ConvertToInt32(object value)
        {
            if (value is string s)
                return (int)double.Parse(s, CultureInfo.InvariantCulture);
            return Convert.ToInt32(value, CultureInfo.InvariantCulture);
        }

        public static double ConvertToDouble(object value)
        {
            return Convert.ToDouble(value, CultureInfo.InvariantCulture);
        }

        /// <summary>null gives ""; a list gives its items joined by commas.</summary>
        public static string ConvertToString(object value)
        {
            if (value == null) return "";
            if (value is IEnumerable list && value is not string)
                return string.Join(",", list.Cast<object>());
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }
}
