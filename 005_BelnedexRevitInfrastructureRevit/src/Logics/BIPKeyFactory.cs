/*
 * Builds a BIPKey from a BuiltInParameter member name, storing the enum's numeric value as a long.
 */
using Belnedex.Revit.Domain.Logics;
using Belnedex.Revit.Domain.ValueObjects;
using System;

namespace Belnedex.Revit.Infrastructure.Revit.Logics
{
  public sealed class BIPKeyFactory : IBIPKeyFactory
  {
    public BIPKey Create(string memberName)
    {
      if (string.IsNullOrEmpty(memberName))
      {
        throw new ArgumentException($"{nameof(memberName)}は空にできません。", nameof(memberName));
      }

      // Enum.Parse throws when the name is not a BuiltInParameter member, and the match is
      // case-sensitive.
      return new BIPKey((long)(Autodesk.Revit.DB.BuiltInParameter)Enum.Parse(typeof(Autodesk.Revit.DB.BuiltInParameter), memberName));
    }
  }
}
