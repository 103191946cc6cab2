/*
 * Lets entities expose a read-only key of any type T. Parameters use Guid keys, and unit types use
 * UnitTypeKeys.
 */
namespace PeldaTo
{
    public interface IEntityKey<T>
    {
        T Key { get; }
    }
}
