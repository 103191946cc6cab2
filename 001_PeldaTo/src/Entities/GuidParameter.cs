/*
 * Identifies a shared parameter by a key Guid and a Revit Guid, and fetches that parameter from
 * Revit elements.
 */
using System;
using Autodesk.Revit.DB;

namespace PeldaTo.Entities;
public class GuidParameter : IParameter, IEntityKey<Guid>
{
    public GuidParameter(Guid uid, Guid revitKey, string name)
    {
        Key = uid;
        RevitKey = revitKey;
        Name = name;
    }

    /// <summary>
    /// キー
    /// </summary>
    public Guid Key { get; }

    /// <summary>
    /// リビットGuid
    /// </summary>
    public object RevitKey { get; }

    /// <summary>
    /// パラメータ名
    /// </summary>
    public string Name { get; }

    /// <summary>
    /// ユニットuid
    /// </summary>
    public Guid UnitUid { get; }
    /// <summary>
    /// RevitKey holds a boxed Guid, so this cast only works while the constructor keeps receiving a
    /// Guid; a null element yields null instead of throwing.
    /// </summary>
    public Parameter GetRevitParameter(Element element) => element?.get_Parameter((Guid)RevitKey);

    public override string ToString() =>Name;
}
