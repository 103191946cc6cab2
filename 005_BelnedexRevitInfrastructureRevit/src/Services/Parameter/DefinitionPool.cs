/*
 * Keeps one process-wide cache of domain definitions keyed by parameter identity and data type, so
 * repositories resolving the same parameter share one object.
 */
using Autodesk.Revit.DB;
using Belnedex.Revit.Domain.Entities;
using Belnedex.Revit.Infrastructure.Revit.Logics.Extensions;
using System.Collections.Concurrent;

namespace Belnedex.Revit.Infrastructure.Revit.Services.Parameter
{
    /// <summary>
    /// Revit のパラメータ定義ごとにドメインの定義を 1 つだけ作ります。組込みは BuiltInParameter、それ以外は名前で
    /// 見分けるので、シンボル・インスタンス・定義リポジトリから来た同じパラメータの定義は同じもの（同じ Id）になります。
    /// </summary>
    public static class DefinitionPool
    {
        private static readonly ConcurrentDictionary<(string key, DomainParamDataType dataType), Belnedex.Revit.Domain.Entities.Definition> _pool = new();

        public static Belnedex.Revit.Domain.Entities.Definition GetOrAdd(InternalDefinition rvtDefinition, DomainParamDataType dataType)
        {
            // For example, a built-in definition gives "BIP:" plus its enum name, and one named W
            // gives "NAME:W".
            var key = rvtDefinition.BuiltInParameter != BuiltInParameter.INVALID ? "BIP:" + rvtDefinition.BuiltInParameter : "NAME:" + rvtDefinition.Name;
            // The first definition stored for a key supplies the Id, name and group.
            return _pool.GetOrAdd((key, dataType), _ => new Belnedex.Revit.Domain.Entities.Definition(
                rvtDefinition.Id.ToDElementId(), rvtDefinition.Name, rvtDefinition.GetGroupTypeId().TypeId, dataType));
        }
    }
}
