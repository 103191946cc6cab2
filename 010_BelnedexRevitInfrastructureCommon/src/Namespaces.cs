// Namespaces 003 imports without taking anything from them; declared so those using directives resolve.
namespace Belnedex.Revit.Infrastructure.Common { }
namespace Belnedex.Revit.Infrastructure.Common.Mapper { }
namespace Belnedex.Revit.Infrastructure.Common.Services { }
