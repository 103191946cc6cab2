// Namespaces the files import without taking anything from them; declared so those using directives resolve.
namespace Belnedex.Revit.Infrastructure.Revit { }
namespace Belnedex.Revit.Infrastructure.Revit.Views.Dialogs { }
