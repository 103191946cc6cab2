/*
 * Collects MEP spaces from a Revit document and from every loaded linked document, and unloads and
 * reloads link types. GetSpaces takes the host's spaces through GetSpacesSub, then those of each
 * link instance whose document is loaded. UnloadLinkDocuments unloads each loaded link type once,
 * records its id and path, and adds the path to AddSharedParametersCommand._LinkFileNameList. It
 * skips paths already in that list. LoadLinkDocuments takes the dictionary UnloadLinkDocuments
 * returns and reloads those types.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace PeldaTo {
    public class RevitUtilities {
        public static List<Element> GetSpaces( Document revitDocument ) {
            var spaceList = new List<Element>();
            spaceList.AddRange( GetSpacesSub( revitDocument ) );

            // Only link instances, not link types, are collected, so the RevitLinkInstance cast in
            // the loop holds.
            var linkedElementList = new FilteredElementCollector( revitDocument )
                .OfCategory( BuiltInCategory.OST_RvtLinks )
                .WhereElementIsNotElementType()
                .ToElements();

            foreach( RevitLinkInstance linkedElement in linkedElementList ) {
                var linkDocument = linkedElement.GetLinkDocument();
                // GetLinkDocument gives null for a link that is not loaded, and such links add no
                // spaces.
                if( linkDocument != null ) {
                    spaceList.AddRange( GetSpacesSub( linkDocument ) );
                }
            }

            return spaceList;
        }

        public static List<Element> GetSpacesSub( Document document ) {
            return new FilteredElementCollector( document )
                .OfCategory( BuiltInCategory.OST_MEPSpaces )
                .ToElements().ToList();
        }

        public Dictionary<ElementId, string> UnloadLinkDocuments( Document mainDocument ) {
            var linkTypeList = new Dictionary<ElementId, string>();

            var linkedElementList = new FilteredElementCollector( mainDocument )
                .OfCategory( BuiltInCategory.OST_RvtLinks )
                .WhereElementIsNotElementType()
                .ToElements();

            foreach( RevitLinkInstance linkedElement in linkedElementList ) {
                if( linkedElement.GetLinkDocument() != null ) {
                    var linkTypeId = linkedElement.GetTypeId();
                    // Several instances can share one link type, so the key check unloads each
                    // type only once.
                    if( !linkTypeList.ContainsKey( linkTypeId ) ) {
                        var linkPath = linkedElement.GetLinkDocument().PathName;
                        // The path list is shared through the command class, so a path listed in
                        // an earlier call is not unloaded again.
                        if( !AddSharedParametersCommand._LinkFileNameList.Contains( linkPath ) ) {
                            var linkType = (RevitLinkType)mainDocument.GetElement( linkTypeId );

                            linkTypeList.Add( linkTypeId, linkPath );
                            AddSharedParametersCommand._LinkFileNameList.Add( linkPath );

                            // The path was read before this call, because an unloaded type no
                            // longer has a link document to read it from.
                            linkType.Unload( null );
                        }
                    }
                }
            }

            return linkTypeList;
        }

        /// <summary>
        /// Reloads by id only, so the stored paths are not used here.
        /// </summary>
        public void LoadLinkDocuments( Document mainDocument, Dictionary<ElementId, string> linkTypeList ) {
            foreach( var item in linkTypeList.Keys ) {
                var linkType = (RevitLinkType)mainDocument.GetElement( item );
                linkType.Reload();
            }
        }

    }
}
