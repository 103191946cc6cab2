/*
 * Runs the Revit ribbon command for a manual update check. It stores Revit's main window handle in
 * shared Application state, then delegates to Application.DoUpdateCheck. The button is enabled
 * only while a document is open and the application is licensed.
 */
using System.Windows;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using log4net;
using AlriDex.Common;
using System.Reflection;
using Belnedex.UpdateCheck;
using SyraNex.ViewWindow;
using Application = SyraNex.Application;
using System.Windows.Interop;

namespace SyraNex.Command
{
	/// <summary>
	/// 最新版チェック
	/// </summary>
	[Autodesk.Revit.Attributes.TransactionAttribute(Autodesk.Revit.Attributes.TransactionMode.Manual)]
	public class UpdateCheckCommand : Autodesk.Revit.UI.IExternalCommand, Autodesk.Revit.UI.IExternalCommandAvailability
	{
		private static ILog logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);


		/// <summary>
		/// Execute
		/// </summary>
		/// <param name="commandData"></param>
		/// <param name="message"></param>
		/// <param name="elements"></param>
		/// <returns></returns>
		public Autodesk.Revit.UI.Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
		{
			// The handle is stored before the check so that any dialog DoUpdateCheck opens can be
			// owned by the Revit window.
			Application.MainWindowHandle = commandData.Application.MainWindowHandle;

			logger.Info(LogUtility.GetStartLog("ExternalCommandData:{0} - message:{1} - ElementSet:{2}", commandData, message, elements));
			ExceptionUtility.Try(() =>
			{
				Application.DoUpdateCheck();
			});
			logger.Info(LogUtility.GetEndLog("ExternalCommandData:{0} - message:{1} - ElementSet:{2}", commandData, message, elements));
			// Succeeded is returned even when the check itself fails inside ExceptionUtility.Try.
			return Autodesk.Revit.UI.Result.Succeeded;
		}

		/// <summary>
		/// IsCommandAvailable
		/// </summary>
		/// <param name="applicationData"></param>
		/// <param name="selectedCategories"></param>
		/// <returns></returns>
		public bool IsCommandAvailable(Autodesk.Revit.UI.UIApplication applicationData, CategorySet selectedCategories)
		{
			// Returning false here disables the ribbon button in Revit.
			if (applicationData.ActiveUIDocument == null) { return false; }

			// Unlike the version-info command, this one also requires a valid license.
			return Application.IsLicensed();
		}
	}
}
