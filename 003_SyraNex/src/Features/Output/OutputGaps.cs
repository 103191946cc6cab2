// Namespaces and the static class that the Output files import and nothing else holds.
namespace BelnedexLic { }
namespace SyraNex.vwmCommon { }
namespace SyraNex.DocumentOutput { }
namespace SyraNex.PropertySetJson { }
namespace PeldaTo.GlobalParameters { }
namespace SyraNex.Features.Update
{
    public static class Common { }
}
