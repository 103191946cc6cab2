// Namespaces 003 imports without taking anything from them (no part declares them);
// declared so those using directives resolve.
namespace Belnedex.Revit.Infrastructure.Revit.Views.Dialogs { }
namespace Belnedex.Revit.Infrastructure.Common.Mapper { }
namespace Belnedex.Revit.Infrastructure.Common.Services { }
