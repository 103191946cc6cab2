/*
 * Holds the category and parameter group that the definition resource gives for one
 * shared-parameter Guid, keyed by that Guid.
 */
using Autodesk.Revit.DB;
using System;

namespace PeldaTo.Entities;

public class ParameterDefinition : IEntityKey<Guid>
{
    public ParameterDefinition(Guid uid,BuiltInCategory category, ForgeTypeId group)
    {
        Key = uid;
        BuiltInCategory = category;
        BuiltInParamterGroup = group;
    }

    /// <summary>
    /// キー
    /// </summary>
    public Guid Key { get; }

    /// <summary>
    /// カテゴリID
    /// </summary>
    public BuiltInCategory BuiltInCategory { get; }

    /// <summary>
    /// グループID
    /// </summary>
    public ForgeTypeId BuiltInParamterGroup { get; }

    #region OVERRIDE

    /// <summary>
    /// Returns the runtime type name, so unlike the other entities this one shows no key or name in
    /// text.
    /// </summary>
    public override string ToString()
    {
        return base.ToString();
    }

    #endregion
}
