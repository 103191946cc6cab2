/*
 * Writes a grid's common element data and its curve as a location, which LocationProcess
 * transforms and tessellates.
 */
namespace SyraNex.Features.Output
{
	public class GridProcess : Grid
	{
		public GridProcess() { }

		public GridProcess(Autodesk.Revit.DB.Grid grid)
		{
			ElementBaseProcess.ElementBaseSet(this, grid, false);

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
