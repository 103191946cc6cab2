/*
 * Returns the ParameterDto list for a category code.
 */
using Belnedex.Revit.Domain.Dto;

namespace Belnedex.Revit.Domain.Services.Parameter
{
    public interface IAddFamilyParameterFinder
    {
        IEnumerable<ParameterDto> FindByCategoryCode(int categoryCode);
    }
}
