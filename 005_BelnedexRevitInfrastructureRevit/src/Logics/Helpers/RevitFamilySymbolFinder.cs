/*
 * Finds a family symbol in a Revit document by element id, narrowed from long to int; the as-cast
 * yields null for any element that is not a FamilySymbol.
 */
using Autodesk.Revit.DB;

namespace Belnedex.Revit.Infrastructure.Revit.Logics.Helpers
{
    public class RevitFamilySymbolFinder
    {
        private readonly Document _document;

        public RevitFamilySymbolFinder(Document document)
        {
            _document = document;
        }

        public FamilySymbol FindById(long familySymbolId)
        {
            return _document.GetElement(new ElementId((int)familySymbolId)) as FamilySymbol;
        }
    }
}
