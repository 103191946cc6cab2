// Namespaces the files import without taking anything from them; declared so those using
// directives resolve.
namespace Belnedex.Revit.Domain.Services.IO { }
namespace Belnedex.Revit.Domain.Community { }
namespace Belnedex.Revit.Domain.Mappings { }
