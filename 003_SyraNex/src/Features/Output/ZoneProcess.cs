/*
 * Exports a Revit MEP zone as its element base data plus the unique ids of the spaces it contains.
 * Dispose nulls and clears that id list before the base class.
 */
namespace SyraNex.Features.Output
{
    public class ZoneProcess: Zone
    {
        /// <summary>
        /// ダミーコンストラクタ
        /// </summary>
        public ZoneProcess()
        {
        }
        public ZoneProcess(Autodesk.Revit.DB.Mechanical.Zone zone)
        {
            ElementBaseProcess.ElementBaseSet(this, zone, false);
            foreach (var space in zone.Spaces)
            {
                // Each space is cast to Element only to read its UniqueId.
                Spaces.Add(((Autodesk.Revit.DB.Element)space).UniqueId);
            }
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
