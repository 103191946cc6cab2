using System.Collections.Generic;

namespace ElreTor
{
    public partial class JsonData
    {
        /// <summary>
        /// Reads the value under key into ret: a List&lt;JsonData&gt; through ArrayJsonData, any other
        /// T takes the stored value when it is a T. ret is left unchanged when the key is missing
        /// or the value does not fit.
        /// </summary>
        public bool GetValue<T>(string key, ref T ret)
        {
            bool ok;
            object value;
            if (typeof(T) == typeof(List<JsonData>)) { List<JsonData> v = null; ok = ArrayJsonData(key, ref v); value = v; }
            else { ok = Data.TryGetValue(key, out value) && value is T; }

            if (ok) ret = (T)value;
            return ok;
        }
    }
}
