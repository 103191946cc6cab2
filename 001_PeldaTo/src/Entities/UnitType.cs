using System;
using PeldaTo.Logics.Constants;

namespace PeldaTo.Entities;

/// <summary>
/// 各ユニットのタイプのキーセット
/// </summary>
public class UnitType : IEntityKey<UnitTypeKeys>
{
    public UnitType(UnitTypeKeys key, Guid uid, string name)
    {
        Key = key;
        Uid = uid;
        Name = name;
    }

    /// <summary>
    /// ユニットタイプのキー
    /// </summary>
    public UnitTypeKeys Key { get; }

    /// <summary>
    /// ユニットタイプの識別子
    /// </summary>
    public Guid Uid { get; }

    /// <summary>
    /// UnitType名
    /// </summary>
    public string Name { get; }


    /// <summary>
    /// テキスト化したときは名前
    /// </summary>
    /// <returns></returns>
    public override string ToString()
    {
        return Name;
    }

}
