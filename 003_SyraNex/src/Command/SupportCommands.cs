/*
 * Provides two WPF commands for checking for a newer version, one run at startup and one run from
 * the help menu. The startup command can run only when the config flag "StartingUpdateChecked"
 * equals "true" and a license is valid. The help-menu command needs only an initialized
 * LicenseManager, and it reports why nothing was offered. Both use updateCheckDo, which builds a
 * lookup name from the license type and calls GetUpdateCheck. When an update is found,
 * updateCheckDo shows the update dialog modally, owned by the Revit window handle stored in
 * Application.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using Belnedex.LicenseObjects;
using Belnedex.UpdateCheck;
using AlriDex.Common;
using log4net;

namespace SyraNex.Command
{
	/// <summary>
	/// サポート
	/// </summary>
	public static class SupportCommands
	{
		private static ILog logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

		/// <summary>
		/// 起動時に最新版チェックをするコマンド
		/// </summary>
		public static ICommand UpdateCheckStart { get; set; } = new AlriDex.WPF.GenericCommand(canUpdateCheckStart, updateCheckStartExecute);
		private static bool canUpdateCheckStart()
		{
			// The comparison is exact and case-sensitive, so any value other than "true",
			// including a missing one, disables the startup check.
			bool result = (SystemData.ConfigParam("StartingUpdateChecked") == "true");
			if (!Application.IsLicensed()) { return false; }
			return result;
		}
		private static void updateCheckStartExecute()
		{
			logger.Info(LogUtility.GetStartLog(""));
			ExceptionUtility.Try(() =>
			{
				//最新版チェックをする。
				updateCheckDo();
			});
			logger.Info(LogUtility.GetEndLog(""));
		}

		/// <summary>
		/// ヘルプメニューで表示する最新版チェックコマンド
		/// </summary>
		public static ICommand UpdateCheck { get; set; } = new AlriDex.WPF.GenericCommand(canUpdateCheck, updateCheckExecute);
		private static bool canUpdateCheck()
		{
			//アプリ初期化ができていない
			if (Application.LicenseManager == null) { return false; }
			return true;
		}
		private static void updateCheckExecute()
		{
			logger.Info(LogUtility.GetStartLog(""));
			ExceptionUtility.Try(() =>
			{
				//最新版チェックする。
				var result = updateCheckDo();
				logger.DebugFormat("status：{0}", result);
				// A true result means the update dialog has already been shown, so no further
				// notice is needed.
				if (result) { return; }
				//結果通知
				var updateTitle = StringUtility.GetMessage(CommonParams.最新版チェック_タイトル);
				logger.DebugFormat("LicenseManager.ContractRemainderDays：{0}", Application.LicenseManager.ContractRemainderDays);
				//ライセンス認証済で
				if (Application.LicenseManager.IsLicense && 0 <= Application.LicenseManager.ContractRemainderDays)
				{
					//最新版が既に入っています。
					MessageBoxUtility.MessageBox(StringUtility.GetMessage(CommonParams.最新版チェック_最新版無し), updateTitle, MessageBoxButton.OK, MessageBoxImage.Information);
				}
				else
				{
					//ご利用の契約期間が残っていないので最新版更新できません。（ライセンス認証済）
					//ライセンス認証をしていません。製品のライセンス認証状態を確認してください。（ライセンス認証無し）
					MessageBoxUtility.MessageBox(StringUtility.GetMessage(Application.LicenseManager.IsLicense ? CommonParams.最新版チェック_メンテナンス契約期間外 : CommonParams.最新版チェック_ライセンス認証無し), updateTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
				}
			});
			logger.Info(LogUtility.GetEndLog(""));
		}

		/// <summary>
		/// 最新版チェックを実行する。
		/// </summary>
		/// <returns>最新版が有った場合 true</returns>
		private static bool updateCheckDo()
		{
			logger.Info(LogUtility.GetStartLog(""));

			bool result = false;

			//ライセンスマネージャが無い。
			logger.DebugFormat("Application.LicenseManager：{0}", Application.LicenseManager);
			if (Application.LicenseManager != null)
			{
				// The name selects the entry in the update info file. A license type other than
				// Online or USB leaves the prefix empty, so only the fixed suffix remains.
				string updateInfoElementName = "";
				switch (Application.LicenseManager.LicenseType)
				{
					case LicenseManager.LicenseTypes.Online:
						updateInfoElementName = "B-Loop_Revit_Online";
						break;
					case LicenseManager.LicenseTypes.USB:
						updateInfoElementName = "B-Loop_Revit_USB";
						break;
				}
				updateInfoElementName += "_Revit2021";

				//ライセンス情報ファイル URL指定
				logger.DebugFormat("最新版チェック開始 URL：{0}", Application.WebConfig.UpdateInfoFileUrl);
				//最新版チェック開始
				var updateCheck = GetUpdateCheck(Application.LicenseManager, updateInfoElementName, Application.WebConfig.UpdateInfoFileUrl);
				logger.DebugFormat("updateCheck：{0}", updateCheck);
				// A non-null result always carries UpdateInfo (GetUpdateCheck guarantees this), so
				// the LatestVersion access below is safe.
				if (updateCheck != null)
				{
					logger.DebugFormat("最新版チェック結果：最新版発見({0})", updateCheck.UpdateInfo.LatestVersion.ToString());
					//起動時に最新版をチェックするか
					bool st = (SystemData.ConfigParam("StartingUpdateChecked") == "true");
					// Copies the current startup-check setting onto the check object before the
					// view is created from it.
					updateCheck.StartingUpdateChecked = st;

					//更新情報入手
					var vw = new SyraNex.ViewWindow.UpdateInfoView(updateCheck, Application.Title);
					// The owner is set only when a command has already stored a non-zero Revit
					// window handle.
					if (Application.MainWindowHandle != IntPtr.Zero)
					{
						var wih = new System.Windows.Interop.WindowInteropHelper(vw);
						wih.Owner = Application.MainWindowHandle;
					}
					vw.ShowDialog();

					//最新版が有った。
					result = true;
				}
				else
				{
					//最新版が無かった。
					logger.DebugFormat("最新版チェック結果：最新版なし");
				}
			}

			logger.Info(LogUtility.GetEndLog(""));
			return result;
		}

		/// <summary>
		/// Returns an UpdateCheck only when the contract is current, the check starts and update
		/// info is found; every other case returns null.
		/// </summary>
		public static UpdateCheck GetUpdateCheck(LicenseManager licenseManager, string updateInfoElementName, string updateInfoFileUrl)
		{
			logger.Info(LogUtility.GetStartLog("LicenseManager:{0} - updateInfoElementName:{1} - updateInfoFileUrl:{2}", licenseManager, updateInfoElementName, updateInfoFileUrl));

			UpdateCheck result = null;

			logger.DebugFormat("licenseManager.ContractRemainderDays:{0}", licenseManager?.ContractRemainderDays);
			// This is a lifted comparison, so a null licenseManager gives false and skips the
			// check. For example, 5 days left proceeds, while -1 days returns null.
			if (0 <= licenseManager?.ContractRemainderDays)
			{
				// The previous override cursor is saved so it can be restored after the blocking
				// check.
				var oldCursor = System.Windows.Input.Mouse.OverrideCursor;
				System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;

				result = new UpdateCheck(
					updateInfoElementName,
					updateInfoFileUrl,
					Application.ProgramVersion,
					licenseManager.InstalledLicenseRegKeyFullPath);

				// A failed start and a start with no UpdateInfo are both reduced to null, so
				// callers test only for null.
				if (!result.CheckStart(false))
				{
					result = null;
				}
				else
				{
					if (result.UpdateInfo == null)
					{
						result = null;
					}
				}

				System.Windows.Input.Mouse.OverrideCursor = oldCursor;
			}

			logger.Info(LogUtility.GetEndLog("LicenseManager:{0} - updateInfoElementName:{1} - updateInfoFileUrl:{2}", licenseManager, updateInfoElementName, updateInfoFileUrl));
			return result;
		}

	}
}
