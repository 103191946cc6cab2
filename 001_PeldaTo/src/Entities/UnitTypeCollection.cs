/*
 * Holds unit types read from a CSV resource, keyed by UnitTypeKeys, with lookups by key, Guid or
 * name. A placeholder with key None, an empty Guid and an empty name is inserted first. The
 * lookups by key and by Guid return that placeholder instead of failing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using Autodesk.Revit.DB;
using PeldaTo.Logics.Constants;
using PeldaTo.Logics.Helpers;

namespace PeldaTo.Entities;

public class UnitTypeCollection
{
    /// <summary>
    /// 埋め込まれたリソース内のユニットタイプファイルのパス
    /// </summary>
    static readonly string _embeddedUnitTypeFilePath = @"Resources\UnitType.dat";

    private readonly Dictionary<UnitTypeKeys, UnitType> _unitTypes;

    // Undefined UnitType
    static UnitType undefinedType = new UnitType(UnitTypeKeys.None, Guid.Empty, "");

    private UnitTypeCollection()
    {
        _unitTypes = new Dictionary<UnitTypeKeys, UnitType>();

        // Undefined UnitTypeの追加
        _unitTypes.Add(undefinedType.Key, undefinedType);
    }

    /// <summary>
    /// 指定UidのUnitTypeを返す
    /// </summary>
    /// <param name="uid"></param>
    /// <returns></returns>
    public UnitType TryItem(Guid uid)
    {
        // Scans every value in turn; when nothing matches, the placeholder is returned.
        return _unitTypes.Values.FirstOrDefault(item => item.Uid == uid) ?? undefinedType;
    }
    
    /// <summary>
    /// リソースから読み込む
    /// </summary>
    /// <returns></returns>
    public static UnitTypeCollection Load()
    {
        var keys = new UnitTypeCollection();

        // ユニットタイプ
        Assembly assembly = Assembly.GetExecutingAssembly();
        // Columns 1 to 3 hold the key name, the Guid and the display name; column 0 is not read.
        var datas = CsvUtility.TryLoad(_embeddedUnitTypeFilePath, assembly, 0);
        foreach (var data in datas)
        {
            var key = ConvertUtilities.ToEnum<UnitTypeKeys>(data[1]);
            // Unlike ConvertUtilities.ToGuid, a malformed Guid throws FormatException instead of
            // becoming Guid.Empty.
            var uid = new Guid(data[2]);
            var name = data[3];
            var unitType = new UnitType(key, uid, name);
            // Add throws on a repeated key. A key name that doesn't parse becomes None, which the
            // placeholder already holds, so such a row throws too.
            keys._unitTypes.Add(unitType.Key, unitType);
        }

        return keys;
    }

    /// <summary>
    /// 使用ユニット名からユニット情報を返す
    /// </summary>
    /// <param name="unitName"></param>
    /// <returns></returns>
    public KeyValuePair<UnitTypeKeys, UnitType> GetWithUnitName(string unitName)
    {
        // With no match, this returns the default pair, whose key is None and whose value is null,
        // not the placeholder.
        return _unitTypes.FirstOrDefault(x => x.Value.Name == unitName);

    }

    public UnitType this[UnitTypeKeys key]
    {
        get
        {
            if (!_unitTypes.ContainsKey(key))
            {
                return undefinedType;
            }
            return _unitTypes[key];
        }
        // Adds or replaces the entry without checking that value.Key equals key.
        set => _unitTypes[key] = value;
    }
    public bool ContainsKey(UnitTypeKeys key) => _unitTypes.ContainsKey(key);
    public bool Remove(UnitTypeKeys key) => _unitTypes.Remove(key);
    public int Count => _unitTypes.Count;
}
