/*
 * Computes a host offset Dimension from an installation type and a ceiling height.
 */
using Belnedex.Revit.Domain.Entities;
using Belnedex.Revit.Domain.ValueObjects;

namespace Belnedex.Revit.Domain.Services.Location
{
    public interface IHostOffsetCalculator
    {
        Dimension CalculateHostOffset(InstallationType installationType, Dimension ceilingHeight);
    }
}
