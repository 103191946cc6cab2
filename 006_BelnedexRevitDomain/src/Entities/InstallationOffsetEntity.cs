/*
 * One offset rule: for an installation type, a base surface and a millimetre distance that
 * DisplayValue formats, e.g. -300 becomes "-300 mm" and 1500 becomes "1,500 mm" with a comma group
 * separator.
 */
namespace Belnedex.Revit.Domain.Entities
{
    public class InstallationOffsetEntity
    {
        public InstallationOffsetEntity(InstallationType installationType, BaseOffset baseSurface, decimal value)
        {
            InstallationType = installationType;
            BaseSurface = baseSurface;
            Value = value;
        }
        public InstallationType InstallationType { get; }

        public BaseOffset BaseSurface { get; set; }

        public decimal Value { get; set; }
        public string DisplayValue => $"{Value:#,0} mm";

        public override string ToString() => Enum.GetName(typeof(InstallationType), InstallationType)!;
    }
}
