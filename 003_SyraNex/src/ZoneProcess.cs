/*
 * Exports a zone as base element data plus the UniqueIds of its spaces. Dispose nulls each entry,
 * then empties and drops the list before calling the base dispose.
 */
using Autodesk.Revit.DB.Mechanical;
using SyraNex.RevitAnalysis;

namespace SyraNex
{
    public class ZoneProcess : Zone
    {
        public ZoneProcess():base()
        {
        }

        public ZoneProcess(Autodesk.Revit.DB.Mechanical.Zone zone)
        {
            ElementBaseProcess.ElementBaseSett(this, zone, false);
            
            foreach (Autodesk.Revit.DB.Mechanical.Space space in zone.Spaces) Spaces.Add(space.UniqueId);
        }

        public override void Dispose()
        {
            for (var i = 0; i < Spaces.Count; i++)
            {
                Spaces[i] = null;
            }
            Spaces.Clear();
            Spaces = null;
            base.Dispose();
        }
    }
}
