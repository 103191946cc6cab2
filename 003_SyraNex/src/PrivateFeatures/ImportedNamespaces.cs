// A namespace UpdateFamiliesCommand imports without taking anything from it (no part declares it);
// declared so that using directive resolves.
namespace Belnedex.Revit.Infrastructure.Revit.Views.Dialogs { }
