namespace Belnedex.Revit.Domain.Entities
{
    /// <summary>
    /// Value kinds a domain parameter may hold.
    /// </summary>
    public enum DomainParamDataType
    {
        Unknown,
        Text,
        Number,
        Capacity,
        Dimension,
        FlowVolume,
        Frequency,
        Percent,
        Voltage,
        Weight,
        Celsius
    }
}
