/*
 * Ties a key to a shared parameter, wrapped in a ParameterValue for reading and writing element
 * values, together with a unit Guid and the parameter's definition.
 */
using System;
using System.Reflection;
using log4net;

namespace PeldaTo.Entities;

/// <summary>
/// パラメータ
/// </summary>
/// <typeparam name="TKey">キーの型</typeparam>
public class ParameterMap<TKey> : IEntityKey<TKey>
{
    static ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    public ParameterMap(TKey key, IParameter parameter, Guid unitUid, ParameterDefinition definition)
    {
        Key = key;
        ParameterValue = new ParameterValue(parameter);
        UnitUid = unitUid;
        Definition = definition;
        
    }

    /// <summary>
    /// キー
    /// </summary>
    public TKey Key { get; }

    /// <summary>
    /// Read through ParameterValue on every access, so it always equals the wrapped parameter's
    /// Key.
    /// </summary>
    public Guid Uid { get { return ParameterValue.Parameter.Key; } }

    /// <summary>
    /// パラメータのインターフェイス
    /// </summary>
    public IParameterValue ParameterValue { get; }

    /// <summary>
    /// ユニットタイプインターフェイス
    /// </summary>
    public Guid UnitUid { get; }

    /// <summary>
    /// パラメータ定義
    /// </summary>
    public ParameterDefinition Definition { get; }
}
