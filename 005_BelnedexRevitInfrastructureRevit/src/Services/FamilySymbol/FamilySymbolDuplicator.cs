/*
 * Creates a new type from an existing family symbol under a requested name. When that name is
 * already used in the family, it adds a numeric suffix. It returns a domain entity for the copy
 * carrying the copy's type parameters. IsSymbolNameTaken drives the retry loop by checking the
 * names of the family's existing symbols.
 */
using Autodesk.Revit.DB;
using Belnedex.Revit.Domain.Entities;
using Belnedex.Revit.Domain.Services.FamilySymbol;
using Belnedex.Revit.Infrastructure.Revit.Logics.Extensions;
using System;

namespace Belnedex.Revit.Infrastructure.Revit.Services.FamilySymbol
{
    public class FamilySymbolDuplicator : IFamilySymbolDuplicator
    {
        private readonly Document _document;

        public FamilySymbolDuplicator(Document document)
        {
            _document = document;
        }

        public FamilySymbolEntity Duplicate(FamilySymbolEntity baseFamilySymbol, string newSymbolName)
        {
            // A blank or whitespace-only name is rejected with ArgumentNullException even when it
            // is not null.
            if (string.IsNullOrWhiteSpace(newSymbolName))
                throw new ArgumentNullException(nameof(newSymbolName));

            var baseFamily = _document.GetRevitElementByDElementId<Autodesk.Revit.DB.Family>(baseFamilySymbol.Family.RevitId);
            var baseRvtSymbol = _document.GetRevitElementByDElementId<Autodesk.Revit.DB.FamilySymbol>(baseFamilySymbol.RevitId);
            if (baseFamily == null || baseRvtSymbol == null)
                throw new InvalidOperationException("ファミリシンボルが取得できません。");

            Autodesk.Revit.DB.FamilySymbol duplicatedRvtSymbol;
            int serial = 0;
            // Requesting the base symbol's own name starts at suffix 1; for example, base "Pump"
            // requested as "Pump" first tries "Pump_1".
            if (newSymbolName == baseRvtSymbol.Name) //初回はシリアル1を付ける
            {
                serial++;
            }
            // Loops until Duplicate accepts a name; each name already used in the family bumps the suffix, e.g.
            // "Pump" taken tries "Pump_1", then "Pump_2". A name rejected for another reason, or any
            // other exception, leaves the loop and propagates.
            while (true)
            {
                var symbolName = serial > 0 ? $"{newSymbolName}_{serial}" : newSymbolName;
                try
                {
                    duplicatedRvtSymbol = baseRvtSymbol.Duplicate(symbolName) as Autodesk.Revit.DB.FamilySymbol;
                    if (duplicatedRvtSymbol != null)
                        break;
                }
                catch (Autodesk.Revit.Exceptions.ArgumentException)
                {
                    if (!IsSymbolNameTaken(baseFamily, symbolName))
                        throw;
                    serial++;
                }
            }

            // The copy's name is read back from Revit, so the entity holds the suffixed name
            // actually used, and the entity keeps the base symbol's family entity.
            var duplicatedFamilySymbol = new FamilySymbolEntity(duplicatedRvtSymbol.Id.ToDElementId(), duplicatedRvtSymbol.Name, baseFamilySymbol.Family);
            // Only type parameters are attached here, whereas FamilySymbolFinder also adds the
            // family's instance parameters.
            duplicatedFamilySymbol.Parameters.AddRange(duplicatedRvtSymbol.TypeParameterList());

            return duplicatedFamilySymbol;
        }

        private bool IsSymbolNameTaken(Autodesk.Revit.DB.Family family, string name)
        {
            foreach (var id in family.GetFamilySymbolIds())
            {
                // Names are compared with exact, case-sensitive equality, and an id that resolves
                // to no element counts as no match.
                if (_document.GetElement(id)?.Name == name)
                    return true;
            }
            return false;
        }
    }
}
