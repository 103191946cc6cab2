/*
 * Activates an inactive family symbol and then regenerates the document so the symbol can be
 * placed; a symbol that is already active is left untouched.
 */
using Autodesk.Revit.DB;

namespace Belnedex.Revit.Infrastructure.Revit.Logics.Helpers;

public static class RevitDocumentHelper
{
  public static void ActivateFamilySymbol(Document document, Autodesk.Revit.DB.FamilySymbol familySymbol)
  {
    if (!familySymbol.IsActive)
    {
      familySymbol.Activate();
      document.Regenerate();
    }
  }
}
