/*
 * Kinds of value a domain parameter may hold; Unknown is declared first, so it is the default.
 */
namespace Belnedex.Revit.Domain.Entities
{
    public enum DomainParamDataType
    {
        Unknown,
        String,
        Number,
        Capacity,
        Dimension,
        FlowVolume,
        Frequency,
        Percent,
        Voltage,
        Weight,
        Temperature
    }
}
