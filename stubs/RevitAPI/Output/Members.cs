// Part of the plain stand-in for the Revit API (Autodesk.Revit.DB): additions to the core stand-in for
// members of instances, types and elements that the SyraNex export (003 Features/Output) reads. Each
// member returns what a test or the example put in.
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public partial class FamilyInstance
    {
        public Transform TotalTransform { get; set; } = Transform.Identity;
        public Transform GetTotalTransform() { return TotalTransform; }
        public Architecture.Room FromRoom { get; set; }
        public Architecture.Room ToRoom { get; set; }
    }

    public partial class FamilySymbol
    {
        public FamilyThermalProperties ThermalProperties { get; set; }
        public FamilyThermalProperties GetThermalProperties() { return ThermalProperties; }
    }

    public partial class Element
    {
        /// <summary>Status per phase id as a test sets it; a phase not set gives New.</summary>
        public Dictionary<ElementId, ElementOnPhaseStatus> PhaseStatuses { get; } = new();
        public ElementOnPhaseStatus GetPhaseStatus(ElementId phaseId)
        {
            return PhaseStatuses.TryGetValue(phaseId, out var status) ? status : ElementOnPhaseStatus.New;
        }
    }

    public partial class CurveExtents
    {
        public double GetEndParameter(int index) { return index == 0 ? StartParameter : EndParameter; }
    }
}
