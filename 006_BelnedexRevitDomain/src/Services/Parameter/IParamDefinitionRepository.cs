/*
 * Looks up the Definition that matches a ParameterDto.
 */
using Belnedex.Revit.Domain.Dto;
using Belnedex.Revit.Domain.Entities;

namespace Belnedex.Revit.Domain.Services.Parameter
{
    public interface IParamDefinitionRepository
    {
        Definition Find(ParameterDto dto);
    }
}
