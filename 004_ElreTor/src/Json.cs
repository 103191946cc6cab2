/*
 * Turns JSON text into a tree of JsonData dictionaries and reads typed values out of it.
 * JsonReader deserializes with Newtonsoft, then maps each object recursively: scalars become raw
 * .NET values, objects become nested JsonData, and arrays become List<object>. The Child, Double,
 * Integer, String and Array accessors return true only when the key holds a usable value, and they
 * write it through a ref argument, which is left unchanged otherwise. GetFullPathValue chains
 * these lookups along a dotted path to reach nested values.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElreTor
{
    public class JsonReader
    {
        public static JsonData CreateDictionary(string dataText)
        {
            // The root must be a JSON object, because an array or scalar root makes the cast
            // throw.
            JToken jobject = JsonConvert.DeserializeObject<JToken>(dataText);
            return CreateDictionary((JObject)jobject);
        }

        private static JsonData CreateDictionary(JObject data)
        {
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            foreach (var pair in data)
            {
                JToken value = pair.Value;
                if (value is JValue)
                {
                    // Stores the unwrapped value, such as a string, long, double, bool or null, so
                    // numbers keep Newtonsoft's parsed type.
                    dictionary.Add(pair.Key, ((JValue)value).Value);
                }
                else if (value is JObject)
                {
                    dictionary.Add(pair.Key, CreateDictionary((JObject)value));
                }
                else if (value is JArray)
                {
                    // Only object items are converted. Scalar items and nested arrays are kept as
                    // the JToken itself rather than unwrapped like object members.
                    List<object> list = new List<object>();
                    foreach (var item in (JArray)value)
                    {
                        if (item is JObject)
                        {
                            list.Add(CreateDictionary((JObject)item));
                        }
                        else
                        {
                            list.Add(item);
                        }
                    }
                    dictionary.Add(pair.Key, list);
                }
            }

            return new JsonData(dictionary);
        }
    }

    public partial class JsonData
    {
        /// <summary>
        /// Holds the caller's dictionary itself, as assigned in the constructor, so later changes
        /// to that dictionary show through.
        /// </summary>
        public Dictionary<string, object> Data { get; } = new Dictionary<string, object>();
        public JsonData(Dictionary<string, object> data)
        {
            Data = data;
        }

        public List<string> Keys
        {
            get
            {
                return Data.Keys.ToList();
            }
        }

        /// <summary>
        /// A missing key throws rather than returning null.
        /// </summary>
        public object Value(string key) => Data[key];

        /// <summary>
        /// Throws for a missing key or a null value.
        /// </summary>
        public Type GetValueType(string key) => Data[key].GetType();
        public bool ContainsKey(string key) => Data.ContainsKey(key);


        /// <summary>
        /// Walks a dotted path such as "a.items[2].name". Each segment but the last must reach a
        /// nested JsonData, either through Child or, when it has a '[' after at least one
        /// character, by indexing a list of JsonData. The last segment is read into ret with
        /// GetValue. The walk stops at the first failing segment.
        /// </summary>
        public bool GetFullPathValue<T>(string path, ref T ret)
        {
            bool ok = false;
            var keyTree = path.Split('.');
            var dataJson = this;


            for (int iKey = 0; iKey < keyTree.Length; iKey++)
            {
                if (iKey < keyTree.Length - 1)
                {
                    // An ik of -1 or 0 (a leading bracket) falls through to a plain Child lookup.
                    int ik = keyTree[iKey].IndexOf('[');
                    if (0 < ik)
                    {
                        var key = keyTree[iKey].Substring(0, ik);
                        List<JsonData> jsons = null;
                        ok = dataJson.GetValue(key, ref jsons);
                        int index = -1;
                        // For "items[2]", ik is 5, so the key is "items" and the index text is the
                        // single character between '[' and the last character. The parsed index
                        // must lie within the list.
                        if (ok && jsons != null && int.TryParse(keyTree[iKey].Substring(ik + 1, keyTree[iKey].Length - ik - 2), out index) && 0 <= index && index < jsons.Count)
                        {
                            dataJson = jsons[index];
                            ok = true;
                        }
                        else
                        {
                            ok = false;
                        }
                    }
                    else
                    {
                        ok = dataJson.Child(keyTree[iKey], ref dataJson);
                    }
                }
                else
                {
                    // Brackets are not parsed on the last segment, so an index there is treated as
                    // part of the key.
                    ok = dataJson.GetValue(keyTree[iKey], ref ret);
                }

                if (!ok)
                    break;
            }

            return ok;
        }


        /// <summary>
        /// Succeeds only when the value's exact type is JsonData.
        /// </summary>
        public bool Child(string key, ref JsonData dataJson)
        {
            bool ret = false;
            if (Data.ContainsKey(key) && Data[key] != null)
            {
                object value = Data[key];
                var type = value.GetType();
                if (type == typeof(JsonData))
                {
                    dataJson = (JsonData)value;
                    ret = true;
                }
            }
            return ret;
        }

        /// <summary>
        /// Strings are parsed directly, while other values go through ToString first. A long 3
        /// gives 3.0, but a bool fails. Parsing uses the current culture.
        /// </summary>
        public bool Double(string key, ref double dataDouble)
        {
            bool ret = false;

            double tempD = 0.0d;
            if (Data.ContainsKey(key) && Data[key] != null)
            {
                object value = Data[key];

                if (value.GetType() == typeof(string))
                {
                    if (double.TryParse((string)value, out tempD))
                    {
                        dataDouble = tempD;
                        ret = true;
                    }
                }
                else
                {
                    if (double.TryParse(value.ToString(), out tempD))
                    {
                        dataDouble = tempD;
                        ret = true;
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Works the same way as Double. A double 2.5 becomes "2.5" and fails, and so does a long
        /// outside int range.
        /// </summary>
        public bool Integer(string key, ref int dataInteger)
        {
            bool ret = false;

            int tempInt = 0;
            if (Data.ContainsKey(key) && Data[key] != null)
            {
                object value = Data[key];
                if (value.GetType() == typeof(string))
                {
                    if (int.TryParse((string)value, out tempInt))
                    {
                        dataInteger = tempInt;
                        ret = true;
                    }
                }
                else
                {
                    if (int.TryParse(value.ToString(), out tempInt))
                    {
                        dataInteger = tempInt;
                        ret = true;
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Only an actual string matches, and numbers are not converted.
        /// </summary>
        public bool String(string key, ref string dataString)
        {
            bool ret = false;

            if (Data.ContainsKey(key) && Data[key] != null)
            {
                object value = Data[key];
                var type = value.GetType();
                if (type == typeof(string))
                {
                    dataString = (string)value;
                    ret = true;
                }
            }

            return ret;
        }

        /// <summary>
        /// Returns the stored list itself, not a copy.
        /// </summary>
        public bool Array(string key, ref List<object> dataArray)
        {
            bool ret = false;

            if (Data.ContainsKey(key) && Data[key] != null)
            {
                object value = Data[key];
                var type = value.GetType();
                if (type == typeof(List<object>))
                {
                    dataArray = (List<object>)value;
                    ret = true;
                }
            }

            return ret;
        }

        /// <summary>
        /// Casts every element to JsonData, so an array holding any scalar throws
        /// InvalidCastException instead of returning false.
        /// </summary>
        public bool ArrayJsonData(string key, ref List<JsonData> dataArray)
        {
            bool ret = false;

            if (Data.ContainsKey(key) && Data[key] != null)
            {
                object value = Data[key];
                var type = value.GetType();
                if (type == typeof(List<object>))
                {
                    dataArray = ((List<object>)value).ConvertAll<JsonData>(x => (JsonData)x);
                    ret = true;
                }
            }

            return ret;
        }
    }

}
