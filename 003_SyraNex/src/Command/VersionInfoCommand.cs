/*
 * Shows the version information dialog from the Revit ribbon. It binds a fresh
 * VersionInfoViewModel to a new VersionInfoView and displays the dialog modally, owned by Revit's
 * main window. The command is available whenever a document is open, whether or not a license is
 * active.
 */
using System.Reflection;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using log4net;
using AlriDex.Common;
using SyraNex.View;
using SyraNex.ViewModel;
using Autodesk.Revit.UI.Selection;

namespace SyraNex.Command
{
	/// <summary>
	/// バージョン情報
	/// </summary>
	[Autodesk.Revit.Attributes.TransactionAttribute(Autodesk.Revit.Attributes.TransactionMode.Manual)]
	public class VersionInfoCommand : Autodesk.Revit.UI.IExternalCommand, Autodesk.Revit.UI.IExternalCommandAvailability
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
			ExceptionUtility.Try(() =>
			{
				// A new view and view model are created on every invocation, so no dialog state
				// carries over between runs.
				var dlg = new VersionInfoView();
				var vm = new VersionInfoViewModel();
				dlg.DataContext = vm;
				// WindowInteropHelper makes the native Revit window the owner of this WPF dialog,
				// keeping the dialog above Revit while it is open.
				var wih = new System.Windows.Interop.WindowInteropHelper(dlg);
				wih.Owner = commandData.Application.MainWindowHandle;

				dlg.ShowDialog();
			});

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
			// Only an open document is required; the license state is not checked.
			if (applicationData.ActiveUIDocument == null) { return false; }

			return true;
		}
	}
}
