/*
 * Holds option values as a string dictionary keyed by name, with typed bool accessors layered on
 * top. The constructor seeds the dictionary from OptionSetting defaults by reflecting over its
 * properties, so each key is a property name and each value is its ToString text.
 * StartingUpdateChecked and NotShowInfoMessage read and write through the GetValue and SetValue
 * overloads, falling back to ISPParams defaults when a key is absent. Every change clears IsSaved,
 * and nothing in this class sets it back to true. ConvertSetValue is a separate static helper that
 * clamps and rounds decimal input.
 */
using Belnedex.Utilities;
using AlriDex.Common;
using System.Reflection;
using System.Runtime.Serialization;
using static SyraNex.Model.ISPParams;

namespace SyraNex.Model
{
    /// <summary>
    /// ISPCツール出力オプションのオプション設定JSON情報
    /// </summary>
    [Serializable]
    [DataContract]
    public class SyraNexOptionConfig
    {
        /// <summary>
        /// オプション情報
        /// </summary>
        public Dictionary<string, string> OptionSettings { get; private set; }

        /// <summary>
        /// 保存したかどうか
        /// </summary>
        /// <remarks>開く操作時に、保存有無を判定する</remarks>
        public bool IsSaved { get; set; }

        /// <summary>
        /// オプションの自動更新チェックが設定されているかどうか？
        /// </summary>
        [DataMember]
        public bool StartingUpdateChecked
        {
            // The key is "StartingUpdateChecked", the same name the reflection-based seeding
            // writes, so after construction the seeded "True" is read rather than the fallback.
            get
            {
                //オプションをFormatするプロパティであるGetValue()を使用
                return GetValue(StartingUpdateChecked_TXT, ISPParams.StartingUpdateChecked);
            }
            set
            {
                SetValue(StartingUpdateChecked_TXT, value);
            }
        }

        /// <summary>
        /// 情報メッセージボックスを表示しないかどうか？
        /// </summary>
        [DataMember]
        public bool NotShowInfoMessage
        {
            // No NotShowInfoMessage key is seeded, because OptionSetting has no such property.
            // This therefore returns the ISPParams default of false until the setter stores a
            // value.
            get
            {
                //オプションをFormatするプロパティであるGetValue()を使用
                return GetValue(NotShowInfoMessage_TXT, ISPParams.NotShowInfoMessage);
            }
            set
            {
                SetValue(NotShowInfoMessage_TXT, value);
            }
        }

        /// <summary>
        /// ミューテックスロックのヘッダー名
        /// </summary>
        private string mutexLockHeaderName;
        /// <summary>
        /// ミューテックスロックのタイムアウト時間（ミリ秒）
        /// </summary>
        private int mutexLockTimeoutMilliSec;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="mutexLockHeaderName">ミューテックスロックのヘッダー名</param>
        /// <param name="mutexLockTimeout">ミューテックスロックのタイムアウト時間（ミリ秒）</param>
        /// <param name="filePath">ファイルパス</param>
        public SyraNexOptionConfig(string mutexLockHeaderName, int mutexLockTimeout, string filePath)
        {
            // Initialize must run first so that OptionSettings is non-null before any accessor or
            // GetValue call. It also leaves IsSaved false.
            Initialize(new StreamingContext());

            this.mutexLockHeaderName = mutexLockHeaderName;
            mutexLockTimeoutMilliSec = mutexLockTimeout;
            FilePath = filePath;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public void Initialize(StreamingContext context)
        {
            //オプションXMLデータをDictionary型に変換
            OptionSettings = convertToDictionaryFromOptionSetting(getSystemInitializedOptionSetting());

            //保存状態の設定
            IsSaved = false;
        }

        /// <summary>
        /// 初期化状態のオプション情報を取得する
        /// </summary>
        /// <returns>初期化状態のオプション情報</returns>
        internal static OptionSetting getSystemInitializedOptionSetting()
        {
            OptionSetting setting = new OptionSetting
            {
                StartingUpdateChecked = ISPParams.StartingUpdateChecked,
            };

            return setting;
        }

        /// <summary>
        /// オプションXMLデータをDictionary型に変換する
        /// </summary>
        /// <param name="option">読み込んだオプションXMLデータ</param>
        /// <returns>Dictionary型に変換されたオプションXMLデータ</returns>
        internal static Dictionary<string, string> convertToDictionaryFromOptionSetting(OptionSetting option)
        {
            OptionSetting systemIntialized = getSystemInitializedOptionSetting();
            //オプションXMLデータ(option)のすべてのプロパティを取得し、それに対する値をDictionaryに格納
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            // Each public property of OptionSetting becomes one entry. With only
            // StartingUpdateChecked defined, the result holds a single pair,
            // "StartingUpdateChecked" mapped to "True".
            foreach (PropertyInfo pinfo in option?.GetType()?.GetProperties())
            {
                //Optionをもとにしているので、キー名はプロパティの名前にする
                //値は値をもとに入力 もし値がなかった場合は、デフォルトの値を取得
                object value = pinfo.GetValue(option, null);
                // A null property value is replaced by the same property's value from the built-in
                // defaults. A bool property is never null when boxed, so this matters only for
                // reference-typed properties.
                if (value == null)
                {
                    value = pinfo.GetValue(systemIntialized, null);
                }
                string pinfoValue = value.ToString();

                //キーと値を格納
                dictionary.Add(pinfo.Name, pinfoValue);
            }
            return dictionary;
        }


        /// <summary>
        /// 指定された名前の値を取得する
        /// </summary>
        /// <param name="name">値を取得するキー</param>
        /// <param name="defaultValue">取得できなかった場合に返す値</param>
        /// <returns>取得できた値、もしくは取得できなかった場合はdefaultValue</returns>
        public bool GetValue(string name, bool defaultValue)
        {
            // An absent key returns the default. When text exists, TryParse accepts "True" or
            // "true" regardless of case. Unparsable text makes TryParse write false into value, so
            // the result is false rather than defaultValue.
            bool value = defaultValue;

            string str = GetValue(name, null);
            if (str != null)
            {
                _ = bool.TryParse(str, out value);
            }

            return value;
        }

        /// <summary>
        /// 指定された名前の値を取得する
        /// </summary>
        /// <param name="name">値を取得するキー</param>
        /// <param name="defaultValue">取得できなかった場合に返す値</param>
        /// <returns>取得できた値、もしくは取得できなかった場合はdefaultValue</returns>
        public string GetValue(string name, string defaultValue)
        {
            string value = defaultValue;

            // A missing key yields defaultValue, which may be null, as in the call from the bool
            // overload.
            if (OptionSettings.ContainsKey(name))
            {
                value = OptionSettings[name];
            }

            return value;
        }

        /// <summary>
        /// 指定された名前に値を関連付け登録する
        /// </summary>
        /// <param name="name">関連付けるキー</param>
        /// <param name="value">関連付ける値</param>
        public void SetValue(string name, bool value)
        {
            // The value is stored as bool.ToString text, "True" or "False", which the bool
            // GetValue parses back.
            SetValue(name, value.ToString());
        }

        /// <summary>
        /// 指定された名前に値を関連付け登録する
        /// </summary>
        /// <param name="name">関連付けるキー</param>
        /// <param name="value">関連付ける値</param>
        public void SetValue(string name, string value)
        {
            //オプションに指定された名前で値を保存
            OptionSettings[name] = value;

            //保存状態の設定
            IsSaved = false;
        }

        /// <summary>
        /// 指定された名前の値を削除する
        /// </summary>
        /// <param name="name">値を削除するキー</param>
        public void Remove(string name)
        {
            //指定キーを削除
            if (OptionSettings.ContainsKey(name))
            {
                // IsSaved is cleared only when a key was actually removed; removing an absent key
                // changes nothing.
                OptionSettings.Remove(name);

                //保存状態の設定
                IsSaved = false;
            }
        }

        /// <summary>
        /// ファイルパス
        /// </summary>
        /// <remarks>開く操作時、保存時に使用する</remarks>
        public string FilePath { get; private set; }

        /// <summary>
        /// Decimal、整数なしの値を整形して返す
        /// </summary>
        /// <param name="value">入力された値</param>
        /// <param name="maxValue">最大値</param>
        /// <param name="minValue">最小値</param>
        /// <returns>整形された値</returns>
        public static decimal? ConvertSetValue(decimal? value, decimal maxValue, decimal minValue = 0)
        {
            decimal? result = ConvertUtility.ToNullableDecimal(value);
            // Null from ToNullableDecimal gives null. Out-of-range values are returned as the
            // bound itself, without rounding. Example with max 100 and min 0: 150 gives 100, -5
            // gives 0, and 12.345 goes on to RoundDown with 2 decimal places.
            if (result == null) return null;
            if (result < minValue) return minValue;
            if (result > maxValue) return maxValue;

            return ConvertValue.RoundDown(result.Value, 2);
        }
    }
}
