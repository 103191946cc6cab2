using System.Collections.Generic;

using Belnedex.Revit.Domain.ValueObjects;

namespace Belnedex.Revit.Domain.Entities;

/// <summary>
/// Family
/// </summary>
public class FamilyEntity
{
    private List<ParameterTypeInfo> _parameterTypeInfos = new List<ParameterTypeInfo>();

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="revitId">RevitのId</param>
    /// <param name="name">Family名</param>
    public FamilyEntity(DElementId revitId, FamilyName name)
    {
        RevitId = revitId;
        Name = name;
    }

    public DElementId RevitId { get; }

    /// <summary>
    /// ファミリー名
    /// </summary>
    public FamilyName Name { get; }

    /// <summary>
    /// ファミリーのパラメータタイプ一覧
    /// </summary>
    public IReadOnlyCollection<ParameterTypeInfo> ParameterTypeInfos => _parameterTypeInfos.AsReadOnly();

    /// <summary>
    /// 空かどうか
    /// </summary>
    public bool IsNull => this == Null;

    /// <summary>
    /// パラメータタイプを追加
    /// </summary>
    /// <param name="parameterTypeInfo"></param>
    public void AddParameterTypeInfo(ParameterTypeInfo parameterTypeInfo)
    {
        // Duplicates are not checked; adding the same info twice keeps both entries.
        _parameterTypeInfos.Add(parameterTypeInfo);
    }

    public override string ToString() => Name;

    public static readonly FamilyEntity Null = new FamilyEntity(DElementId.Unknown, FamilyName.Null);
}
