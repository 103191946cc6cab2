/*
 * Revit external command that loads a master definition and passes it, with the running
 * application, to AddSharedParametersCommand, which adds shared parameters. The command is offered
 * only when a document is active and the license check passes.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using PeldaTo.Applications;
using System.Web;

namespace SyraNex.Features.AddSharedParameters
{
    /// <summary>
    /// Manual mode means Revit opens no transaction around Execute, so any document change must
    /// start its own.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class cmdAddSharedParameters : IExternalCommand,IExternalCommandAvailability
    {
        /// <summary>
        /// 実行
        /// </summary>
        /// <param name="commandData"></param>
        /// <param name="message"></param>
        /// <param name="elements"></param>
        /// <returns></returns>
        public Autodesk.Revit.UI.Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            // 定義ファイルの読み込み
            var blfrMaster = PeldaTo.Entities.BlfrMaster.Load();

            // 共有パラメータ追加処理実行
            var addSharedParamCommand = new AddSharedParametersCommand(commandData.Application, blfrMaster);
            addSharedParamCommand.Execute();
            
            // Succeeded is returned whenever Execute returns normally; an exception escaping is
            // the only other way out.
            return Autodesk.Revit.UI.Result.Succeeded;
        }

        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            // The null-conditional covers both a null application and no open document, and
            // returning false greys the command out.
            if (applicationData?.ActiveUIDocument == null)
            {
                return false;
            }
            
            return Application.IsLicensed();
        }
    }
}
