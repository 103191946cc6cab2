using System;
using System.Reflection;
using log4net;

namespace PeldaTo
{
    /// <summary>
    /// キーに対応する共用パラメータを表す<see cref="ParameterMap{T}"/>型の新しいインスタンスを初期化します。
    /// </summary>
    /// <typeparam name="TKey">キー型</typeparam>
    public class ParameterMap<TKey> : IEntityKey<TKey>
    {
        /// <summary>
        /// The logger is declared but not used in the code shown here.
        /// </summary>
        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// <see cref="ParameterMap{T}"/>構造体を初期化します。
        /// </summary>
        /// <param name="key">キー</param>
        /// <param name="parameter">共用パラメータ</param>
        /// <param name="unitUid">単位種別ID</param>
        /// <param name="definition">共用パラメータ定義</param>
        public ParameterMap(TKey key, IParameter parameter, Guid unitUid, ParameterDefinition definition)
        {
            // Each map wraps its parameter in a new ParameterValue, so Uid comes from the wrapped
            // parameter's key.
            this.Key = key;
            this.ParameterValue = new ParameterValue(parameter);
            this.UnitUid = unitUid;
            this.Definition = definition;
        }

        /// <summary>
        /// キーを取得します。
        /// キーランクパラメータの <see cref="Key"/> と同一の値です。
        /// </summary>
        public TKey Key { get; }

        /// <summary>
        /// 共用パラメータのUIDを取得します。
        /// </summary>
        public Guid Uid => this.ParameterValue.Parameter.Key;

        /// <summary>
        /// 共用パラメータに対応する値を取得します。
        /// この値からパラメータの情報を取得することができます。
        /// </summary>
        public IParameterValue ParameterValue { get; }

        /// <summary>
        /// 単位のUIDを取得します。
        /// </summary>
        public Guid UnitUid { get; }

        /// <summary>
        /// 共用パラメータ定義を取得します。
        /// </summary>
        public ParameterDefinition Definition { get; }
    }
}
