/*
 * Visitor with one overload for each parameter kind, DBuiltInParameter and DSharedParameter.
 */
using Belnedex.Revit.Domain.Entities;

namespace Belnedex.Revit.Domain.Services.Parameter
{
    public interface IParameterVisitor
    {
        void Visit(DBuiltInParameter parameter);

        void Visit(DSharedParameter parameter);
    }
}
