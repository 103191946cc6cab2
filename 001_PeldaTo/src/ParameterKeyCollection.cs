/*
 * Builds a lookup of shared-parameter maps keyed by ParameterKeys from three CSV data files
 * located through an assembly: definitions (GUID, category, group), a parameter list (GUID, name),
 * and a map from key to parameter GUID and unit GUID. The definitions and the parameters have to
 * be read before the map file, which joins them by GUID. TryItem finds a map by shared-parameter
 * GUID and returns a placeholder map with key None when none matches.
 */
using Autodesk.Revit.DB;
using log4net;
using System;
using System.Linq;
using System.Reflection;

using static PeldaTo.BlfrConstants;

namespace PeldaTo
{
    public class ParameterKeyCollection : GenericKeyedCollection<ParameterKeys, ParameterMap<ParameterKeys>>
    {
        private static readonly string sharedParameterListName = "SharedParameterList.dat";
        private static readonly string sharedParameterDefinitionsName = "SharedParameterDefinition.dat";
        private static readonly string parameterUnitMapsName = "ParameterUnitMaps.dat";

        private GenericKeyedCollection<Guid,IParameter> parameters = new GenericKeyedCollection<Guid,IParameter>();
        /// <summary>
        /// This field is static and is reassigned by every constructor call, so it holds the
        /// placeholder built by the most recently created collection.
        /// </summary>
        private static ParameterMap<ParameterKeys> undefinedParameter;

        private ParameterKeyCollection()
        {
            var parameter = new GuidParameter(Guid.Empty, Guid.Empty, string.Empty);
            var definition = new ParameterDefinition(Guid.Empty, BuiltInCategory.INVALID, BuiltInParameterGroup.INVALID);
            undefinedParameter = new ParameterMap<ParameterKeys>(ParameterKeys.None, parameter, Guid.Empty, definition);
        }

        /// <summary>
        /// The collection is scanned twice, once by Any and once by FirstOrDefault. When several
        /// maps share a Uid, the first one added is returned.
        /// </summary>
        public ParameterMap<ParameterKeys> TryItem(Guid uid)
        {
            if (!this.Any(item => item.Uid == uid))
            {
                return undefinedParameter;
            }

            return this.FirstOrDefault(item => item.Uid == uid);
        }

        /// <summary>
        /// <see cref="ParameterKeyCollection"/> を以下のファイルからロードします。
        /// 共用パラメータファイル, 共用パラメータ定義ファイル, キーと共用パラメータの対応ファイル
        /// </summary>
        /// <param name="assembly">ファイルを探す開始位置</param>
        /// <returns></returns>
        public static ParameterKeyCollection TryLoad(Assembly assembly)
        {
            var collection = new ParameterKeyCollection();
            var dfinitions = new GenericKeyedCollection<Guid, ParameterDefinition>();

            // Each definitions row is GUID, category name, group name, and each column is
            // converted through ConvertUtilities.
            foreach (var line in CsvUtility.TryLoad(sharedParameterDefinitionsName, assembly))
            {
                var guid = ConvertUtilities.ToGuid(line[0]);
                var category = ConvertUtilities.ToEnum<BuiltInCategory>(line[1]);
                var group = ConvertUtilities.ToEnum<BuiltInParameterGroup>(line[2]);
                var definition = new ParameterDefinition(guid, category, group);
                dfinitions.Add(definition);
            }

            // Each list row is GUID and name. The GUID is passed as both of GuidParameter's first
            // two arguments.
            foreach (var line in CsvUtility.TryLoad(sharedParameterListName, assembly))
            {
                var guid = ConvertUtilities.ToGuid(line[0]);
                var name = line[1];
                var parameter = new GuidParameter(guid, guid, name);
                collection.parameters.Add(parameter);
            }

            // Each map row is key, parameter GUID, unit GUID. A parameter GUID with no definitions
            // row leaves Definition null, because FirstOrDefault finds nothing.
            foreach (var line in CsvUtility.TryLoad(parameterUnitMapsName, assembly))
            {
                var key = ConvertUtilities.ToEnum<ParameterKeys>(line[0]);
                var uid = ConvertUtilities.ToGuid(line[1]);
                var unitUid = ConvertUtilities.ToGuid(line[2]);

                var parameter = collection.parameters.TryItem(uid);
                var definition = dfinitions.FirstOrDefault(x => x.Key == uid);
                var item = new ParameterMap<ParameterKeys>(key, parameter, unitUid, definition);

                collection.Add(item);
            }

            return collection;
        }
    }
}
