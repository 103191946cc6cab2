/*
 * Reflection and serialization helpers. They make deep copies by a serialization round trip, and
 * copy or compare same-named public instance properties between two objects. They also read and
 * write dotted property paths, take method and property names from the call stack, and convert to
 * and from DataContract JSON. Property-name lists per type are cached in publicPropatelis and
 * shared by the copy and compare methods. Failures are logged through ExceptionUtility and turned
 * into null, default or empty results rather than exceptions, so callers must check for those.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.Serialization.Json;
using System.Text;
using System.IO;
using System.Text.Json;

using log4net;
using System.Text.Json.Nodes;

namespace AlriDex.Common
{
    public static class ReflectionUtility
    {

        #region cash

        static ReflectionUtility()
        {
            publicPropatelis = new ConcurrentDictionary<Type, string[]>();
        }
        /// <summary>
        /// Maps a type to its public instance property names. The check and then set in
        /// GatSameNamePublicInstancePropaties is not atomic, but two threads compute the same array
        /// for a type, so a repeated write stores equal data.
        /// </summary>
        static ConcurrentDictionary<Type, string[]> publicPropatelis;
        #endregion

        #region Copy

        /// <summary>
        /// 対象のオブジェクトをコピーした新規インスタンスを返す。
        /// コピーに失敗した場合は規定値を返す。
        /// </summary>
        /// <param name="useJavaScriptSerializer">処理速度優先でSystem.Text.Json.JsonSerializerを利用する。カスタム属性が反映されない等のデメリットを考慮する事</param>
        public static T CopyInstance<T>(object value, bool useJavaScriptSerializer = true)
        {
            if (value == null) return default(T);
            try
            {
                // With the flag true, System.Text.Json serializes the runtime type of value and
                // reads the text back as T. Otherwise the DataContract serializer below does the
                // round trip.
                if (useJavaScriptSerializer)
                {
                    var str = JsonSerializer.Serialize(value);
                    return JsonSerializer.Deserialize<T>(str);
                } 

                var barr = Serialize(value);
                // Deserialize returns null on its own failure. Casting that null to a value-type T
                // throws, and the catch turns this into default.
                return (T)Deserialize(barr, typeof(T));
            }
            catch (Exception ex)
            {
                ExceptionUtility.DebugException(ex, "CopyInstanceに失敗しました", true);
                return default(T);
            }
        }

        /// <summary>
        /// IsDifferentValueOnly フラグをTrueでコピーする
        /// </summary>
        public static void OverrideDifferentValueProperty(object source, object dest) => OverrideProperty(source,dest,true);

        /// <summary>
        /// 指定したオブジェクトのプロパティ値を上書きする。同じ名前のパブリックなインスタンスプロパティ
        /// </summary>
        /// <param name="IsDifferentValueOnly">通常は代入先の値が元の型と異なっている場合は例外が発生する。これをTrueにすると「値が違っていた場合にコピー」の挙動になる。コピー先がString型で、コピー元の型がint?」という場合などに利用する。Nullを代入する可能性がある場合には使わない事。</param>
        public static void OverrideProperty(object source, object dest, bool IsDifferentValueOnly = false)
        {
            // Returns at once if either side is null or both are the same instance. Otherwise
            // every public instance property of source whose name also exists on dest is
            // considered.
            if (source == null || dest == null || source == dest) return;
            Type replaceOpe = source.GetType();
            Type targetOpe = dest.GetType();

            MemberInfo[] replaceProps = replaceOpe.GetMembers(BindingFlags.Public | BindingFlags.Instance).Where(m => m.MemberType == MemberTypes.Property).ToArray();
            List<string> targetPropatyNames = targetOpe.GetMembers(BindingFlags.Public | BindingFlags.Instance)
                                                                                   .Where(m => m.MemberType == MemberTypes.Property)
                                                                                   .Select(m => m.Name).ToList();
            foreach (MemberInfo mem in replaceProps)
            {
                // Matches by name only. A type mismatch makes SetValue throw, which is logged and
                // skipped so the remaining properties are still copied.
                if (targetPropatyNames.Contains(mem.Name))
                {
                    try
                    {
                        var replaceValue = replaceOpe.GetProperty(mem.Name).GetValue(source, null);
                        var targetPropaty = targetOpe.GetProperty(mem.Name);
                        // Read-only destination properties are skipped without logging.
                        if (targetPropaty.CanWrite)
                        {
                            var targetValue = targetPropaty.GetValue(dest, null);
                            // With the flag false, every matching value is written. With it true,
                            // a write happens only when the values differ: a null source over a
                            // non-null destination, or a non-null source not Equal to the
                            // destination. Both null, or Equal values such as 5 over 5, are left
                            // alone.
                            if (((replaceValue == null) && (targetValue != null)) || !IsDifferentValueOnly || ((replaceValue != null) && !replaceValue.Equals(targetValue)))
                            {
                                targetOpe.GetProperty(mem.Name).SetValue(dest, replaceValue);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        ExceptionUtility.DebugException(ex, "プロパティの値コピーに失敗しました", true);
                    }
                }
            }
        }

        /// <summary>
        /// 指定したオブジェクトのプロパティ値を上書きする。
        /// </summary>
        public static void OverrideProperty(object source, object dest, bool isDifferentValueOnly = false, IEnumerable<string> targetPropaties = null)
        {
            // Uses the same copy rules as the overload above, but the names come from
            // GatSameNamePublicInstancePropaties, so targetPropaties can narrow the set and the
            // cached name lists are used. A call with exactly three arguments binds to the first
            // overload, since this one would need its optional parameter filled in.
            if (source == null || dest == null || source == dest) return;
            IEnumerable<string> targetNames = GatSameNamePublicInstancePropaties(source,dest,targetPropaties);

            Type replaceOpe = source?.GetType();
            Type targetOpe = dest?.GetType();
            foreach (string name in targetNames)
            {
                try
                {
                    var replaceValue = replaceOpe.GetProperty(name).GetValue(source, null);
                    var targetPropaty = targetOpe.GetProperty(name);
                    if (targetPropaty.CanWrite)
                    {
                        var targetValue = targetPropaty.GetValue(dest, null);
                        if (((replaceValue == null) && (targetValue != null)) || !isDifferentValueOnly || ((replaceValue != null) && !replaceValue.Equals(targetValue)))
                        {
                            targetOpe.GetProperty(name).SetValue(dest, replaceValue);
                        }
                    }
                }
                catch (Exception ex)
                {
                    ExceptionUtility.DebugException(ex, "プロパティの値コピーに失敗しました", true);
                }
            }
        }

        /// <summary>
        /// 同じ名前のパブリックなインスタンスプロパティ「名前」の一覧を返す
        /// </summary>
        public static IEnumerable<string> GatSameNamePublicInstancePropaties(object value1, object value2, IEnumerable<string> targetPropaties = null)
        {
            // Returns an empty array if either side is null or both are the same instance.
            if (value1 == null || value2 == null || value1 == value2) return new string[] { };

            Type v1Type = value1.GetType();
            if (!publicPropatelis.ContainsKey(v1Type))
                publicPropatelis[v1Type] = v1Type.GetMembers(BindingFlags.Public | BindingFlags.Instance).Where(m => m.MemberType == MemberTypes.Property).Select(m => m.Name).ToArray();

            Type v2Type = value2.GetType();
            if (!publicPropatelis.ContainsKey(v2Type))
                publicPropatelis[v2Type] = v2Type.GetMembers(BindingFlags.Public | BindingFlags.Instance).Where(m => m.MemberType == MemberTypes.Property).Select(m => m.Name).ToArray();

            // When targetPropaties is given, it stands in for value2's own names. The result keeps
            // value1's property order and includes only names found in that list.
            var targetNames = targetPropaties ?? publicPropatelis[v2Type];
            // The filter is lazy, so it runs again each time the result is enumerated.
            return publicPropatelis[v1Type].Where(from => targetNames.Contains(from));
        }

        /// <summary>
        /// 同じ名前のパブリックなインスタンスプロパティの値が異なるプロパティの一覧を取得する
        /// </summary>
        public static List<Tuple<string, object, object>> GetDiffarentValuePropaties(object value1, object value2, IEnumerable<string> targetPropaties = null)
        {
            var tempList = new List<Tuple<string, object, object>>();
            if (value1 == null || value2 == null || value1 == value2) return tempList;

            IEnumerable<string> targetNames = GatSameNamePublicInstancePropaties(value1, value2, targetPropaties);

            Type v1Type = value1.GetType();
            Type v2Type = value2.GetType();
            foreach (var name in targetNames)
            {
                try
                {
                    var v1Value = v1Type.GetProperty(name).GetValue(value1, null);
                    var v2Value = v2Type.GetProperty(name).GetValue(value2, null);
                    // Both null counts as equal. Otherwise values are compared with the first
                    // value's Equals, so Name "A" against "B" adds ("Name", "A", "B").
                    if (((v1Value == null) && (v2Value != null)) || ((v1Value != null) && !v1Value.Equals(v2Value)))
                        tempList.Add(new Tuple<string, object, object>(name, v1Value, v2Value));
                }
                catch (Exception ex)
                {
                    ExceptionUtility.DebugException(ex);
                }
            }

            return tempList.ToList();
        }

        public static object GetHierarchicalPropertyValue(object value, string name)
        {
            var hprop = GetHierarchicalProperty(value, name);
            // Yields null when the object or path is null, when a value along the path is null, or
            // when the last property is not found, because GetHierarchicalProperty then returns
            // null or a null PropertyInfo.
            return hprop?.Item1?.GetValue(hprop.Item2);
        }

        public static void SetHierarchicalPropertyValue(object propertyValue,string name, object value)
        {
            var hprop = GetHierarchicalProperty(propertyValue, name);
            // Such paths are ignored in the same way. The value is set on the object that owns the
            // last segment.
            hprop?.Item1?.SetValue(hprop.Item2, value);
        }

        /// <summary>
        /// 指定された値から指定されたプロパティ名を元に取得できるプロパティ情報,値,のタプルを返す
        /// 入れ子状態のプロパティは「親.子.孫」の表記にする事
        /// </summary>
        public static Tuple<PropertyInfo, object> GetHierarchicalProperty(object propertyValue, string name)
        {
            if (propertyValue == null || string.IsNullOrWhiteSpace(name)) return null;

            // Without a dot, the name is a single property looked up on this object, and
            // GetProperty gives null if it does not exist.
            if (!name.Contains(".")) return new Tuple<PropertyInfo, object>(propertyValue.GetType().GetProperty(name), propertyValue);

            // Peels off the first segment and recurses. For "Owner.Address.City" it reads Owner,
            // then resolves "Address.City" on it, and ends with City's PropertyInfo paired with
            // the Address object.
            var _name = name.Split(".".ToCharArray())[0];
            var _propertyValue = propertyValue.GetType().GetProperty(_name).GetValue(propertyValue);
            var childName = name.Substring(name.IndexOf(".") + 1);
            return GetHierarchicalProperty(_propertyValue, childName);
        }
        #endregion

        #region ReflectionforGet
        public static string GetName<T>(Expression<Func<T>> expression)
        {
            try
            {
                // Works for member-access lambdas such as () => item.Title, which give "Title".
                // Any other body fails the cast and yields an empty string after logging. The
                // $VB$Local_ prefix is removed from the member name.
                var prop = ((MemberExpression)expression?.Body).Member;
                return prop.Name.Replace("$VB$Local_", "");
            }
            catch (Exception ex)
            {
                ExceptionUtility.DebugException(ex);
            }
            return string.Empty;
        }

        public static string GetCurrentPropertyName(int flameindex = 1)
        {
            try
            {
                // Frame 0 is this method, so the default of 1 is its caller. Dropping four
                // characters turns an accessor name such as get_Title or set_Title into Title.
                // Names shorter than four characters throw, which gives an empty string.
                var method = new StackTrace(false).GetFrame(flameindex).GetMethod();
                return method.Name.Remove(0, 4);
            }
            catch (Exception ex)
            {
                ExceptionUtility.DebugException(ex);
            }
            return string.Empty;
        }

        public static string GetCurrentMethodName(int flameindex = 1)
        {
            string returnStr = string.Empty;
            try
            {
                // Uses the same frame numbering as GetCurrentPropertyName, and LogUtility passes 2
                // to reach the method that called it. A frame index past the end of the stack is
                // logged and yields an empty string.
                returnStr = new StackTrace(false).GetFrame(flameindex).GetMethod().Name;
            }
            catch (Exception ex)
            {
                ExceptionUtility.DebugException(ex);
            }
            return returnStr;
        }
        #endregion


        #region serialize

        public static string ObjectToJson(object target, IEnumerable<Type> knownTypes = null)
        {
            if (target == null) return null;
            // A failed Serialize returns null, and null is then returned.
            var bytes = Serialize(target,knownTypes);
            if (bytes == null) return null;
            // DataContractJsonSerializer writes UTF-8, so the bytes decode directly to the JSON
            // text.
            return Encoding.UTF8.GetString(bytes);
        }

        public static byte[] Serialize(object target, IEnumerable<Type> knownTypes = null)
        {
            if (target == null) return null;
            try
            {
                // The serializer is built for the runtime type, and knownTypes lists extra types
                // that members declared as a base type or object may hold. Errors are logged with
                // a dialog and give null.
                DataContractJsonSerializer dcJsonSerializer = new DataContractJsonSerializer(target.GetType(), knownTypes);
                using (MemoryStream ms = new MemoryStream())
                {
                    dcJsonSerializer.WriteObject(ms, target);
                    return ms.ToArray();
                }
            }
            catch (Exception ex)
            {
                ExceptionUtility.DebugException(ex, "オブジェクトのシリアライズエラー", showDialog: true);
                return null;
            }
        }

        public static T JsonToObject<T>(string json, IEnumerable<Type> knownTypes = null)
        {
            // Blank text gives default without logging. A result that cannot be cast to T is
            // caught and also gives default.
            if (string.IsNullOrWhiteSpace(json)) return default(T);
            try
            {
                return (T)ReflectionUtility.JsonToObject(json, typeof(T), knownTypes);
            }
            catch (Exception ex)
            {
                ExceptionUtility.DebugException(ex, "JSON形式からのデシリアライズエラー", showDialog: true);
                return default(T);
            }
        }

        public static object JsonToObject(string json, Type type, IEnumerable<Type> knownTypes = null)
        {
            if (string.IsNullOrWhiteSpace(json)) return null;
            // The text is turned into UTF-8 bytes for Deserialize, which returns null on empty
            // input or on any read error.
            return Deserialize(Encoding.UTF8.GetBytes(json), type, knownTypes);
        }
        public static Object Deserialize(byte[] byteArry, Type type, IEnumerable<Type> knownTypes = null)
        {
            if (byteArry == null || byteArry.Length == 0) return null;
            try
            {
                // A new serializer is built on each call for the requested type rather than the
                // runtime type of any object.
                DataContractJsonSerializer dcJsonSerializer = new DataContractJsonSerializer(type, knownTypes);
                using (MemoryStream ms = new System.IO.MemoryStream(byteArry))
                {
                    return dcJsonSerializer.ReadObject(ms);
                }
            }
            catch (Exception ex)
            {
                ExceptionUtility.DebugException(ex, "byte配列からのデシリアライズエラー", showDialog: true);
                return null;
            }
        }
        #endregion
    }
}
