/*
 * Lists all FamilyFileDto records.
 */
using Belnedex.Revit.Domain.Dto;

namespace Belnedex.Revit.Domain.Services.Queries
{
    public interface IFamilyFileQuery
    {
        IEnumerable<FamilyFileDto> GetAllFamilyFiles();
    }
}
