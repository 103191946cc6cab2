/*
 * Immutable record of a shared parameter's Guid, name, category and group; ToString returns the
 * name, so lists display that.
 */
using System;
using Autodesk.Revit.DB;

namespace PeldaTo.Entities;

public class SharedParameter
{
    public SharedParameter(Guid uid,string name, BuiltInCategory category, ForgeTypeId group)
    {
        Uid = uid;
        Name = name;
        Category = category;
        Group = group;
    }

    public Guid Uid { get; }
    public string Name { get; }
    public BuiltInCategory Category { get; }
    public ForgeTypeId Group { get; }

    public override string ToString()
    {
        return Name;
    }

}
