/*
 * Names three relation modes: one-way, one-time and two-way.
 */
namespace AlriDex.Common
{
    public enum RelationMode
    {
        OneWay,
        OneTime,
        TowWay,
    }
}
