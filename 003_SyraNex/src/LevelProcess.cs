/*
 * Exports a level and marks whether it is a building story and whether it is the ground level.
 * Both come from the first vwmSetFloor entry whose level list contains this level's unique id.
 */
using System.Linq;
using Autodesk.Revit.DB;

namespace SyraNex
{
    public class LevelProcess : Level
    {
        public LevelProcess():base()
        {
        }

        public LevelProcess(Autodesk.Revit.DB.Level level)
        {
            ElementBaseProcess.ElementBaseSett(this, level, false);
        

            var floor = vwmSetFloor.Object.FloorList.FirstOrDefault(x =>
                x._LevelGuids.Exists(y => y[2] == level.UniqueId));
            if (floor != null)
            {
                IsBuildingStory = floor.IsFloor;
                // Only the first level listed for a floor inherits its ground flag; any other
                // level is never ground.
                if (floor._LevelGuids[0][2] == level.UniqueId)
                    IsGroundLevel = floor.IsGroundFloor;
                else
                    IsGroundLevel = false;
            }
        }

        public override void Dispose()
        {
            base.Dispose();
        }
    }
}
