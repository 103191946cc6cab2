/*
 * Looks up Revit families in one document, either by name through a collector scan or by element
 * id through an extension lookup.
 */
using Autodesk.Revit.DB;
using Belnedex.Revit.Domain.ValueObjects;
using Belnedex.Revit.Infrastructure.Revit.Logics.Extensions;
using System;
using System.Linq;

namespace Belnedex.Revit.Infrastructure.Revit.Logics.Helpers;

public class RevitFamilyFinder
{
  private readonly Document _document;

  public RevitFamilyFinder(Document document)
  {
    _document = document;
  }

  /// <summary>
  /// Scans every Family element and returns the first whose name matches while ignoring case, or
  /// null when none does.
  /// </summary>
  public Autodesk.Revit.DB.Family? FindByName(string familyName)
  {
    return new FilteredElementCollector(_document)
        .OfClass(typeof(Autodesk.Revit.DB.Family))
        .Cast<Autodesk.Revit.DB.Family>()
        .FirstOrDefault(f => f.Name.Equals(familyName, StringComparison.OrdinalIgnoreCase));
  }

  /// <summary>
  /// Returns the family with the id, or null when the id is no family.
  /// </summary>
  public Autodesk.Revit.DB.Family? FindById(DElementId familyId)
  {
    return _document.GetRevitElementByDElementId<Autodesk.Revit.DB.Family>(familyId);
  }
}
