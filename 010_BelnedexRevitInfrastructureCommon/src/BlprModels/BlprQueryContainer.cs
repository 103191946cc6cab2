/*
 * Answers family, type-detection, placement and equipment-listing queries from one deserialized
 * .blpr JSON file, and returns itself for all four query interfaces. SetFilePath must come first;
 * until then the empty root makes every query return an empty list. AddMapping records a Revit Id
 * per family name or spec UID as families and types are created. Families and the equipment
 * listing ignore the mapping, while type detection and placement return only mapped entries.
 */
using Belnedex.Revit.Domain.Dto;
using Belnedex.Revit.Domain.Logics;
using Belnedex.Revit.Domain.Services.FamilySymbol;
using Belnedex.Revit.Domain.Services.Queries;
using Belnedex.Revit.Domain.ValueObjects;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace Belnedex.Revit.Infrastructure.Common.BlprModels
{
    /// <summary>
    /// .blpr ファイルを読んで 4 つのクエリに答えます。ファミリ名・仕様 UID から Revit の Id への対応は
    /// AddMapping で登録され、対応の無いファミリの仕様、対応の無い仕様の機器は返しません（ロードや複製を
    /// 飛ばしたものは配置もしない）。
    /// </summary>
    public class BlprQueryContainer : QueryContainerBase, IFamilyFileQuery, IDetectSymbolQuery, IPlotInstancesQuery, IEqInstanceQuery
    {
        private readonly IBIPKeyFactory _bipKeyFactory;
        /// <summary>
        /// Family names and spec UIDs share one key space, compared case-sensitively; a later
        /// AddMapping with the same key replaces the earlier Id.
        /// </summary>
        private readonly Dictionary<string, long> _mapping = new Dictionary<string, long>();
        /// <summary>
        /// Starts empty so queries made before SetFilePath return empty lists instead of throwing.
        /// </summary>
        private BlprRoot _root = new BlprRoot();

        public BlprQueryContainer(IBIPKeyFactory bipKeyFactory)
        {
            _bipKeyFactory = bipKeyFactory;
        }

        public override IFamilyFileQuery FamilyFileQuery => this;
        public override IDetectSymbolQuery DetectSymbolQuery => this;
        public override IPlotInstancesQuery PlotInstancesQuery => this;
        public override IEqInstanceQuery EqInstanceQuery => this;

        public override void SetFilePath(FileInfo blprFilePath)
        {
            // Replaces the whole root but keeps the mapping. A JSON null gives an empty root,
            // while a missing file or malformed JSON throws; property names must match in case
            // under default options.
            _root = JsonSerializer.Deserialize<BlprRoot>(File.ReadAllText(blprFilePath.FullName)) ?? new BlprRoot();
        }

        public override void AddMapping(string alias, long revitId)
        {
            _mapping[alias] = revitId;
        }

        /// <summary>
        /// 登録の無い別名は DElementId.Unknown の値（-1）
        /// </summary>
        public override long GetRevitId(string alias)
        {
            return _mapping.TryGetValue(alias, out var id) ? id : DElementId.Unknown.Value;
        }

        public IEnumerable<FamilyFileDto> GetAllFamilyFiles()
        {
            // Lists every family, mapped or not; the result is materialized, so later root changes
            // do not alter it.
            return _root.Families.Select(f => new FamilyFileDto(f.Name, f.CatalogUid, f.GroupKey, f.CategoryCode)).ToList();
        }

        public IEnumerable<DetectFamilySymbolDto> GetAllDetectSymbols()
        {
            // Keeps only specs whose family name is mapped, so each gets a known family Id, an
            // exact-name symbol selector and its parameters marked as type parameters.
            return _root.Specs
                .Where(s => _mapping.ContainsKey(s.FamilyName))
                .Select(s => new DetectFamilySymbolDto(
                    s.UID,
                    GetRevitId(s.FamilyName),
                    new FamilySymbolNameEqualSelector(s.SymbolName),
                    s.Parameters.Select(p => p.ToDto(AddMode.FamilySymbol)).ToList()))
                .ToList();
        }

        public IReadOnlyCollection<PlotInstanceDto> GetPlotInstances(string installtionUid)
        {
            // SpaceGUID is compared as exact text, so a GUID differing only in case or braces does
            // not match.
            return ToPlotInstances(_root.Equipments.Where(e => e.SpaceGUID == installtionUid));
        }

        /// <summary>
        /// スペースの無い機器（階に配置するもの）
        /// </summary>
        public IReadOnlyCollection<PlotInstanceDto> GetPlotInstances()
        {
            // Null and empty SpaceGUID both count as having no space.
            return ToPlotInstances(_root.Equipments.Where(e => string.IsNullOrEmpty(e.SpaceGUID)));
        }

        private IReadOnlyCollection<PlotInstanceDto> ToPlotInstances(IEnumerable<BlprEquipment> equipments)
        {
            // Equipment whose spec UID is unmapped is dropped. The group key follows spec, then
            // family by name, and falls back to an empty string when either lookup finds nothing.
            return equipments
                .Where(e => _mapping.ContainsKey(e.SpecUID))
                .Select(e => new PlotInstanceDto(
                    FindFamily(FindSpec(e)?.FamilyName)?.GroupKey ?? string.Empty,
                    GetRevitId(e.SpecUID),
                    e.InstallationType,
                    e.SpaceGUID,
                    e.LevelGUID,
                    e.Parameters.Select(p => p.ToDto(AddMode.FamilyInstance)).ToList()))
                .ToList();
        }

        public IReadOnlyCollection<EqInstanceDto> GetAll()
        {
            // Lists every equipment, mapped or not; a missing spec leaves the symbol and family
            // names empty.
            return _root.Equipments
                .Select(e => (e, spec: FindSpec(e)))
                .Select(x => new EqInstanceDto(x.e.GUID, x.e.MachineNumber, x.e.InstallationType, x.e.SpaceGUID, x.e.LevelGUID,
                    x.e.Name, x.spec?.SymbolName ?? string.Empty, x.spec?.FamilyName ?? string.Empty))
                .ToList();
        }

        /// <summary>
        /// Linear scans where the first match wins, so a repeated UID or family name resolves to
        /// the earliest entry.
        /// </summary>
        private BlprSpec FindSpec(BlprEquipment equipment) => _root.Specs.FirstOrDefault(s => s.UID == equipment.SpecUID);

        private BlprFamily FindFamily(string familyName) => _root.Families.FirstOrDefault(f => f.Name == familyName);
    }
}
