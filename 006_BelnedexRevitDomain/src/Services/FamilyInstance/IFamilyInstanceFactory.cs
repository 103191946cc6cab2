/*
 * Turns a FamilySymbolPlotGroup into a list of FamilyInstanceEntity objects.
 */
using Belnedex.Revit.Domain.Entities;

namespace Belnedex.Revit.Domain.Services.FamilyInstance
{
    public interface IFamilyInstanceFactory
    {
        IList<FamilyInstanceEntity> Create(FamilySymbolPlotGroup plotGroup);
    }
}
