// Part of the plain stand-in for the Revit API (the host program's assemblies), not the real API.
// MEP namespaces the suite imports: only what it names (an imported namespace needs one type).
namespace Autodesk.Revit.DB.Electrical
{
    public enum ElectricalSystemType { UndefinedSystemType = 0 }
}
