/*
 * Loads the single OptionEntity and saves it back.
 */
using Belnedex.Revit.Domain.Entities;

namespace Belnedex.Revit.Domain.Repositories
{
    public interface IOptionEntityRepository
    {
        OptionEntity Find();

        void Save(OptionEntity option);

    }
}
