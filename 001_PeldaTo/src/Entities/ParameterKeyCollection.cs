/*
 * Builds the map from ParameterKeys to shared parameters out of three CSV resources. Definitions
 * and the parameter list are loaded into Guid lookups first. Each unit-map row then ties a key to
 * a parameter Guid and a unit Guid and joins in the matching parameter and definition. A Guid
 * lookup that finds nothing returns a placeholder map with key None and empty Guids.
 */
using Autodesk.Revit.DB;
using PeldaTo.Logics.Constants;
using PeldaTo.Logics.Helpers;
using System;
using System.Linq;
using System.Reflection;

namespace PeldaTo.Entities;

public class ParameterKeyCollection : GenericKeyedCollection<BlfrConstants.ParameterKeys, ParameterMap<BlfrConstants.ParameterKeys>>
{
    static readonly string sharedParameterListName = @"Resources\SharedParameterList.dat";
    static readonly string sharedParameterDefinitionsName = @"Resources\SharedParameterDefinition.dat";
    static readonly string parameterUnitMapsName = @"Resources\ParameterUnitMaps.dat";

    /// <summary>
    /// Filled before the unit maps are read, because each map row looks up its parameter here.
    /// </summary>
    GenericKeyedCollection<Guid, IParameter> parameters = new GenericKeyedCollection<Guid, IParameter>();
    static ParameterMap<BlfrConstants.ParameterKeys> undefinedParameter;
    private ParameterKeyCollection()
    {
        GuidParameter guidParameter = new GuidParameter(Guid.Empty, Guid.Empty, string.Empty);
        ParameterDefinition parameterDefinition = new ParameterDefinition(Guid.Empty, BuiltInCategory.INVALID, new ForgeTypeId());
        undefinedParameter = new ParameterMap<BlfrConstants.ParameterKeys>(BlfrConstants.ParameterKeys.None, guidParameter, Guid.Empty, parameterDefinition);
    }

    /// <summary>
    /// Searches by parameter Guid, not by ParameterKeys; a Guid that matches no map returns the
    /// placeholder rather than null.
    /// </summary>
    public ParameterMap<BlfrConstants.ParameterKeys> TryItem(Guid uid)
    {
        if (!this.Any(item => item.Uid == uid))
        {
            return undefinedParameter;
        }

        return this.FirstOrDefault(item => item.Uid == uid);
    }

    public static ParameterKeyCollection TryLoad(Assembly assembly)
    {
        var keyCollection = new ParameterKeyCollection();

        GenericKeyedCollection<Guid, ParameterDefinition> parameterDefinitions = new GenericKeyedCollection<Guid, ParameterDefinition>();
        var parameterDefinitionDatas = CsvUtility.TryLoad(sharedParameterDefinitionsName, assembly, 0);
        foreach (var data in parameterDefinitionDatas)
        {
            var uid = ConvertUtilities.ToGuid(data[0]);
            var category = ConvertUtilities.ToEnum<BuiltInCategory>(data[1]);
            ForgeTypeId paramterGroup = new();

            // Only these two codes are recognised; any other value leaves an empty ForgeTypeId.
            switch (data[2])
            {
                case "-5000129": paramterGroup = GroupTypeId.EnergyAnalysis; break;
                case "-5000127": paramterGroup = GroupTypeId.MechanicalAirflow; break;
            }

            var definition = new ParameterDefinition(uid, category, paramterGroup);
            // Add throws on a repeated Guid, so every definition row needs a distinct first
            // column.
            parameterDefinitions.Add(definition);
        }


        var dataList = CsvUtility.TryLoad(sharedParameterListName, assembly, 0);
        foreach (var data in dataList)
        {
            var uid = ConvertUtilities.ToGuid(data[0]);
            var parameterName = data[1];
            // The Revit Guid equals the listed Guid, so get_Parameter searches the element by that
            // same Guid.
            var revitUid = uid;

            var parameter = new GuidParameter(uid, revitUid, parameterName);
            keyCollection.parameters.Add(parameter);
        }

        var parameterUnitMaps = CsvUtility.TryLoad(parameterUnitMapsName, assembly, 0);
        foreach (var data in parameterUnitMaps)
        {
            // A name that doesn't parse becomes None, and a bad Guid becomes Guid.Empty; two rows
            // with the same key make Add throw.
            var paramKey = ConvertUtilities.ToEnum<BlfrConstants.ParameterKeys>(data[0]);
            var parameterUid = ConvertUtilities.ToGuid(data[1]);
            var unitUid = ConvertUtilities.ToGuid(data[2]);

            var parameter = keyCollection.parameters.TryItem(parameterUid);
            // Gives null when no definition row has this Guid.
            var parameterDefinition = parameterDefinitions.FirstOrDefault(x => x.Key == parameterUid);
            var item = new ParameterMap<BlfrConstants.ParameterKeys>(paramKey, parameter, unitUid, parameterDefinition);
            keyCollection.Add(item);
        }

        return keyCollection;
    }
}
