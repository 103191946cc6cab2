/*
 * Writes a level with building-story flags taken from the floor settings and an elevation measured
 * from the base point.
 */
namespace SyraNex.Features.Output
{
	public class LevelProcess : Level
	{
		public LevelProcess() { }

		public LevelProcess(Autodesk.Revit.DB.Level level)
		{
			ElementBaseProcess.ElementBaseSet(this, level, false);

			var floor = vwmSetFloor.Object.FloorList.FirstOrDefault(x => x._LevelGuids.Exists(y => y[2] == level.UniqueId));
			if(floor != null)
			{
				IsBuildingStory = floor.IsFloor;
				// Only the first entry in the floor's level list can be the ground level; for a
				// floor spanning two levels, the second level gets false.
				if (floor._LevelGuids[0][2] == level.UniqueId)
				{
					IsGroundLevel = floor.IsGroundFloor;
				}
				else
				{
					IsGroundLevel = false;
				}
			}

			//保存時に真オフ座標から標高を求める
			ProjectElevation = PointProcess.FormatLength(level.ProjectElevation - RootProcess.Object.BasePoint.Z);
		}

		public override void Dispose()
		{
			base.Dispose();
		}
	}
}
