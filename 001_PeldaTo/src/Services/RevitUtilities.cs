/*
 * Collects MEP spaces from a document and its loaded links, and unloads and reloads linked Revit
 * models. UnloadLinkDocuments returns a map keyed by link type id. LoadLinkDocuments then reloads
 * each type listed in that map.
 */
using Autodesk.Revit.DB;
using System.Collections.Generic;
using System.Linq;
using PeldaTo.Logics.Constants;
using PeldaTo.Logics.Helpers;

namespace PeldaTo.Services
{
    public class RevitUtilities
    {
        /// <summary>
        /// ドキュメント内のスペースと、ドキュメント内部のリンクドキュメントのスペースを取得する
        /// </summary>
        /// <param name="document">ドキュメント</param>
        public static List<Element> GetSpacesIncludeLinkedDocs(Document document)
        {
            // ToList copies the collector's result so that linked spaces can be appended to it.
            var spaces = GetSpaces(document).ToList();
            foreach (var element in GetLinkDocumentsOf(document))
            {
                var linkedDoc = ((RevitLinkInstance)element).GetLinkDocument();
                // Links whose model is not loaded return null and add no spaces.
                if (linkedDoc != null)
                    spaces.AddRange(GetSpaces(linkedDoc));
            }
            return spaces;
        }

        /// <summary>
        /// リンクドキュメントのロードを解除する
        /// </summary>
        /// <param name="mainDocument">ホストドキュメント</param>
        /// <returns>解除したリンクのDictionary（key:elementTypeId、Value:パス名）</returns>
        public static Dictionary<ElementId, string> UnloadLinkDocuments(Document mainDocument)
        {
            var linkInstances = GetLinkDocumentsOf(mainDocument);
            Dictionary<ElementId, string> linkTypeList = new Dictionary<ElementId, string>();

            foreach (RevitLinkInstance linkInstance in linkInstances)
            {
                if (linkInstance.GetLinkDocument() != null)
                {
                    var id = linkInstance.GetTypeId();
                    // Several instances can share one link type, so the dictionary makes each type
                    // unload only once. Other instances of a type that is already unloaded are
                    // passed over.
                    if (!linkTypeList.ContainsKey(id))
                    {
                        // The path is read before Unload, while the link document is still
                        // available.
                        string linkInstancePath = linkInstance.GetLinkDocument().PathName;
                        ((RevitLinkType)mainDocument.GetElement(id)).Unload(null);
                        linkTypeList.Add(id, linkInstancePath);
                    }
                }
            }
            return linkTypeList;
        }

        /// <summary>
        /// リンクドキュメントのロードを復元する
        /// </summary>
        /// <param name="mainDocument">ホストドキュメント</param>
        /// <param name="linkTypeList">ロードの解除の際に保存したDictionary</param>
        public static void LoadLinkDocuments(Document mainDocument, Dictionary<ElementId, string> linkTypeList)
        {
            // Only the keys are used; the stored paths are not read here.
            foreach (var id in linkTypeList.Keys)
            {
                ((RevitLinkType)mainDocument.GetElement(id)).Reload();
            }
        }

        /// <summary>
        /// ドキュメントのスペースを全て取得する
        /// </summary>
        /// <param name="document">ドキュメント</param>
        /// <returns>スペースのリスト</returns>
        public static IList<Element> GetSpaces(Document document)
        {
            return new FilteredElementCollector(document)
                .OfCategory(BuiltInCategory.OST_MEPSpaces)
                .ToElements();
        }

        /// <summary>
        /// ドキュメント内部のリンクドキュメントを全て取得する
        /// </summary>
        /// <param name="document">ドキュメント</param>
        /// <returns>リンクドキュメントのリスト</returns>
        public static IList<Element> GetLinkDocumentsOf(Document document)
        {
            // WhereElementIsNotElementType keeps only link instances, which callers cast to
            // RevitLinkInstance. GetSpaces has no such filter.
            return new FilteredElementCollector(document)
                .OfCategory(BuiltInCategory.OST_RvtLinks)
                .WhereElementIsNotElementType()
                .ToElements();
        }
    }
}
