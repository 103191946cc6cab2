/*
 * Exports a grid as base element data plus a location built from its curve; Dispose releases the
 * location after the base.
 */
using Autodesk.Revit.DB;

namespace SyraNex
{
    public class GridProcess : Grid
    {
        public GridProcess():base()
        {
        }

        public GridProcess(Autodesk.Revit.DB.Grid grid)
        {
            ElementBaseProcess.ElementBaseSett(this, grid, false);
            Location = new LocationProcess(grid.Curve);
        }

        public override void Dispose()
        {
            base.Dispose();
            ((LocationProcess)Location).Dispose();
            Location = null;
        }
    }
}
