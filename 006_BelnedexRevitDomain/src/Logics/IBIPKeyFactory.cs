/*
 * Builds a BIPKey from a member name string.
 */
using Belnedex.Revit.Domain.ValueObjects;

namespace Belnedex.Revit.Domain.Logics
{
    public interface IBIPKeyFactory
    {
        BIPKey Create(string memberName);
    }
}
