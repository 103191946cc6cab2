/*
 * Installer custom action that keeps a registry list of installed add-in versions, and removes
 * licensing data when the last version is uninstalled. Commit adds the VERSION parameter to a
 * comma-separated InstalledAddins value under the HKLM License key. Uninstall removes that
 * version. If the list is then empty, it releases the license according to the stored LicenseType
 * and deletes the registry tree unless told to keep it. It finally deletes leftover data files
 * under ADDINDIR_ROOT. The private registry and file helpers catch their own exceptions and report
 * failure only as an empty string, false or an unchanged key.
 */
using System;
using System.IO;
using System.Reflection;

using System.Security.Permissions;
using System.ComponentModel;
using System.Configuration.Install;
using System.Collections;
using System.Collections.Generic;

using Microsoft.Win32;
using System.Diagnostics;
using System.Windows.Forms;

namespace Belnedex.SyraNex.CustomInstaller
{
    /// <summary>
    /// RunInstaller(true) lets installer tooling find and create this class when the assembly runs
    /// as a custom action.
    /// </summary>
    [RunInstaller(true)]
    public class CustomInstaller : Installer
    {
        #region Constants

        /// <summary>
        /// Every registry path below is built from LicenseRegKeyRoot. The License and Setup keys
        /// sit under it, and Dir1 and Dir2 are its ancestors.
        /// </summary>
        public class Constants
        {
            // インストーラー表示名
            public static readonly string InstallerProductName = "B-LOOP for Revit";

            // 製品番号
            public static readonly int AppNumber = 301;

            /// <summary>
            /// Dir1 and Dir2 are the parent chain of LicenseRegKeyRoot. deleteRegKey removes them
            /// bottom-up, and only when they are empty.
            /// </summary>
            public static readonly string LicenseRegKeyDir1 = @"SOFTWARE\Belnedex System Planning";
            public static readonly string LicenseRegKeyDir2 = @"SOFTWARE\Belnedex System Planning\B-LOOP for Revit";
            public static readonly string LicenseRegKeyRoot = @"SOFTWARE\Belnedex System Planning\B-LOOP for Revit\1";
            /// <summary>
            /// This key holds the InstalledAddins and LicenseType values that the helpers read and
            /// write.
            /// </summary>
            public static readonly string LicenseRegKeyPath = LicenseRegKeyRoot + @"\License";
            public static readonly string SetupRegKeyPath = LicenseRegKeyRoot + @"\Setup";

            /// <summary>
            /// This path is relative. deleteLicenseInfoLicenseID combines it with
            /// CommonApplicationData and then walks up two levels with GetDirectoryName.
            /// </summary>
            public static readonly string AppDataFolderPath = @"Belnedex System Planning\B-LOOP for Revit\1";

            // 会社名
            public static readonly string CompanyName = "Belnedex System Planning";

            // 作業区分名
            public static readonly string MovementDivisionName = "B-LOOP for Revit";

            // アプリケーション拡張バージョンナンバー ex.)_X64, _2007, _2007_V08
            public static readonly string ProgramExtraVersionNumber = "";

            // ライセンスサーバーの場所
            public static readonly string LicenseServerDir =
                @"https://licensing.example/activation/type3/";

            // アンインストール時に強制削除するファイル名
            public static readonly string[] UninstallDeleteFileNames = new string[] {
				"SyraNexData.xml"
				};
            /// <summary>
            /// It is matched case-insensitively as a substring of the full file path, so a file
            /// qualifies if any part of its path contains this text.
            /// </summary>
            public static readonly string UninstallDeleteFolderName = "B-Loop.Revit";

            /// <summary>
            /// The LicenseType registry string is compared with ToString() of these members, so a
            /// stored value must spell a member name exactly.
            /// </summary>
            public enum LicenseTypes { None, Online, USB, LicenseID, 不明 }
        };

        #endregion
        #region LicenseSettingExitCode

        public static readonly string LicenseSettingExeName = "LicenseSetting.exe";
        /// <summary>
        /// These are the process exit codes of LicenseSetting.exe when it runs in "/u" mode, and
        /// deleteLicenseInfoOnline maps them to DialogResult values. Completed and Cancel have no
        /// case of their own and fall to the default branch.
        /// </summary>
        public enum ExitCode
        {
            Completed = 0,
            Cancel = 1,
            Uninstall = 2,
            NotDeleteLisence_Uninstall = 3,
            CancelUninstall = 4,
            RunError = 255
        }

        #endregion

        #region プロパティ

        // "/u"  アンインストール時のみ
        private const string UnregistModeCommand = "/u";

        #endregion

        #region メンバ

        private Assembly _executingAssembly = null;

        /// <summary>
        /// Holds LocalApplicationData\company\division\major-version-plus-suffix, built once in the
        /// constructor.
        /// </summary>
        private string _localApplicationDataFolderPath = "";
        private string _majorVersion = "";

        private System.ComponentModel.IContainer components;

        #endregion

        public CustomInstaller()
        {
            InitializeComponent();

            this._executingAssembly = Assembly.GetExecutingAssembly();
            Version ver = this._executingAssembly.GetName().Version;
            this._majorVersion = ver.Major.ToString();

            // ローカルデータフォルダのパスを作る        
            this._localApplicationDataFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            this._localApplicationDataFolderPath = Path.Combine(this._localApplicationDataFolderPath, Constants.CompanyName);
            this._localApplicationDataFolderPath = Path.Combine(this._localApplicationDataFolderPath, Constants.MovementDivisionName);
            // ProgramExtraVersionNumber is empty, so the last folder segment is the major number
            // alone, e.g. "1".
            this._localApplicationDataFolderPath = Path.Combine(this._localApplicationDataFolderPath,
                    (this._majorVersion + Constants.ProgramExtraVersionNumber));
        }

        [SecurityPermission(SecurityAction.Demand)]
        public override void Commit(IDictionary savedState)
        {
            // The value comes from the installer context parameters and is null if the key was not
            // passed.
            string revitVerId = base.Context.Parameters["VERSION"];

            // ライセンス情報 にインストールしたアプリ情報を追加
            AddInstalledAddinReg(revitVerId);

            // 親クラスを実行
            base.Commit(savedState);
        }


        /// <summary>
        /// インストール処理（親クラスの処理のみ）
        /// </summary>
        /// <param name="savedState">
        /// An IDictionary used to save information needed
        /// to perform a commit, rollback, or uninstall operation.
        /// </param>
        [SecurityPermission(SecurityAction.Demand)]
        public override void Install(IDictionary savedState)
        {
            // Only the base behaviour runs here. The version is registered in Commit, which runs
            // only after a successful install, so a rolled-back install never touches
            // InstalledAddins.
            base.Install(savedState);
        }

        /// <summary>
        /// したインストールコードのロールバック. 
        /// </summary>
        [SecurityPermission(SecurityAction.Demand)]
        public override void Rollback(IDictionary savedState)
        {
            base.Rollback(savedState);
        }

        /// <summary>
        /// ライセンスの削除、レジストリキーの削除、
        /// 残ったファイルの削除
        /// </summary>
        [SecurityPermission(SecurityAction.Demand)]
        public override void Uninstall(IDictionary savedState)
        {
            // These parameters come from the uninstall context and any of them may be null.
            string revitVerId = base.Context.Parameters["VERSION"];

            // INSTDIR is where LicenseSetting.exe is looked for.
            string installFolder = base.Context.Parameters["INSTDIR"];

            // ADDINDIR_ROOT is the root of the recursive search for leftover files.
            string addinsDir = base.Context.Parameters["ADDINDIR_ROOT"];

            //--------------------

            // ライセンス情報からインストールしたアプリ情報を削除
            if (revitVerId != null && revitVerId != "")
            {
                // This is skipped when VERSION is missing or empty, so the remaining list is still
                // checked below.
                removeInstalledAddinReg(revitVerId);
            }

            // アプリがインストールされていない場合は、ライセンスも解除
            if (!hasInstalledAddinReg())
            {

                // ライセンス解除のアプリを実行
                DialogResult dr = DialogResult.None;
                // dr starts as None, so deleteLicenseInfo runs here. An Abort result throws, an
                // Ignore result keeps the registry, and any other result deletes the key tree.
                if (dr == DialogResult.None)
                {
                    dr = deleteLicenseInfo(installFolder);
                }
                if (dr == DialogResult.Abort)
                {
                    // Throwing InstallException from Uninstall makes the installer stop the
                    // uninstall.
                    throw new InstallException("\n\nアンインストールを中止します。");
                }
                try
                {
                    // ライセンス情報を削除
                    if (dr != DialogResult.Ignore)
                    {
                        // This removes the whole root key, including License and Setup, so
                        // InstalledAddins and LicenseType go with it.
                        deleteRegKey();
                    }

                }
                catch (Exception exc)
                {
                    // A registry deletion failure is only shown to the user and does not stop the
                    // uninstall.
                    MessageBox.Show(exc.ToString(), Constants.InstallerProductName,
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }

            //--------------------
            // 強制的にファイル削除を行う
            foreach (string deleteFileName in Constants.UninstallDeleteFileNames)
            {
                // If addinsDir is null or missing, GetFiles throws. The empty catch leaves this
                // null, so the loop below does nothing for that name.
                string[] deleteFilePaths = null;
                try
                {
                    deleteFilePaths = Directory.GetFiles(
                            addinsDir, deleteFileName, SearchOption.AllDirectories);
                }
                catch
                {
                }

                if (deleteFilePaths != null && deleteFilePaths.Length > 0)
                {
                    foreach (string deleteFilePath in deleteFilePaths)
                    {
                        // 指定の文字列を含むフォルダにあるファイルなら
                        if (deleteFilePath.ToLower().IndexOf(Constants.UninstallDeleteFolderName.ToLower()) >= 0)
                        {
                            // The result is ignored, so a locked or protected file is simply left
                            // in place.
                            tryFileDelete(deleteFilePath);
                        }
                    }
                }
            }

            // The base uninstall runs only after the custom cleanup, and it is reached only if no
            // InstallException was thrown above.
            base.Uninstall(savedState);
        }

        /// <summary>
        /// ライセンス情報 にインストールしたアプリ情報を追加
        /// </summary>
        private void AddInstalledAddinReg(string revitVerId)
        {
            // The stored list uses the form "a,b," with a trailing comma. Empty entries are
            // dropped when the list is rebuilt.
            RegistryKey localMachineKey = Registry.LocalMachine;

            // ライセンス情報(レジストリから)
            string installedAddins = getRegStringValue(
                    localMachineKey, Constants.LicenseRegKeyPath, "InstalledAddins");

            // すでに登録されていたら、抜ける
            if (installedAddins.IndexOf(revitVerId) >= 0)
            {
                // The check is a substring test on the whole stored string, not a comparison of
                // entries.
                return;
            }

            // 既存の登録と今回分をくっつけ
            string[] strArr = installedAddins.Split(",".ToCharArray());
            // Example: stored "2019," plus "2020" splits to "2019", "", then "2020" is added. The
            // loop skips the empty entry and writes "2019,2020,".
            List<string> list = new List<string>();
            list.AddRange(strArr);
            list.Add(revitVerId);            // インストールしたもの

            // 求めたリストを文字列に変換してレジストリに保存
            installedAddins = "";
            foreach (string str in list)
            {
                if (str != "")
                {
                    installedAddins = installedAddins + str + ",";
                }
            }

            // setRegStringValue only opens an existing key, so nothing is written if the License
            // key does not exist yet.
            setRegStringValue(localMachineKey,
                Constants.LicenseRegKeyPath, "InstalledAddins", installedAddins);

        }

        /// <summary>
        /// ライセンス情報 に1つでも登録がある場合はtrue
        /// </summary>
        /// <returns></returns>
        private bool hasInstalledAddinReg()
        {
            RegistryKey localMachineKey = Registry.LocalMachine;

            // ライセンス情報(レジストリから)
            string installedAddins = getRegStringValue(
                    localMachineKey, Constants.LicenseRegKeyPath, "InstalledAddins");

            // 何か登録されていたら、trueを返す
            if (installedAddins != "")
            {
                // getRegStringValue returns "" when the key or value is missing, so that case
                // counts as no add-ins and leads to license removal.
                return true;
            }
            return false;
        }

        /// <summary>
        /// ライセンス情報から、アプリ情報を削除
        /// </summary>
        private void removeInstalledAddinReg(string revitVerId)
        {
            RegistryKey localMachineKey = Registry.LocalMachine;

            // ライセンス情報(レジストリから)
            string installedAddins = getRegStringValue(
                    localMachineKey, Constants.LicenseRegKeyPath, "InstalledAddins");

            // 既存の登録から、アンインストールするアドインを取り除く
            string[] strArr = installedAddins.Split(",".ToCharArray());
            List<string> list = new List<string>();
            list.AddRange(strArr);
            // List.Remove drops only the first exact match. Example: "2019,2020," without "2019"
            // becomes "2020,", and removing the last entry writes "".
            list.Remove(revitVerId);            // アンインストールするもの

            installedAddins = "";
            foreach (string str in list)
            {
                if (str != "")
                {
                    installedAddins = installedAddins + str + ",";
                }
            }

            setRegStringValue(localMachineKey,
                Constants.LicenseRegKeyPath, "InstalledAddins", installedAddins);
        }

        #region アンインストール時のライセンスどうする処理

        /// <summary>
        /// アンインストール時のライセンス情報異などうする処理
        /// </summary> 
        private DialogResult deleteLicenseInfo(string installFolder)
        {
        	// LicenseType is read from the License key, and a missing value gives "", which
        	// matches neither branch.
        	RegistryKey localMachineKey = Registry.LocalMachine;
            
            // ライセンス種類(レジストリから)
            // 新Managerライセンスでの登録の際には、使用されていないがそのまま
            string licenseType = getRegStringValue(localMachineKey,
                    Constants.LicenseRegKeyPath, "LicenseType");

            // オンラインライセンスか
            if (licenseType == Constants.LicenseTypes.Online.ToString())
            {
                // Only the online branch passes a meaningful result back to Uninstall.
                return deleteLicenseInfoOnline(localMachineKey, installFolder);
            }
            // ライセンスIDライセンスか
            else if (licenseType == Constants.LicenseTypes.LicenseID.ToString())
            {
                // The folder-deletion result is not used, and this path falls through to return
                // None.
                deleteLicenseInfoLicenseID();
            }
            // None tells Uninstall to go ahead and delete the registry tree.
            return DialogResult.None;
        }

        /// <summary>
        /// オンラインライセンス削除処理
        /// </summary>
        private DialogResult deleteLicenseInfoOnline(RegistryKey localMachineKey, string installFolder)
        {
            // ret stays None if starting the process or waiting on it throws. Uninstall treats
            // that as permission to delete the registry.
            DialogResult ret = DialogResult.None;
            // インストールフォルダのライセンス設定アプリのフルパス
            string licenseSettingExeFullPath = Path.Combine(installFolder, LicenseSettingExeName);
            if (File.Exists(licenseSettingExeFullPath) == false)
            {
                 MessageBox.Show(licenseSettingExeFullPath +
                    Environment.NewLine + "上記ファイルが見つからないため、ライセンス解除ができませんでしたが、アンインストールは続行します。",
                    Constants.InstallerProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                // Ignore makes Uninstall keep the registry keys while the uninstall continues.
                return DialogResult.Ignore;
            }
            try
            {
                // Plan のライセンス解除を実行
                Process proc = System.Diagnostics.Process.Start(licenseSettingExeFullPath, UnregistModeCommand);
                // プロセスが終了するまで待機する。
                proc.WaitForExit();
                // The integer exit code is cast to ExitCode, so any unlisted number reaches the
                // default case.
                switch ((ExitCode)proc.ExitCode)
                {
                    case ExitCode.CancelUninstall:
                        // アンインストール中断
                        ret = DialogResult.Abort;
                        break;
                    case ExitCode.Uninstall:
                        // アンインストール続行
                        ret = DialogResult.OK;
                        break;
                    case ExitCode.NotDeleteLisence_Uninstall:
                        // ライセンス情報を削除せずにアンインストールを続行
                        ret = DialogResult.Ignore;
                        break;
                    case ExitCode.RunError:
                        // 何らかのエラーが発生
                        MessageBox.Show(LicenseSettingExeName + " が起動できませんでした。",
                            Constants.InstallerProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        ret = DialogResult.Ignore;
                        break;
                    // Completed, Cancel and unknown codes all keep the registry.
                    default:
                        ret = DialogResult.Ignore;
                        break;
                }
            }
            catch
            {
            }
            return ret;
        }

        /// <summary>
        /// 新Manager でのライセンス解除
        /// </summary>
        private DialogResult deleteLicenseInfoLicenseID()
        {
            // アプリデータフォルダ（会社名\製品名\バージョン）削除
            string folderPath = Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                    Constants.AppDataFolderPath);
            // The version folder is deleted recursively. If that fails, the parent folders are not
            // tried.
            if (!tryFolderDelete(folderPath, true))
            {
                return DialogResult.None;
            }

            // 製品名フォルダ 削除（空だったら）
            folderPath = Path.GetDirectoryName(folderPath);
            // The delete is non-recursive, so it fails on a non-empty folder and keeps other
            // versions' data. Example: after ...\1 is removed, the product folder goes only if
            // nothing else is in it.
            if (!tryFolderDelete(folderPath, false))
            {
                return DialogResult.None;
            }

            // 会社名フォルダ 削除（空だったら）
            folderPath = Path.GetDirectoryName(folderPath);
            tryFolderDelete(folderPath, false);

            return DialogResult.None;
        }

        /// <summary>
        /// ライセンス情報 削除
        /// </summary>
        private void deleteRegKey()
        {
            // PC単位でのライセンス情報
            RegistryKey localMachineKey = Registry.LocalMachine;
            string subKeyStr = Constants.LicenseRegKeyRoot;
            // The key is opened only to test that it exists, then closed before DeleteSubKeyTree
            // so the handle is released first.
            RegistryKey regKey = localMachineKey.OpenSubKey(subKeyStr, true);
            if (regKey != null)
            {
                regKey.Close();
                // Passing false means a missing subkey raises no exception.
                localMachineKey.DeleteSubKeyTree(subKeyStr, false);
            }

            // 上のレジストリを消した後に、空フォルダだったら消す
            deleteRegEmptySubKey(localMachineKey, Constants.LicenseRegKeyDir2);
            // Dir2 goes before Dir1 because Dir1 can only become empty once its child has been
            // removed.
            deleteRegEmptySubKey(localMachineKey, Constants.LicenseRegKeyDir1);

        }

        /// <summary>
        /// belowキーを削除する。belowキーが空（valueが1つだけ。1つはデフォルトになってる。）だったら、rootKeyから削除
        /// </summary>
        private static void deleteRegEmptySubKey(RegistryKey rootKey, string subKeyPath)
        {
            try
            {
                RegistryKey regKey = rootKey.OpenSubKey(subKeyPath, true);
                if (regKey == null)
                {
                    return;
                }
                // A key with at most one value and no subkeys counts as empty. Any exception, such
                // as access denied, is swallowed and the key is left in place.
                if (regKey.ValueCount <= 1 && regKey.SubKeyCount == 0)
                {
                    regKey.Close();
                    rootKey.DeleteSubKey(subKeyPath, false);
                }
                else
                {
                    regKey.Close();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// ライセンス レジストリ値取得
        /// </summary>
        private static string getRegStringValue(RegistryKey parentKey, string regKeyPath, string valueName)
        {
            // The result is "" when the key or value is missing or on any exception. A non-string
            // value makes the cast throw, and the catch also gives "".
            string retStr = "";
            Microsoft.Win32.RegistryKey regKey = null;
            try
            {
                regKey = parentKey.OpenSubKey(regKeyPath);
                if (regKey != null)
                {

                    // 文字列 取得
                    retStr = (string)regKey.GetValue(valueName, "");
                }
            }
            catch
            {
            }
            // The key is closed outside the first try, so it is released even after a read
            // failure.
            if (regKey != null)
            {
                try
                {
                    regKey.Close();
                }
                catch
                {
                }
            }
            return retStr;
        }

        /// <summary>
        /// ライセンス レジストリ値設定
        /// </summary>
        private static void setRegStringValue(RegistryKey parentKey, string regKeyPath, string valueName, string value)
        {
            Microsoft.Win32.RegistryKey regKey = null;
            try
            {
                // OpenSubKey with write access does not create the key. A missing key leaves
                // regKey null and nothing is set.
                regKey = parentKey.OpenSubKey(regKeyPath, true);
                if (regKey != null)
                {
                    regKey.SetValue(valueName, value);
                }
            }
            catch
            {
            }
            if (regKey != null)
            {
                try
                {
                    regKey.Close();
                }
                catch
                {
                }
            }
            return;
        }

        /// <summary>
        /// フォルダ削除を試みる
        /// </summary>
        private bool tryFolderDelete(string folderPath, bool recursive)
        {
            // The method returns false on any exception, including a folder that does not exist or
            // is not empty.
            bool ret = false;
            try
            {
               Directory.Delete(folderPath, recursive);
                ret = true;
            }
            catch
            {
            }
            return ret;
        }

        /// <summary>
        /// ファイル削除を試みる
        /// </summary>
        private bool tryFileDelete(string filePath)
        {
            // The method returns false when deletion throws, e.g. because the file is in use or
            // access is denied.
            bool ret = false;
            try
            {
                File.Delete(filePath);
                ret = true;
            }
            catch
            {
            }
            return ret;
        }
        #endregion


        /// <summary> 
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースを破棄する場合は true を指定し、その他の場合は false を指定します。</param>
        protected override void Dispose(bool disposing)
        {
            // components is the container created in InitializeComponent, which the constructor
            // calls first.
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary> 
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を 
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion
    }
}
