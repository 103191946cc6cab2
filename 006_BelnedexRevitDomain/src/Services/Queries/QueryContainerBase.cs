/*
 * Declares the query objects a caller reaches through one container: the family file, symbol
 * detection, instance plotting and Eq instance queries. It also declares setting a file path and
 * mapping string aliases to Revit ids, and concrete containers supply all of the behaviour.
 */
using System.IO;

namespace Belnedex.Revit.Domain.Services.Queries
{
    public abstract class QueryContainerBase
    {
        #region プロパティ
        public abstract IFamilyFileQuery FamilyFileQuery { get; }
        public abstract IDetectSymbolQuery DetectSymbolQuery { get; }
        public abstract IPlotInstancesQuery PlotInstancesQuery { get; }
        public abstract IEqInstanceQuery EqInstanceQuery { get; } 
        #endregion

        #region 共通メソッド
        public abstract void SetFilePath(FileInfo blprFilePath);
        public abstract void AddMapping(string alias, long revitId);
        public abstract long GetRevitId(string alias);
        #endregion

    }
}
