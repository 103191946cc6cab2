/*
 * Works out an element's height offset from its installation type, using offset settings read once
 * from the option repository when the calculator is built. Floor-standing types get zero. Other
 * types take their configured millimetre value either as-is from the floor or added to the given
 * ceiling height.
 */
using System.Linq;

using Belnedex.Revit.Domain.Dto;
using Belnedex.Revit.Domain.ValueObjects;
using Belnedex.Revit.Domain.Entities;
using Belnedex.Revit.Domain.Repositories;

namespace Belnedex.Revit.Domain.Services.Location
{
    public class HostOffsetCalculator : IHostOffsetCalculator
    {
        private OptionEntity _optionEntity;

        public HostOffsetCalculator(IOptionEntityRepository repos)
        {
            _optionEntity = repos.Find();
        }

        public Dimension CalculateHostOffset(InstallationType installationType, Dimension ceilingHeight)
        {
            if (installationType == InstallationType.床置) return Dimension.Zero;//床型ならば何もしない。

            // First throws InvalidOperationException when no offset entry exists for this
            // installation type.
            var offsetEntity = _optionEntity.OffsetList.First(x => x.InstallationType == installationType);
            switch (offsetEntity.BaseSurface)
            {
                case BaseOffset.床高:
                    return new(offsetEntity.Value, DimensionUnit.Millimeter);

                case BaseOffset.天井高:
                    return ceilingHeight + new Dimension(offsetEntity.Value, DimensionUnit.Millimeter);//天井高を使う。
                default:
                    {
                        throw new System.ArgumentException("オフセット基準 が想定外の値 " + offsetEntity.BaseSurface.ToString());
                    }
            }

        }
    }
}
