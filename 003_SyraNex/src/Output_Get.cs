/*
 * Runs the export over the documents Output has registered. GetWallsColumns and GetRoomsSpaces
 * hand each document to an analysis object together with its link transform, using the identity
 * transform for the host's null entry. Execute first builds the wall and column analysis and can
 * change a column parameter in the host inside a transaction that is rolled back after RootProcess
 * has run. It then merges the temporary per-class files through MargeFile, completes the root
 * object with metadata and floor settings, and writes it as JSON. Temporary files listed in
 * OutputFiles are deleted at the end whether or not the run was cancelled.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Belnedex;
using SyraNex.RevitAnalysis;
using ElreTor;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Script.Serialization;
using System.Windows;
using System.Windows.Controls;
using static SyraNex.BLoopHelper;
using static SyraNex.SystemModels;

namespace SyraNex
{
    public partial class Output
    {
        /// <summary>
        /// Replaces any earlier Analysis on each call, so its results reflect only this pass over
        /// TransformDatas.
        /// </summary>
        public void GetWallsColumns()
        {
            Analysis = new Analysis();

            foreach (Document document in TransformDatas.Keys)
            {
                Transform transform = TransformDatas[document];
                // Null marks the host document, whose elements are already in host coordinates, so
                // the identity transform is used.
                if (null == transform) transform = Transform.Identity;

                Analysis.GetWallsColumns(document, transform);
            }
        }

        /// <summary>
        /// Returns true as soon as one document's analysis reports true, leaving later documents
        /// unprocessed. Returns false only when every document reports false or there are none.
        /// </summary>
        public bool GetRoomsSpaces()
        {

            PositionAnalysis = new PositionAnalysis();
            foreach (Document document in TransformDatas.Keys)
            {
                Transform transform = TransformDatas[document];
                if (null == transform) transform = Transform.Identity;

                if (PositionAnalysis.GetRoomsSpaces(document, transform))
                {
                    return true;
                }
            }
            return false;

        }


        /// <summary>
        /// Returns true only when RootProcess was not cancelled and the merged JSON was written to
        /// fileName.
        /// </summary>
        public bool Execute(string fileName)
        {

            bool ret = false;

            // 床面積を求める。
            GetWallsColumns();

            Output.FileName = fileName;
            // OutputFiles is reset before RootProcess runs, so MargeFile and the cleanup below see
            // only the temporary files recorded through FileOut in this run.
            OutputFiles = new List<KeyValuePair<string, string>>();
            List<Transaction> trans = new List<Transaction>();

            // Only the host document (the null transform) is edited, because linked documents
            // cannot be modified from the host. Without a Column section there are no columns to edit.
            if ("true" == SystemData.ConfigParam("IgnoreColumn"))
            {
                // リンクドキュメント以外の柱のパラメータを一時的に変更する
                foreach (KeyValuePair<Document, Transform> doc in TransformDatas)
                {
                    // These transactions are started but never committed; they are kept in trans
                    // and rolled back after the export.
                    if (null == doc.Value)
                    {
                        Transaction t = new Transaction(doc.Key);
                        t.Start("B-LOOP for Revit Output");
                        foreach (Element e in DocumentDatas[doc.Key].TryGetValue(typeof(Column), out ICollection<Element> columns) ? columns : new List<Element>())
                        {
                            FamilyInstance fi = (FamilyInstance)e;
                            // Any column whose STRUCTURAL_SLANTED_COLUMN_CUT_BACK equals 1 is set
                            // to 0 inside the open transaction; columns without the parameter are
                            // skipped.
                            Parameter p = fi.get_Parameter(BuiltInParameter.STRUCTURAL_SLANTED_COLUMN_CUT_BACK);
                            if (null != p && 1 == p.AsInteger())
                            {
                                p.Set(0);
                            }
                        }
                        trans.Add(t);
                    }
                }

                foreach (KeyValuePair<Document, Transform> doc in TransformDatas)
                {
                    if (null == doc.Value)
                    {
                        // Regenerating makes the changed parameter take effect on the geometry
                        // before RootProcess reads the model.
                        doc.Key.Regenerate();
                    }
                }
            }

            // RootProcess does its work in its constructor while the temporary column changes are
            // still applied. Its Cancel flag and metadata are read afterwards.
            RootProcess process = new RootProcess(VwmOutput, DocumentDatas, TransformDatas, DocumentDesignOptions, ParameterListVersion);

            // 変更したパラメータを戻す為にキャンセルする
            foreach (Transaction t in trans)
            {
                // Rolling back restores the original column parameter values, so this export
                // leaves the host document unchanged.
                t.RollBack();
                t.Dispose();
            }

            if (!process.Cancel)
            {
                // MargeFile reads the temporary files, so it must run before they are deleted at
                // the end of this method.
                Root dataRoot = MargeFile();

                dataRoot.Units = process.Units;
                dataRoot.OriginalApplicationName = process.OriginalApplicationName;
                dataRoot.OriginalApplicationVersion = process.OriginalApplicationVersion;
                dataRoot.ApplicationName = process.ApplicationName;
                dataRoot.ApplicationVersion = process.ApplicationVersion;
                dataRoot.FormatVersion = process.FormatVersion;
                dataRoot.ParameterListVersion = process.ParameterListVersion;
                dataRoot.Date = process.Date;
                // The boundary setting is stored as 3 when BoundaryCore is set and as 1 otherwise.
                dataRoot.RoomBoundaryLocation = vwmSetBoundary.Object.BoundaryCore ? 3 : 1;

                dataRoot.authorities = ElreTor.CustumAuthority.Authority;

                Dictionary<Level, bool> levels = new Dictionary<Level, bool>();
                foreach (Level level in dataRoot.Levels)
                {
                    // A level counts as selected when a floor list item lists its GUID in one of
                    // its level entries and that item's selected name key is the same GUID.
                    FloorListItem listItem = vwmSetFloor.Object.FloorList.FirstOrDefault(x => x._LevelGuids.Exists(y => y[2] == level.GUID));
                    levels.Add(level, null != listItem && listItem.SelectedName.Key == level.GUID);
                }
                // Selected levels come first, then the others, each group sorted by GUID. For
                // example, GUIDs b, a, c with only c selected are written as c, a, b.
                List<Level> levelList = levels.Where(x => x.Value).Select(x => x.Key).OrderBy(x => x.GUID).ToList();
                levelList.AddRange(levels.Where(x => !x.Value).Select(x => x.Key).OrderBy(x => x.GUID).ToList());

                dataRoot.Levels = levelList;
                dataRoot.Materials = dataRoot.Materials.OrderBy(x => x.GUID).ToList();

                // Typical floors are written unless the IgnoreTypical setting is the string true.
                if ("true" != SystemData.ConfigParam("IgnoreTypical"))
                {
                    foreach (FloorListItem listItem in VwmOutput.FloorCtr.FloorList)
                    {
                        if (listItem.IsBaseFloor)
                        {
                            TypicalFloor typicalFloor = new TypicalFloor();
                            typicalFloor.GUID = listItem.SelectedName.Key;
                            // Each base floor becomes a typical floor whose common floors are all
                            // list items whose selected base floor key equals the base floor's
                            // selected name key.
                            typicalFloor.CommonFloors = VwmOutput.FloorCtr.FloorList.Where(x => x.SelectedBaseFloor.Key == listItem.SelectedName.Key).Select(x => x.SelectedName.Key).ToList();
                            dataRoot.TypicalFloors.Add(typicalFloor);
                        }
                    }
                }
                dataRoot.CopyFittings = VwmOutput.FloorCtr.FittingCopy;

                JavaScriptSerializer javaScriptSerializer = new JavaScriptSerializer();
                // Raising MaxJsonLength to int.MaxValue keeps JavaScriptSerializer from throwing
                // on large output, since its default length limit is much smaller.
                javaScriptSerializer.MaxJsonLength = int.MaxValue;
                string jsonOut = javaScriptSerializer.Serialize(dataRoot);

                System.IO.File.WriteAllText(fileName, jsonOut);
                ret = true;
            }

            // Temporary files are removed even when the process was cancelled, because this
            // cleanup does not depend on ret.
            foreach (string tmp in OutputFiles.Select(x => x.Key))
            {
                System.IO.File.Delete(tmp);
            }
            return ret;
        }

    }
}
