/*
 * Builds the export form of Revit elements and decides which elements are exported. Element
 * identity, the element's visible parameters and any materials those parameters reference are
 * copied into an ElementBase. Each material is added once to the shared material list in
 * RootProcess. The protected constructor and ElementBaseSett run the same steps: one fills the new
 * instance, the other fills an ElementBase that is passed in. IsOutput filters by design option
 * and by the shared PhaseIds, which must be set before it is called. The spatial checks compare
 * against the selection held by vwmSelectSpatial.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Mechanical;
using System.Collections.Generic;
using System.Web.Script.Serialization;

namespace SyraNex
{
    /// <summary>
    /// Base for exported elements; derived classes pass their Revit element to the protected
    /// constructor so identity and parameters are filled in one place.
    /// </summary>
    public class ElementBaseProcess : ElementBase
    {
        #region public static 共有データ

        /// <summary>
        /// フェース
        /// </summary>
        [ScriptIgnore]
        public static List<ElementId> PhaseIds { get; set; } = null;

        #endregion

        #region コンストラクタ

        /// <summary>
        ///  コンストラクタ
        /// </summary>
        public ElementBaseProcess() { }

        /// <summary>
        ///     コンストラクタ
        /// </summary>
        /// <param name="element">インスタンス</param>
        /// <param name="outputMaterial">
        ///     true  : 本体側のマテリアルリストに追加する
        ///     false : 本体側のマテリアルリストに追加しない
        /// </param>
        protected ElementBaseProcess( Element element, bool outputMaterial )
        {
            GUID = element.UniqueId;
            ElementID = element.Id.IntegerValue;
            // LinkId is read from the shared RootProcess state when the object is built, so it
            // tags the element with whichever document is current at that moment.
            LinkId = RootProcess.Object.DocumentId;

            // Only parameters named in the output definition for this type are looked up; one the
            // element lacks comes back null and is skipped.
            foreach( var defparam in Output.GetParameters( this ) )
            {
                var param = Output.Getparameter( element, defparam );
                if( param == null )
                {
                    continue;
                }

                bool isVisible = false;
                // A definition that is neither internal nor external leaves isVisible false, so
                // such parameters are dropped along with hidden ones.
                switch( param.Definition )
                {
                    case InternalDefinition id: isVisible = id.Visible; break;
                    case ExternalDefinition ed: isVisible = ed.Visible; break;
                }
                if( !isVisible )
                {
                    continue;
                }


                Parameters.Add( new ParameterProcess( param ) );

                // 本体側のマテリアル保管リストに追加する
                if( outputMaterial && param.Definition.GetDataType() == ParameterTypeId.MaterialIdParam )
                {
                    // The as cast yields null when the id does not resolve to a Material, and that
                    // case adds nothing.
                    Autodesk.Revit.DB.Material m = RootProcess.Object.Document.GetElement( param.AsElementId() ) as Autodesk.Revit.DB.Material;
                    // Materials are deduplicated by UniqueId, so two walls sharing one material
                    // add a single MaterialProcess.
                    if( m != null && !RootProcess.Object.Materials.Exists( x => x.GUID == m.UniqueId ) )
                    {
                        RootProcess.Object.Materials.Add( new MaterialProcess( m ) );
                    }
                }
            }
        }

        #endregion

        #region public static 機能

        /// <summary>
        ///     キーエレメントの場合の共通設定
        /// </summary>
        /// <param name="elementBase">設定先エレメント</param>
        /// <param name="element">設定元エレメント</param>
        /// <param name="outputMaterial">
        ///     true  : 本体側のマテリアルリストに追加する
        ///     false : 本体側のマテリアルリストに追加しない
        /// </param>
        public static void ElementBaseSett( ElementBase elementBase, Element element, bool outputMaterial )
        {
            // Same steps as the constructor, applied to an existing ElementBase; keep both bodies
            // in step when changing either.
            elementBase.GUID = element.UniqueId;
            elementBase.ElementID = element.Id.IntegerValue;
            elementBase.LinkId = RootProcess.Object.DocumentId;

            foreach( var defparam in Output.GetParameters( elementBase ) )
            {
                var param = Output.Getparameter( element, defparam );
                if( param == null )
                {
                    continue;
                }

                bool isVisible = false;
                switch( param.Definition )
                {
                    case InternalDefinition id: isVisible = id.Visible; break;
                    case ExternalDefinition ed: isVisible = ed.Visible; break;
                }
                if( !isVisible )
                {
                    continue;
                }

                elementBase.Parameters.Add( new ParameterProcess( param ) );

                // 本体側のマテリアル保管リストに追加する
                if( outputMaterial && param.Definition.GetDataType() == ParameterTypeId.MaterialIdParam )
                {
                    Autodesk.Revit.DB.Material m = RootProcess.Object.Document.GetElement( param.AsElementId() ) as Autodesk.Revit.DB.Material;
                    if( m != null && !RootProcess.Object.Materials.Exists( x => x.GUID == m.UniqueId ) )
                    {
                        RootProcess.Object.Materials.Add( new MaterialProcess( m ) );
                    }
                }
            }
        }

        /// <summary>
        /// 出力チェック
        /// </summary>
        /// <param name="element">インスタンス</param>
        /// <returns>
        /// true  : 出力
        /// false : 出力しない
        /// </returns>
        public static bool IsOutput( Element element )
        {
            bool ret = false;

            // オプションフェース
            DesignOption opFase = element.DesignOption;
            // An element outside any design option passes. One in an option registered in
            // DesignOptions takes that option's stored flag. One in an unregistered option passes.
            if( opFase != null )
            {
                if( RootProcess.Object.DesignOptions.ContainsKey( opFase.Id ) )
                {
                    ret = RootProcess.Object.DesignOptions[ opFase.Id ];
                }
                else
                {
                    ret = true;
                }
            }
            else
            {
                ret = true;
            }

            if( ret )
            {
                // Second stage: the element is exported if any phase in PhaseIds gives a status
                // other than Past or Future, for example New or Existing, and the loop stops at
                // the first such phase. An empty PhaseIds gives false.
                ret = false;
                foreach( var id in PhaseIds )
                {
                    switch( element.GetPhaseStatus( id ) )
                    {
                        case ElementOnPhaseStatus.Past:
                        case ElementOnPhaseStatus.Future:
                            break;
                        default:
                            ret = true;
                            break;
                    }
                    if( ret )
                    {
                        break;
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// 空間オブジェクトのASの出力チェック
        /// </summary>
        /// <param name="space">空間オブジェクト</param>
        /// <returns>
        /// true  : 出力
        /// false : 出力しない
        /// </returns>
        public static bool IsOutputSpatial( Autodesk.Revit.DB.Mechanical.Space space )
        {
            // The space argument is not inspected; every space is exported when the selected
            // scheme is one of the two space entries, and none otherwise.
            bool ret = false;

            // 選択されているAreaスキーマの確認
            if( vwmSelectSpatial.Object.GetSelectedAreaScheme() == "Spaces" ||
                vwmSelectSpatial.Object.GetSelectedAreaScheme() == "Spaces_NoParameter" )
            {
                ret = true;
            }

            return ret;
        }
        /// <summary>
        /// エリアオブジェクトの出力チェック
        /// </summary>
        /// <param name="area">エリアオブジェクト</param>
        /// <returns>
        /// true  : 出力
        /// false : 出力しない
        /// </returns>
        public static bool IsOutputSpatial( Autodesk.Revit.DB.Area area )
        {
            // An area is exported only when the current document's path equals the selected
            // document path and its scheme's UniqueId equals the selected scheme. Areas from other
            // documents or schemes are dropped.
            bool ret = false;

            // 選択したドキュメントのパスか
            // 選択したエリアスキーマか
            if( RootProcess.Object.Document.PathName == vwmSelectSpatial.Object.GetSelectedDocumentPath() &&
                vwmSelectSpatial.Object.GetSelectedAreaScheme() == area.AreaScheme.UniqueId )
            {
                ret = true;
            }

            return ret;
        }

        #endregion

        #region public override 定義関数

        /// <summary>
        /// インスタンスの破棄
        /// </summary>
        public override void Dispose()
        {
            // Parameters becomes null after clearing, so nothing may add parameters to this
            // instance after Dispose.
            Output.ClearList( Parameters );
            Parameters = null;
        }

        #endregion
    }
}
