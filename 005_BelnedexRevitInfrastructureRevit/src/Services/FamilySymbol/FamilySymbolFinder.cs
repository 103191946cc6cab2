/*
 * Builds domain family-symbol entities from a Revit document and caches them by element id. Each
 * entity carries its type parameters plus the family's instance parameters. FindAll rebuilds every
 * symbol of a family and overwrites the cache entries. FindById fills the cache lazily, and
 * FindAny returns a family's first symbol through that cache. FindClosest falls back from a
 * selector match, to a case-insensitive name match, to any symbol; Find accepts only the selector
 * match. Only ClearCache empties the cache.
 */
using Autodesk.Revit.DB;
using Belnedex.Revit.Domain.Entities;
using Belnedex.Revit.Domain.Repositories;
using Belnedex.Revit.Domain.Services.FamilySymbol;
using Belnedex.Revit.Domain.ValueObjects;
using Belnedex.Revit.Infrastructure.Revit.Logics.Extensions;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Belnedex.Revit.Infrastructure.Revit.Services.FamilySymbol
{
    public class FamilySymbolFinder : IFamilySymbolFinder, ICacheClearable
    {
        private readonly Autodesk.Revit.DB.Document _document;
        /// <summary>
        /// The cache is keyed by Revit id. An entry can be null when FindById found no symbol, and
        /// that null stays cached until ClearCache.
        /// </summary>
        private readonly ConcurrentDictionary<DElementId, FamilySymbolEntity> _familySymbolDictionary = new();

        public FamilySymbolFinder(Autodesk.Revit.DB.Document document)
        {
            _document = document;
        }

        public IReadOnlyCollection<FamilySymbolEntity> FindAll(FamilyEntity family)
        {
            var revitFamily = ToRevitFamily(family);
            // Instance parameters are read once per call, and the same parameter objects are added
            // to every symbol's entity.
            var instanceParameters = GetInstanceParameters(revitFamily);

            var symbols = revitFamily.GetFamilySymbolIds()
                .Select(id => _document.GetElement(id) as Autodesk.Revit.DB.FamilySymbol)
                .ToList();

            var domainFamilySymbols = new List<FamilySymbolEntity>();
            foreach (var symbol in symbols)
            {
                var typeParams = symbol.TypeParameterList();
                var entity = new FamilySymbolEntity(symbol.Id.ToDElementId(), symbol.Name, family);
                entity.Parameters.AddRange(typeParams);
                entity.Parameters.AddRange(instanceParameters);
                domainFamilySymbols.Add(entity);
                // Overwrites any cached entry, so FindAll always returns and caches freshly built
                // entities.
                _familySymbolDictionary[entity.RevitId] = entity;
            }

            return new ReadOnlyCollection<FamilySymbolEntity>(domainFamilySymbols);
        }

        public FamilySymbolEntity FindAny(FamilyEntity family)
        {
            var ids = ToRevitFamily(family).GetFamilySymbolIds();
            // A family with no symbols yields null.
            if (!ids.Any())
                return null;

            var srcId = ids.First();
            // GetOrAdd keeps an entity already cached under this id and stores domainFamilySymbol
            // only when none is there.
            var domainFamilySymbol = FindById(srcId.ToDElementId().Value);

            return _familySymbolDictionary.GetOrAdd(srcId.ToDElementId(), domainFamilySymbol);
        }

        public FamilySymbolEntity FindById(long revitId)
        {
            var key = DElementId.Create(revitId);

            // The factory runs only on a cache miss. ConcurrentDictionary may run it more than
            // once for concurrent callers, and a null result is cached as well.
            return _familySymbolDictionary.GetOrAdd(key, id =>
            {
                var rvtSymbol = _document.GetRevitElementByDElementId<Autodesk.Revit.DB.FamilySymbol>(id);
                if (rvtSymbol == null)
                    return null;

                // The family entity is built from the symbol's own Revit family, not supplied by a
                // caller.
                var family = rvtSymbol.Family.ToDomainModel();
                var symbol = new FamilySymbolEntity(rvtSymbol.Id.ToDElementId(), rvtSymbol.Name, family);

                var instanceParams = GetInstanceParameters(rvtSymbol.Family);
                var typeParams = rvtSymbol.TypeParameterList();

                symbol.Parameters.AddRange(typeParams);
                symbol.Parameters.AddRange(instanceParams);

                return symbol;
            });
        }


        private List<DParameter> GetInstanceParameters(Autodesk.Revit.DB.Family revitFamily)
        {
            // Instance parameters are only reachable through the family document opened by
            // EditFamily, so every lookup opens it and closes it again.
            var familyDocument = _document.EditFamily(revitFamily);
            var instanceParams = familyDocument.FamilyManager.Parameters
                .Cast<Autodesk.Revit.DB.FamilyParameter>()
                .Where(p => p.IsInstance)
                .Select(p => p.ToDomainInstParameter())
                .Where(p => p != null)
                .ToList();
            // Closing without saving discards the opened family document and leaves the project
            // unchanged.
            familyDocument.Close(false);

            return instanceParams;
        }

        public FamilySymbolEntity Find(FamilyEntity family, IFamilySymbolEqualSelector selector)
        {
            var symbol = FindClosest(family, selector, out var matchLevel);

            // Name-only and family-only matches are discarded here, so the result is null.
            return matchLevel == MatchLevel.Perfect ? symbol : null;
        }

        public FamilySymbolEntity FindClosest(FamilyEntity family, IFamilySymbolEqualSelector selector, out MatchLevel matchLevel)
        {
            var symbols = FindAll(family);

            // Selector equality is tried first, and the first equal symbol in FindAll's order
            // wins.
            var symbol = symbols.FirstOrDefault(symbol => selector.Equals(symbol));
            if (symbol != null)
            {
                matchLevel = MatchLevel.Perfect;
                return symbol;
            }

            // For the second tier, a selector name "PUMP-A" matches symbol "Pump-A" because case
            // is ignored.
            symbol = symbols.FirstOrDefault(symbol => symbol.Name.Equals(selector.SymbolName, StringComparison.OrdinalIgnoreCase));
            if (symbol != null)
            {
                matchLevel = MatchLevel.NameMatch;
                return symbol;
            }

            // FindAny ignores the selector and returns the family's first symbol id through the
            // cache.
            symbol = FindAny(family);
            if (symbol != null)
            {
                matchLevel = MatchLevel.FamilyTypeOnly;
                return symbol;
            }

            matchLevel = MatchLevel.NotMatch;
            return null;
        }

        private Autodesk.Revit.DB.Family ToRevitFamily(FamilyEntity family)
        {
            // Null-object families are rejected before any document lookup.
            if (family.IsNull)
                throw new ArgumentException("有効でないファミリのドメインモデルが渡されました");

            var revitFamily = _document.GetRevitElementByDElementId<Autodesk.Revit.DB.Family>(family.RevitId);
            if (revitFamily == null)
                throw new InvalidOperationException($"指定されたファミリが見つかりませんでした\r\n {family.Name}\r\n");

            return revitFamily;
        }

        public void ClearCache()
        {
            // Call this after symbols or their parameters change in the document; otherwise
            // FindById and FindAny keep returning the cached entities.
            _familySymbolDictionary.Clear();
        }
    }
}
