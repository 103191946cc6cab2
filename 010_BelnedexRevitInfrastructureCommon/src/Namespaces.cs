// Namespaces 003 imports without taking anything from them; declared so those using directives resolve.
// A namespace reaches another assembly only with a type in it, hence the empty internal classes.
namespace Belnedex.Revit.Infrastructure.Common.Mapper { internal static class Namespace { } }
namespace Belnedex.Revit.Infrastructure.Common.Services { internal static class Namespace { } }
