/*
 * Declares a class with only an empty constructor; it holds no state and does no work.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Mechanical;
using SyraNex.Models;
using Belnedex;
using ComponentManager = Belnedex.ComponentManager;

namespace SyraNex
{
    /// <summary>
    /// 標準階登録プロセスクラス
    /// </summary>
    public class TtypicalFloorProcess
    {
        public TtypicalFloorProcess()
        {
            
        }
    }

}
