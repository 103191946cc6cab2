/*
 * Runs the ribbon command that turns the licensed features on or off, depending on the current
 * license state. When a license is active, it asks the user to confirm and then releases it.
 * Otherwise it tries to activate through the shared LicenseManager, then points the authority
 * lookup at the configured license server and requests authority. Whatever the outcome, it
 * refreshes the license button icon, so the ribbon always reflects the state that resulted.
 */
using System;
using System.Reflection;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Belnedex.LicenseObjects;
using AlriDex.WPF;
using log4net;
using SyraNex.View;
using AlriDex.Common;
using System.Windows;

namespace SyraNex.Command
{
	/// <summary>
	/// ライセンス取得・解除
	/// </summary>
	[Autodesk.Revit.Attributes.TransactionAttribute(Autodesk.Revit.Attributes.TransactionMode.Manual)]
	public class LicenseGetReleaseCommand : Autodesk.Revit.UI.IExternalCommand, Autodesk.Revit.UI.IExternalCommandAvailability
	{
		/// <summary>
		/// A static logger named after this class, shared by all instances.
		/// </summary>
		private static ILog logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);


		/// <summary>
		/// 機能_有効完了
		/// </summary>
		public static readonly string 機能_有効完了 = "機能を有効にしました。";

		/// <summary>
		/// 機能_無効完了
		/// </summary>
		public static readonly string 機能_無効完了 = "機能を無効しました。";

		/// <summary>
		/// 機能_無効確認
		/// </summary>
		public static readonly string 機能_無効確認 = "機能を無効にしますか？";

		/// <summary>
		/// ライセンス_インストール不完全
		/// </summary>
		public static readonly string ライセンス_インストール不完全 = "インストールが正しく完了していない可能性があります。";


		/// <summary>
		/// IsCommandAvailable
		/// </summary>
		/// <param name="applicationData"></param>
		/// <param name="selectedCategories"></param>
		/// <returns></returns>
		public bool IsCommandAvailable(Autodesk.Revit.UI.UIApplication applicationData, CategorySet selectedCategories)
		{
			// The null-conditional makes a missing UIApplication and a missing open document both
			// disable the command.
			if (applicationData?.ActiveUIDocument == null) { return false; }
			return true;
		}

		/// <summary>
		/// Execute
		/// </summary>
		/// <param name="commandData"></param>
		/// <param name="message"></param>
		/// <param name="elements"></param>
		/// <returns></returns>
		public Autodesk.Revit.UI.Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
		{
			logger.Info(LogUtility.GetStartLog("ExternalCommandData:{0} - message:{1} - ElementSet:{2}", commandData, message, elements));
			// The Revit main window handle is stored in shared Application state so that dialogs
			// opened later, such as the update dialog in SupportCommands, can be owned by Revit.
			Application.MainWindowHandle = commandData.Application.MainWindowHandle;

			// Answering No to the release question leaves the license untouched, and the command
			// still returns Succeeded.
			try
			{
				//現在のライセンス状態を確認する。
				if (Application.IsLicensed())
				{
					//ライセンスが有効になっているので、解除するか質問する。
					if (MessageBoxUtility.MessageBox(StringUtility.GetMessage(機能_無効確認), Application.Title, MessageBoxButton.YesNo, MessageBoxImage.Information) == MessageBoxResult.Yes)
					{
						//リリース
						releaseLicense();
					}
				}
				else //無効化の場合
				{
					//獲得
					getLicense();

					// These two steps run after getLicense whether or not activation succeeded; a
					// null WebConfig gives a null server directory.
					ElreTor.CustumAuthority.LicenseServerDir = Application.WebConfig?.LicenseServerDir;
					Application.LicenseManager.GetAuthority();
				}
			}
			catch (Exception)
			{
				throw;
			}
			finally
			{
				// Runs on both the normal path and the exception path, so the icon is refreshed
				// even when an error propagates to Revit.
				SyraNexApplication.SetLicenseButtonIcon();
			}
			logger.Info(LogUtility.GetEndLog("ExternalCommandData:{0} - message:{1} - ElementSet:{2}", commandData, message, elements));
			return Autodesk.Revit.UI.Result.Succeeded;
		}

		/// <summary>
		/// ライセンスを獲得する。
		/// </summary>
		private void getLicense()
		{
			logger.Info(LogUtility.GetStartLog(""));

			// Without a LicenseManager it returns silently, with no message to the user.
			if (Application.LicenseManager == null) { return; }

			// Only an installed product key allows activation; without one the user is told the
			// installation may be incomplete.
			if (Application.LicenseManager.IsProductKey)
			{
				Application.LicenseManager.TryActivate(LicenseManager.ActivatePointTypes.起動時);
				// TryActivate gives no result directly, so success is read back from IsLicense
				// afterwards.
				if (Application.LicenseManager.IsLicense)
				{
					// Activation can still succeed in connection-disorder mode, in which case that
					// warning is shown before the success message and the startup update check.
					if (Application.LicenseManager.IsServerConnectionDisorderMode) Application.LicenseManager.ShowMessageConnectionDisorderStarting();
					// 機能を有効にしました。
					MessageBoxUtility.MessageBox(StringUtility.GetMessage(機能_有効完了), Application.Title, MessageBoxButton.OK, MessageBoxImage.Information);

					//CheckUpdate
					Application.DoUpdateCheckStart();
				}
				else
				{
					Application.LicenseManager.ShowMessageNonActivate();
					logger.Debug("ライセンス認証失敗");
				}
			}
			else
			{
				//インストールが正しく完了していない可能性があります。
				MessageBoxUtility.ErrorMessageBox(StringUtility.GetMessage(ライセンス_インストール不完全), Application.Title, MessageBoxButton.OK, MessageBoxImage.Error);
				logger.Debug(StringUtility.GetMessage(ライセンス_インストール不完全));
			}
			logger.Info(LogUtility.GetEndLog(""));
		}

		/// <summary>
		/// ライセンスを解除する。
		/// </summary>
		private void releaseLicense()
		{
			logger.Info(LogUtility.GetStartLog(""));

			// Reached only after the user confirmed the release with Yes; the completion message
			// follows unconditionally.
			Application.LicenseManager.ReleaseLicense();

			// 機能を無効にしました。
			MessageBoxUtility.MessageBox(StringUtility.GetMessage(機能_無効完了), Application.Title, MessageBoxButton.OK, MessageBoxImage.Information);

			logger.Info(LogUtility.GetEndLog(""));
		}



	}
}
