/*
 * Returns every ParameterDto this finder provides.
 */
using Belnedex.Revit.Domain.Dto;

namespace Belnedex.Revit.Domain.Services.Parameter
{
    public interface IClearFamilyParameterFinder
    {
        IEnumerable<ParameterDto> FindAll();
    }
}
