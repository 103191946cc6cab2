// Part of the plain stand-in for the Revit API (the host program's assemblies), not the real API.
// MEP namespaces the suite imports: only what it names.
namespace Autodesk.Revit.DB.Electrical
{
    public enum ElectricalSystemType { UndefinedSystemType = 0, Data = 1, PowerCircuit = 2, Telephone = 3, Security = 4, FireAlarm = 5, NurseCall = 6, Controls = 7, Communication = 8, PowerBalanced = 9, PowerUnBalanced = 10 }
}

namespace Autodesk.Revit.DB.Plumbing
{
    public enum PipeSystemType { UndefinedSystemType = 0, SupplyHydronic = 7, ReturnHydronic = 8, DomesticHotWater = 16, DomesticColdWater = 17, Sanitary = 18, OtherPipe = 20 }
}
