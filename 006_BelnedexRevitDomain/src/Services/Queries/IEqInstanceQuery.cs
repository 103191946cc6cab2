/*
 * Returns every EqInstanceDto as a read-only collection.
 */
using Belnedex.Revit.Domain.Dto;

namespace Belnedex.Revit.Domain.Services.Queries
{
    public interface IEqInstanceQuery
    {
        IReadOnlyCollection<EqInstanceDto> GetAll();
    }
}
