/*
 * Installation types with fixed numeric values 0 to 5; None is 0 and therefore the default.
 */
namespace Belnedex.Revit.Domain.Entities
{
    public enum InstallationType
    {
        None = 0, 天埋 = 1, 床置 = 2, 壁付 = 3, 天吊 = 4, その他 = 5
    }
}
