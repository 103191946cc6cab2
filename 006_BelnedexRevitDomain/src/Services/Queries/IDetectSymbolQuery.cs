/*
 * Lists all DetectFamilySymbolDto records.
 */
using Belnedex.Revit.Domain.Dto;

namespace Belnedex.Revit.Domain.Services.Queries
{
    public interface IDetectSymbolQuery
    {
        IEnumerable<DetectFamilySymbolDto> GetAllDetectSymbols();
    }
}
