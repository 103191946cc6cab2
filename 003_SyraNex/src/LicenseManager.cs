/*
 * Decides whether the running program is licensed and keeps that result in one LicenseManager
 * instance. It handles licenses of type Online, LicenseID, USB or none, as named in a key under
 * HKEY_LOCAL_MACHINE. The expected order is: construct, call LoadData to read the installed
 * license and product key, call TryActivate to set IsLicense, and call ReleaseLicense when the
 * program ends; the Get*Text and ShowMessage* methods then present the outcome. Online checks go
 * through a ProductManage object under a named mutex shared by processes with the same company,
 * sub-program, version and product key. Per-key state lives under HKEY_CURRENT_USER: the
 * activation code, cached contract days and the server-outage timestamps that allow a grace window
 * of at most 12 hours.
 */
using System;
using System.Windows.Forms;

namespace SyraNex {
    /// <summary>
    /// LicenseManagerクラス
    /// </summary>
    public class LicenseManager : IDisposable {
        /// <summary>ログ</summary>
        private static log4net.ILog logger = log4net.LogManager.GetLogger(
            System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>契約種類</summary>
        public enum ContractTypes {
            /// <summary>メンテナンス契約</summary>
            メンテナンス契約,
            /// <summary>サブスクリプション契約</summary>
            サブスクリプション契約
        }

        /// <summary>ライセンス種類</summary>
        public enum LicenseTypes {
            /// <summary>なし</summary>
            None,
            /// <summary>オンライン</summary>
            Online,
            /// <summary>USB(シリアル番号)</summary>
            USB,
            /// <summary>ライセンスID</summary>
            LicenseID,
            /// <summary>不明</summary>
            不明
        }

        /// <summary>アクティベーションポイント種類</summary>
        public enum ActivatePointTypes {
            /// <summary>起動時</summary>
            起動時,
            /// <summary>保存後</summary>
            保存後
        }

        // 試用版ユーザー番号開始
        private const int _trialUserNumberStart = 200000;

        // 試用版ユーザー番号終了
        private const int _trialUserNumberEnd = 299999;

        // 無制限試用版ユーザー番号開始
        private const int _noLimitTrialUserNumberStart = 300000;

        // 無制限試用版ユーザー番号終了
        private const int _noLimitTrialUserNumberEnd = 399999;

        // ライセンス情報のレジストリーのキー名
        private const string _licenseInfoRegistryKeyName = "License";

        // アクティベーションコードのレジストリー値名
        private const string _activateionCodeRegValueName = "ActivateionCode";

        // 契約残日数のレジストリー値名
        private const string _contractRemainderDaysRegValueName = "ContractRemainderDays";

        // サーバー接続障害用の有効終了日時のレジストリー値名
        private const string _scdEndTimeRegValueName = "SCDET";

        // サーバー接続障害用の有効経過日時のレジストリー値名
        private const string _scdProgressTimeRegValueName = "SCDPT";

        // サーバー接続障害用の最大期間
        private const int _maxConnectionDisorderUpTime = 12;

        #region フィールド
        // フィールド ***************************************************

        // プログラム会社名
        private readonly string _programCompanyName;

        // プログラム名
        private readonly string _programName;

        // アプリケーションメジャーマイナーバージョン(例：1.5)
        private readonly string _appMajorAndMinorVersion;

        // サブプログラム名
        private readonly string _subProgramName;

        // インストール先フォルダーのレジストリー値名
        private readonly string _installFolderRegValueName;

        // 社内版の製品番号
        private readonly int _appNumberOfInCompany;

        // ユニバーサル版の製品番号
        private readonly int _appNumberOfUniversal;

        // プロダクトキー上限数のレジストリー値名
        private readonly string _productKeyFirstBlockName;

        // アプリケーションバージョン
        private readonly System.Version _appVersion;

        // インストール済みライセンスRegKeyパス
        private readonly string _installedLicenseRegKeyPath;

        // 契約種類
        private ContractTypes _contractType;

        // ライセンス種類
        private LicenseTypes _licenseType;

        // 会社名
        private string _companyName;

        // ユーザー名
        private string _userName;

        // プロダクトキー
        private string _productKey;

        // プロダクトキーであるか否か
        private bool _isProductKey;

        // インストールコード
        private string _installCode;

        // プロキシオプション
        private Belnedex.NetworkLicense.ProductManageArgs.ProxyOptionAgrs _proxyOptionAgrs;

        // ライセンスであるか否か
        private bool _isLicense;

        // 契約残日数
        private int _contractRemainderDays = -1;

        // クラシックライセンス
        private Belnedex.LicenseObjects.License _classicLicense;

        // USBライセンス
        private usbLicense _usbLicense;

        // ライセンス認証RegKeyパス
        private string _licenseActivateRegKeyPath;

        // ライセンスロックミューテックス名
        private string _licenseLockMutexName;

        // ライセンスプロセスミューテックス名
        private string _licenseProcessMutexName;

        // ライセンスロックミューテックス
        private System.Threading.Mutex _licenseLockMutex;

        // ライセンスプロセスミューテックス
        private System.Threading.Mutex _licenseProcessMutex;

        // サーバー接続障害モードであるか否か
        private bool _isServerConnectionDisorderMode;

        // サーバー接続障害の終了日時
        private DateTime _serverConnectionDisorderEndTime = DateTime.MinValue;

        // サーバー接続障害の経過分数
        private int _serverConnectionDisorderUpMinutes;

        // ネットワーク版原因種類
        private Belnedex.NetworkLicense.ProductManage.JustCauseTypes _networkJustCauseType;

        // ネットワーク版原因
        private string _networkJustCause;

        // Disposeが実行されているか否か
        private bool isDisposed;

        // ユーザー番号
        private int _userNumber;

        // サーバルートフォルダ
        private string _serverRootDir = "";

        #endregion
        //--------------------------------------------------------


        #region コンストラクタ、デストラクタ、Disposeメソッド
        //========================================================
        //
        // コンストラクタ、デストラクタ、Disposeメソッド
        //
        //========================================================

        /// <summary>
        /// LicenseManagerクラスコンストラクタ
        /// </summary>
        /// <param name="serverRootDir">サーバルートフォルダ</param>
        /// <param name="contractType">契約種類</param>
        /// <param name="programCompanyName">プログラム会社名</param>
        /// <param name="programName">プログラム名</param>
        /// <param name="appMajorAndMinorVersion">アプリケーションメジャーマイナーバージョン(例：1.5)</param>
        /// <param name="subProgramName">サブプログラム名</param>
        /// <param name="installFolderRegValueName">インストール先フォルダーのレジストリー値名</param>
        /// <param name="appNumberOfInCompany">社内版の製品番号</param>
        /// <param name="appNumberOfUniversal">ユニバーサル版の製品番号</param>
        /// <param name="productKeyFirstBlockName">プロダクトキー上限数のレジストリー値名</param>
        public LicenseManager(string serverRootDir,
        ContractTypes contractType,
            string programCompanyName,
            string programName,
            string appMajorAndMinorVersion,
            string subProgramName,
            string installFolderRegValueName,
            int appNumberOfInCompany,
            int appNumberOfUniversal,
            string productKeyFirstBlockName) {
            // Logs every argument on entry; the end log after the assignments repeats the same
            // format string and arguments.
            logger.Info(AlriDex.Common.LogUtility.GetStartLog("serverRootDir:{0} - ContractTypes:{1} - programCompanyName:{2} - programName:{3} - appMajorAndMinorVersion:{4} - subProgramName:{5} - installFolderRegValueName:{6} - appNumberOfInCompany:{7} - appNumberOfUniversal:{8} - productKeyFirstBlockName:{9}",
                serverRootDir,
            contractType,
                programCompanyName,
                programName,
                appMajorAndMinorVersion,
                subProgramName,
                installFolderRegValueName,
                appNumberOfInCompany,
                appNumberOfUniversal,
                productKeyFirstBlockName));

            // Only stores the arguments and reads no registry, so LicenseType stays None,
            // UserNumber 0 and IsProductKey false until LoadData runs.
            _serverRootDir = serverRootDir;
            _contractType = contractType;
            _programCompanyName = programCompanyName;
            _programName = programName;
            _appMajorAndMinorVersion = appMajorAndMinorVersion;
            _subProgramName = subProgramName;
            _installFolderRegValueName = installFolderRegValueName;
            _appNumberOfInCompany = appNumberOfInCompany;
            _appNumberOfUniversal = appNumberOfUniversal;
            _productKeyFirstBlockName = productKeyFirstBlockName;

            // GetExecutingAssembly returns the assembly that contains this class, so _appVersion
            // is this assembly's version, and that version is what every ProductManageArgs below
            // is given.
            System.Reflection.AssemblyName asmInfo = System.Reflection.Assembly.GetExecutingAssembly().GetName();
            _appVersion = asmInfo.Version;
            // Relative key path under HKEY_LOCAL_MACHINE; company "C", program "P", version "1.5"
            // and sub-program "S" give Software\C\P\1.5\S\License. LoadData reads from it, and the
            // per-key HKEY_CURRENT_USER path extends it with the product key.
            _installedLicenseRegKeyPath = @"Software\" +
                _programCompanyName + @"\" +
                _programName + @"\" +
                _appMajorAndMinorVersion + @"\" +
                subProgramName + @"\" + _licenseInfoRegistryKeyName;

            logger.Info(AlriDex.Common.LogUtility.GetEndLog("serverRootDir:{0} - ContractTypes:{1} - programCompanyName:{2} - programName:{3} - appMajorAndMinorVersion:{4} - subProgramName:{5} - installFolderRegValueName:{6} - appNumberOfInCompany:{7} - appNumberOfUniversal:{8} - productKeyFirstBlockName:{9}",
                serverRootDir,
            contractType,
                programCompanyName,
                programName,
                appMajorAndMinorVersion,
                subProgramName,
                installFolderRegValueName,
                appNumberOfInCompany,
                appNumberOfUniversal,
                productKeyFirstBlockName));
        }

        /// <summary>
        /// Dispose
        /// </summary>
        /// <param name="disposing">disposing</param>
        protected virtual void Dispose(Boolean disposing) {
            // Follows the standard dispose pattern: managed objects are touched only when
            // disposing is true, and the isDisposed flag makes repeated calls skip the release
            // block and only log.
            logger.Info(AlriDex.Common.LogUtility.GetStartLog("disposing:{0}", disposing));
            logger.DebugFormat("isDisposed:{0} ", isDisposed);
            if (!isDisposed) {
                logger.DebugFormat("disposing:{0} ", disposing);
                if (disposing) {
                    // The classic license object is the only member released here;
                    // TryActivateOfLicenseID also disposes it and sets it to null whenever its
                    // check fails, so it is non-null only after a passing LicenseID check.
                    logger.DebugFormat("_classicLicense:{0} ", _classicLicense);
                    if (_classicLicense != null) {
                        _classicLicense.Dispose();
                        _classicLicense = null;
                    }
                }
            }
            // Set after either branch, so any later call finds isDisposed true and releases
            // nothing.
            isDisposed = true;
            logger.Info(AlriDex.Common.LogUtility.GetEndLog("disposing:{0}", disposing));
        }

        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose() {
            logger.Info(AlriDex.Common.LogUtility.GetStartLog(""));
            // Dispose(true) releases the classic license, then SuppressFinalize tells the garbage
            // collector this instance needs no finalization.
            Dispose(true);
            GC.SuppressFinalize(this);
            logger.Info(AlriDex.Common.LogUtility.GetEndLog(""));
        }

        #endregion
        //--------------------------------------------------------


        #region メソッド
        //========================================================
        //
        // メソッド
        //
        //========================================================

        /// <summary>
        /// インストール済みライセンスレジストリーのフルパスを取得する
        /// </summary>
        /// <returns></returns>
        public string InstalledLicenseRegKeyFullPath {
            // Prefixes the same relative path that LoadData opens under Registry.LocalMachine,
            // giving the full form used by the registry editor, e.g.
            // HKEY_LOCAL_MACHINE\Software\C\P\1.5\S\License.
            get { return @"HKEY_LOCAL_MACHINE\" + _installedLicenseRegKeyPath; }
        }

        /// <summary>
        /// ライセンス種類を取得する
        /// </summary>
        /// <returns></returns>
        public LicenseTypes LicenseType {
            // Stays None until LoadData parses the "LicenseType" value, and is also None when that
            // value is missing or is not one of the enum names.
            get { return _licenseType; }
        }

        /// <summary>
        /// 社内版の製品番号を取得する
        /// </summary>
        /// <returns>社内版の製品番号</returns>
        public int AppNumberOfInCompany {
            get {
                return _appNumberOfInCompany;
            }
        }

        /// <summary>
        /// ユニバーサル版の製品番号を取得する
        /// </summary>
        /// <returns>ユニバーサル版の製品番号</returns>
        public int AppNumberOfUniversal {
            get {
                return _appNumberOfUniversal;
            }
        }

        /// <summary>
        /// ユーザ名を取得する
        /// </summary>
        public string UserName {
            get {
                return _userName;
            }
        }

        /// <summary>
        /// 会社名を取得する
        /// </summary>
        public string CompanyName {
            get {
                return _companyName;
            }
        }

        /// <summary>
        /// プロダクトキーかどうかを取得する
        /// </summary>
        public bool IsProductKey {
            get {
                // After LoadData this is true for a non-Online type whenever the key is non-empty,
                // and for Online only when ProductManage.IsProductKeyValid accepted the key.
                return _isProductKey;
            }
        }

        /// <summary>
        /// プロダクトキーを取得する
        /// </summary>
        public string ProductKey {
            get {
                return _productKey;
            }
        }

        /// <summary>
        /// ユーザー番号を取得する
        /// </summary>
        public int UserNumber {
            get {
                // Set by LoadData from the product key through ProductManage.GetUserNumber; before
                // LoadData it is 0, which falls outside both trial ranges.
                return _userNumber;
            }
        }

        /// <summary>
        /// 試用版ユーザーであるか否かを取得する
        /// </summary>
        public bool IsTrialUser {
            get {
                bool returnValues = false;
                // Inclusive range 200000 to 299999: 250000 is a trial user, 300000 is not and
                // falls in the no-limit range instead. TryActivateOfOnline gives trial users no
                // offline grace period.
                if (UserNumber >= _trialUserNumberStart && UserNumber <= _trialUserNumberEnd) {
                    returnValues = true;
                }
                return returnValues;
            }
        }

        /// <summary>
        /// 無制限試用版ユーザーであるか否かを取得する
        /// </summary>
        public bool IsNoLimitTrialUser {
            get {
                bool returnValues = false;
                // Inclusive range 300000 to 399999; this class exposes the flag but does not use
                // it in any of its own decisions.
                if (UserNumber >= _noLimitTrialUserNumberStart && UserNumber <= _noLimitTrialUserNumberEnd) {
                    returnValues = true;
                }
                return returnValues;
            }
        }

        /// <summary>
        /// ライセンスであるか否かを取得する
        /// </summary>
        public bool IsLicense {
            get {
                // Reset to false at the start of every TryActivate and RefreshOnlineStatus and at
                // the end of ReleaseLicense for Online licenses; only the two activation paths and
                // RefreshOnlineStatus set it to true.
                return _isLicense;
            }
        }

        /// <summary>
        /// 契約残日数を取得する
        /// </summary>
        /// <remarks>取得元はライセンスの契約残日数ではなく契約残日数を直接使用しています。</remarks>
        public int ContractRemainderDays {
            get {
                // A value of -1 means no figure was obtained in the last check; TryActivate and
                // RefreshOnlineStatus reset it to -1 before asking again.
                return _contractRemainderDays;
            }
        }

        /// <summary>
        /// サーバー接続障害モードであるか否かを取得する
        /// </summary>
        public bool IsServerConnectionDisorderMode {
            get {
                // True once a server timeout has opened the grace window in this instance;
                // ClearServerConnectionDisorderValues is the only place that sets it back to
                // false.
                return _isServerConnectionDisorderMode;
            }
        }

        /// <summary>
        /// インストール済みライセンスレジストリーからデータを読み込む
        /// </summary>
        public void LoadData() {
            logger.Info(AlriDex.Common.LogUtility.GetStartLog(""));

            // All installed-license values are machine-wide and only opened read-only here; the
            // values this class writes all go to the per-key path under HKEY_CURRENT_USER.
            Microsoft.Win32.RegistryKey parentKey = Microsoft.Win32.Registry.LocalMachine;

            // Enum.TryParse sets the out field to the enum default on failure, so a missing value
            // (read as "") or an unknown name leaves the type as None, and TryActivate then checks
            // nothing.
            Enum.TryParse(GetRegStringValue(
                        parentKey,
                        _installedLicenseRegKeyPath,
                        "LicenseType",
                        ""), out _licenseType);

            _companyName = GetRegStringValue(
                parentKey,
                _installedLicenseRegKeyPath,
                "CompanyName",
                "");

            _userName = GetRegStringValue(
                parentKey,
                _installedLicenseRegKeyPath,
                "UserName",
                "");

            _productKey = GetRegStringValue(
                parentKey,
                _installedLicenseRegKeyPath,
                "ProductKey",
                "");

            _installCode = GetRegStringValue(
                parentKey,
                _installedLicenseRegKeyPath,
                "InstallCode",
                "");

            // The user number depends on the product key, so this must follow the ProductKey read
            // above; an empty key is passed through as well.
            _userNumber = Belnedex.NetworkLicense.ProductManage.GetUserNumber(_productKey);

            // Proxy settings are rebuilt on each LoadData; the integer values act as flags where
            // any non-zero value means true, and a missing value or one of another registry type
            // counts as false.
            _proxyOptionAgrs = new Belnedex.NetworkLicense.ProductManageArgs.ProxyOptionAgrs();
            _proxyOptionAgrs.ProxyUse = GetRegIntegerValue(parentKey, _installedLicenseRegKeyPath, "ProxyUse", 0) != 0;
            _proxyOptionAgrs.ProxyFromSystemProperty = GetRegIntegerValue(parentKey, _installedLicenseRegKeyPath, "ProxyFromSystemProperty", 0) != 0;
            _proxyOptionAgrs.ProxyAddress = GetRegStringValue(parentKey, _installedLicenseRegKeyPath, "ProxyAddress", "");
            _proxyOptionAgrs.ProxyUserID = GetRegStringValue(parentKey, _installedLicenseRegKeyPath, "ProxyUserID", "");
            _proxyOptionAgrs.ProxyUserPassWord = GetRegStringValue(parentKey, _installedLicenseRegKeyPath, "ProxyUserPassWord", "");

            logger.DebugFormat("_licenseType:{0} ", _licenseType);
            // For every type other than Online, any non-empty key counts as a product key without
            // validation; the per-key registry path and mutex names are built only in the Online
            // branch below.
            if (_licenseType != LicenseTypes.Online) {
                _isProductKey = false;
                logger.DebugFormat("_productKey.Length:{0} ", _productKey.Length);
                if (_productKey.Length > 0) {
                    _isProductKey = true;
                }
            }
            else {
                _isProductKey = false;
                logger.DebugFormat("_productKey.Length:{0} ", _productKey.Length);
                if (_productKey.Length > 0) {
                    // An exception from the validator is logged and treated like an invalid key,
                    // leaving IsProductKey false, which turns every Online lock, read and save in
                    // this class into a no-op.
                    try {
                        if (Belnedex.NetworkLicense.ProductManage.IsProductKeyValid(_productKey)) {
                            _isProductKey = true;
                        }
                    }
                    catch (Exception ex) {
                        AlriDex.Common.ExceptionUtility.DebugException(ex);
                    }
                }
                logger.DebugFormat("_isProductKey:{0} ", _isProductKey);
                if (_isProductKey) {
                    // With key "K" the per-key path becomes Software\C\P\1.5\S\License\K, and the
                    // mutex names become "C.S1.5.License.Lock.K" and "C.S1.5.License.Process.K";
                    // sub-program and version are joined without a separator.
                    _licenseActivateRegKeyPath = @"Software\" +
                        _programCompanyName + @"\" +
                        _programName + @"\" +
                        _appMajorAndMinorVersion + @"\" +
                        _subProgramName + @"\" + _licenseInfoRegistryKeyName + @"\" + _productKey;

                    _licenseLockMutexName = _programCompanyName + "." +
                        _subProgramName + _appMajorAndMinorVersion + ".License.Lock." + _productKey;

                    _licenseProcessMutexName = _programCompanyName + "." +
                        _subProgramName + _appMajorAndMinorVersion + ".License.Process." + _productKey;
                }
            }

            logger.Info(AlriDex.Common.LogUtility.GetEndLog(""));
        }

        /// <summary>
        /// サーバー接続障害用の有効経過日時を読み込む
        /// </summary>
        /// <returns></returns>
        public DateTime ReadServerConnectionDisorderProgressTime() {
            logger.Info(AlriDex.Common.LogUtility.GetStartLog(""));

            // Defaults to the current time when there is no product key, or when the value is
            // absent, not a number, or not a valid binary DateTime; callers then compare against a
            // time that is already now.
            DateTime returnValues = DateTime.Now;
            logger.DebugFormat("_isProductKey:{0} ", _isProductKey);
            if (_isProductKey) {
                // The value is a DateTime.ToBinary result stored as decimal text, which keeps the
                // DateTime Kind through the round trip.
                string binaryStr = GetRegStringValue(
                            Microsoft.Win32.Registry.CurrentUser,
                            _licenseActivateRegKeyPath, _scdProgressTimeRegValueName, null);
                logger.DebugFormat("binaryStr:{0} ", binaryStr);
                if (binaryStr != null) {
                    long binaryValue = 0;
                    if (Int64.TryParse(binaryStr, out binaryValue)) {
                        try {
                            returnValues = DateTime.FromBinary(binaryValue);
                        }
                        catch (Exception ex) {
                            AlriDex.Common.ExceptionUtility.DebugException(ex);
                        }
                    }
                }
            }

            logger.Info(AlriDex.Common.LogUtility.GetEndLog(""));
            return returnValues;
        }

        /// <summary>
        /// サーバー接続障害用の有効経過日時を保存する
        /// </summary>
        public void SaveServerConnectionDisorderNewProgressTime() {
            logger.Info(AlriDex.Common.LogUtility.GetStartLog(""));

            logger.DebugFormat("_isProductKey:{0} ", _isProductKey);
            if (_isProductKey) {
                // Stamps the current time as the latest moment the program ran during an outage;
                // GetServerConnectionDisorderUpMinutes returns 0 for a clock that reads earlier
                // than this stamp.
                string binaryStr = DateTime.Now.ToBinary().ToString();
                UpdateRegStringValue(
                    Microsoft.Win32.Registry.CurrentUser,
                    _licenseActivateRegKeyPath, _scdProgressTimeRegValueName, binaryStr);
            }

            logger.Info(AlriDex.Common.LogUtility.GetEndLog(""));
        }

        /// <summary>
        /// サーバー接続障害用の値を消去する
        /// </summary>
        public void ClearServerConnectionDisorderValues() {
            logger.Info(AlriDex.Common.LogUtility.GetStartLog(""));

            // In-memory outage state is reset even without a product key; the registry values are
            // deleted only when a per-key path exists.
            _isServerConnectionDisorderMode = false;
            _serverConnectionDisorderEndTime = DateTime.MinValue;
            _serverConnectionDisorderUpMinutes = 0;

            logger.DebugFormat("_isProductKey:{0} ", _isProductKey);
            if (_isProductKey) {
                // Removing the end time means the next timeout opens a fresh 12-hour window
                // through CreateServerConnectionDisorderEndTime.
                DeleteRegValue(
                    Microsoft.Win32.Registry.CurrentUser,
                    _licenseActivateRegKeyPath,
                    _scdEndTimeRegValueName);

                DeleteRegValue(
                    Microsoft.Win32.Registry.CurrentUser,
                    _licenseActivateRegKeyPath,
                    _scdProgressTimeRegValueName);
            }

            logger.Info(AlriDex.Common.LogUtility.GetEndLog(""));
        }

        /// <summary>
        /// サーバー接続障害の経過分数を取得する
        /// </summary>
        public static int GetServerConnectionDisorderUpMinutes(DateTime progressTime, DateTime endTime) {
            logger.Info(AlriDex.Common.LogUtility.GetStartLog("progressTime:{0} - endTime:{1}", progressTime, endTime));

            // Remaining grace is counted only while the clock lies between the last progress stamp
            // and the end time, so a clock set back before progressTime or moved past endTime
            // yields 0 minutes.
            TimeSpan upTime = TimeSpan.FromTicks(0);
            DateTime currentTime = DateTime.Now;
            if (progressTime.CompareTo(currentTime) <= 0  &&
                currentTime.CompareTo(endTime) <= 0) {
                // Example: end 21:41:00 and now 09:41:37 give 11:59:23, about 719.4 minutes, which
                // the rounding below turns into 720.
                upTime = endTime.Subtract(currentTime);
            }

            if (upTime.TotalMinutes < 0) {
                logger.DebugFormat("upTime.TotalMinutes:{0} ", upTime.TotalMinutes);
                upTime = TimeSpan.FromTicks(0);
            }
            else if (upTime.TotalHours > _maxConnectionDisorderUpTime) {
                logger.DebugFormat("upTime.TotalHours:{0} ", upTime.TotalHours);
                logger.DebugFormat("_maxConnectionDisorderUpTime:{0} ", _maxConnectionDisorderUpTime);
                upTime = TimeSpan.FromHours(_maxConnectionDisorderUpTime);
            }
            // Math.Ceiling rounds any partial minute up, so 0.2 minutes left still returns 1 and
            // keeps the license; only an exactly zero span returns 0.
            int returnValues = Convert.ToInt32(Math.Ceiling(upTime.TotalMinutes));

            logger.Info(AlriDex.Common.LogUtility.GetEndLog("progressTime:{0} - endTime:{1}", progressTime, endTime));
            return returnValues;
        }

        /// <summary>
        /// アクティベーションの試行を行う
        /// </summary>
        public void TryActivate(ActivatePointTypes activatePointType) {
            logger.Info(AlriDex.Common.LogUtility.GetStartLog("ActivatePointTypes:{0}", activatePointType));

            // Results of the previous check are cleared first, so a type with no branch below
            // (None, USB or the unknown value) ends with IsLicense false, days -1, the cause type
            // at its zero value and no cause text.
            _isLicense = false;
            _contractRemainderDays = -1;
            _networkJustCauseType = 0;
            _networkJustCause = null;

            logger.DebugFormat("_licenseType:{0} ", _licenseType);
            // USB licenses get no check in this method; only LicenseID and Online have activation
            // paths.
            if (_licenseType != LicenseTypes.USB) {
                if (_licenseType == LicenseTypes.LicenseID) {
                    TryActivateOfLicenseID(activatePointType);
                }
                else if (_licenseType == LicenseTypes.Online) {
                    TryActivateOfOnline(activatePointType);
                }
            }

            logger.Info(AlriDex.Common.LogUtility.GetEndLog("ActivatePointTypes:{0}", activatePointType));
        }

        /// <summary>
        /// ライセンスを解除する
        /// </summary>
        public void ReleaseLicense() {
            logger.Info(AlriDex.Common.LogUtility.GetStartLog(""));

            logger.DebugFormat("_licenseType:{0} ", _licenseType);
            // Only Online licenses are released; other types return without touching the mutexes
            // or IsLicense.
            if (_licenseType == LicenseTypes.Online) {
                bool isReleaseRetry;
                // Repeats while the server could not be reached and the user answers Yes to the
                // retry prompt; when LockLicenseProcess returns false (no product key, or the user
                // cancels the wait) the loop ends after one pass.
                do {
                    isReleaseRetry = false;
                    if (LockLicenseProcess()) {
                        bool isLastProcess = false;
                        logger.DebugFormat("_licenseProcessMutex:{0} ", _licenseProcessMutex);
                        // This process closes its own handle on the process mutex first, so the
                        // OpenExisting probe below succeeds only if another process still holds a
                        // handle under the same name.
                        if (_licenseProcessMutex != null) {
                            _licenseProcessMutex.Close();
                            _licenseProcessMutex.Dispose();
                            _licenseProcessMutex = null;
                        }
                        try {
                            // A named mutex exists only while some handle to it is open, so any
                            // failure to open it here is taken to mean no other process remains
                            // and this one is the last.
                            System.Threading.Mutex.OpenExisting(_licenseProcessMutexName);
                        }
                        catch (Exception ex) {
                            AlriDex.Common.ExceptionUtility.DebugException(ex);
                            isLastProcess = true;
                        }

                        logger.DebugFormat("_isProductKey:{0} ", _isProductKey);
                        logger.DebugFormat("_isLicense:{0} ", _isLicense);
                        logger.DebugFormat("isLastProcess:{0} ", isLastProcess);
                        // The server release is sent only from the last process, and only with a
                        // product key and an active license, so processes that exit earlier leave
                        // the shared activation in place.
                        if (_isProductKey && _isLicense && isLastProcess) {
                            logger.DebugFormat("_isServerConnectionDisorderMode:{0} ", _isServerConnectionDisorderMode);
                            // サーバー接続障害の場合は解除しない ここから ***********************************
                            if (_isServerConnectionDisorderMode) {
                                SaveServerConnectionDisorderNewProgressTime();
                            }
                            else
                            // サーバー接続障害の場合は解除しない ここまで ***********************************
                            {
                                // The stored activation code goes with the release request; the
                                // two empty strings are ProductManageArgs arguments this class
                                // always leaves blank.
                                string activateionCode = ReadActivateionCode();

                                var asmInfo = new Belnedex.NetworkLicense.ProductManageArgs(this._serverRootDir,
                                    _productKey,
                                    _appNumberOfUniversal,
                                    _appVersion,
                                    "",
                                    "",
                                    _installCode,
                                    activateionCode);
                                asmInfo.ProxyOption = this._proxyOptionAgrs;

                                // ProductManage is used through dynamic, so Release,
                                // JustCauseType, JustCause and DaysLeftOfContract are bound at run
                                // time and a missing member fails only when these lines execute.
                                dynamic proManage = new Belnedex.NetworkLicense.ProductManage();
                                proManage.Release(asmInfo);
                                _networkJustCauseType = proManage.JustCauseType;
                                _networkJustCause = proManage.JustCause;

                                logger.DebugFormat("_networkJustCauseType：{0}", _networkJustCauseType);
                                // Any cause other than the two connection failures counts as a
                                // server answer: the cached days are updated, the activation code
                                // value is deleted (SaveActivateionCode deletes on an empty
                                // string) and outage values are cleared.
                                if (_networkJustCauseType != Belnedex.NetworkLicense.ProductManage.JustCauseTypes.ServerConnectionFailure &&
                                    _networkJustCauseType !=Belnedex.NetworkLicense.ProductManage.JustCauseTypes.ServerConnectionFailureTimeout) {
                                    _contractRemainderDays = proManage.DaysLeftOfContract;
                                    SaveActivateionCode("");
                                    SaveContractRemainderDays(_contractRemainderDays);
                                    ClearServerConnectionDisorderValues();
                                }
                                else {
                                    // A connection failure keeps the local activation code and
                                    // lets the loop condition ask the user whether to try again.
                                    isReleaseRetry = true;
                                }
                            }
                        }
                        // Runs on every path after a successful lock, including the outage path
                        // and the not-last-process path.
                        UnlockLicenseProcess();
                    }
                    logger.DebugFormat("isReleaseRetry:{0} ", isReleaseRetry);
                } while (isReleaseRetry && ShowMessageNonRelease());

                logger.DebugFormat("_licenseLockMutex:{0} ", _licenseLockMutex);
                // The lock mutex handle is dropped once releasing ends; LockLicenseProcess creates
                // a new one if the instance is used again.
                if (_licenseLockMutex != null) {
                    _licenseLockMutex.Close();
                    _licenseLockMutex.Dispose();
                    _licenseLockMutex = null;
                }

                // IsLicense is cleared whether or not the server release succeeded.
                _isLicense = false;
            }

            logger.Info(AlriDex.Common.LogUtility.GetEndLog(""));
        }

        /// <summary>
        /// オンラインライセンスのステータスを更新する
        /// </summary>
        public void RefreshOnlineStatus() {
            logger.Info(AlriDex.Common.LogUtility.GetStartLog(""));

            // Only Online licenses are refreshed; for other types the earlier IsLicense and day
            // count are kept.
            if (_licenseType == LicenseTypes.Online) {
                _isLicense = false;
                _contractRemainderDays = -1;
                _networkJustCauseType = 0;
                _networkJustCause = null;

                // Without a product key the state stays as just reset, so a refresh can turn
                // IsLicense from true to false.
                if (_isProductKey) {
                    if (LockLicenseProcess()) {
                        string activateionCode = ReadActivateionCode();

                        var asmInfo = new Belnedex.NetworkLicense.ProductManageArgs(this._serverRootDir,
                            _productKey,
                            _appNumberOfUniversal,
                            _appVersion,
                            "",
                            "",
                            _installCode,
                            activateionCode);
                        asmInfo.ProxyOption = this._proxyOptionAgrs;

                        dynamic proManage = new Belnedex.NetworkLicense.ProductManage();
                        // The second argument is 0 here; TryActivateOfOnline passes 1 at startup
                        // and 0 after a save in the same position.
                        proManage.GetStatus(asmInfo, 0);
                        _networkJustCauseType = proManage.JustCauseType;
                        _networkJustCause = proManage.JustCause;

                        logger.DebugFormat("_networkJustCauseType：{0}", _networkJustCauseType);
                        // Any cause other than the two connection failures sets IsLicense and
                        // caches the days; on a connection failure IsLicense stays false, with no
                        // outage grace as TryActivateOfOnline applies.
                        if (_networkJustCauseType != Belnedex.NetworkLicense.ProductManage.JustCauseTypes.ServerConnectionFailure &&
                            _networkJustCauseType != Belnedex.NetworkLicense.ProductManage.JustCauseTypes.ServerConnectionFailureTimeout) {
                            _isLicense = true;
                            _contractRemainderDays = proManage.DaysLeftOfContract;
                            SaveContractRemainderDays(_contractRemainderDays);
                        }

                        UnlockLicenseProcess();
                    }
                }

            }

            logger.Info(AlriDex.Common.LogUtility.GetEndLog(""));
        }

        /// <summary>
        /// 未認証メッセージを表示する
        /// </summary>
        public void ShowMessageNonActivate() {
            // Starts with the authentication-failure message and, when the last check recorded a
            // cause, appends the cause heading and its text; with no cause only the first message
            // is shown.
            string message = "";
            message += AlriDex.Common.StringUtility.GetMessage(AlriDex.Common.CommonParams.ライセンス_認証失敗);
            if (_networkJustCause != null) {
                message += AlriDex.Common.StringUtility.GetMessage(AlriDex.Common.CommonParams.ライセンス_原因);
                message += _networkJustCause;
            }

            messageBoxShow(
                message,
            _programName,
                MessageBoxButtons.OK,
                MessageBoxIcon.Warning);
        }

        /// <summary>
        /// 保存後未認証メッセージを表示する
        /// </summary>
        public void ShowMessageNonActivateAfterSave() {
            // Same layout as ShowMessageNonActivate, but opens with the message used when a save
            // has completed.
            string message = AlriDex.Common.StringUtility.GetMessage(AlriDex.Common.CommonParams.ライセンス_保存完了後_認証失敗);
            if (_networkJustCause != null) {
                message += AlriDex.Common.StringUtility.GetMessage(AlriDex.Common.CommonParams.ライセンス_原因);
                message += _networkJustCause;
            }

            messageBoxShow(
                message,
            _programName,
                MessageBoxButtons.OK,
                MessageBoxIcon.Warning);
        }

        /// <summary>
        /// リトライ確認メッセージを表示する
        /// </summary>
        /// <returns></returns>
        public bool ShowMessageNonRelease() {
            logger.Info(AlriDex.Common.LogUtility.GetStartLog(""));

            // ReleaseLicense uses this method's result as its retry condition.
            string message = AlriDex.Common.StringUtility.GetMessage(AlriDex.Common.CommonParams.ライセンス_認証解除_失敗);
            if (_networkJustCause != null) {
                message += AlriDex.Common.StringUtility.GetMessage(AlriDex.Common.CommonParams.ライセンス_原因);
                message += _networkJustCause;
            }

            // Any answer other than Yes returns false and so ends the release loop.
            bool returnValues = true;
            if (messageBoxShow(
                message,
            _programName,
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Warning) != DialogResult.Yes) {
                returnValues = false;
            }

            logger.Info(AlriDex.Common.LogUtility.GetEndLog(""));
            return returnValues;
        }

        /// <summary>
        /// 認証サーバー障害からの復旧メッセージを表示する
        /// </summary>
        public void ShowMessageConnectionRecoveryActivate() {
            logger.Info(AlriDex.Common.LogUtility.GetStartLog(""));
            // Uses the information icon, unlike the warning boxes above.
            messageBoxShow(
                AlriDex.Common.StringUtility.GetMessage(AlriDex.Common.CommonParams.ライセンス_認証サーバー復旧_認証完了),
            _programName,
                MessageBoxButtons.OK,
                MessageBoxIcon.Information);
            logger.Info(AlriDex.Common.LogUtility.GetEndLog(""));
        }

        /// <summary>
        /// 認証サーバー障害発令時の暫定認証メッセージを表示する
        /// </summary>
        public void ShowMessageConnectionDisorderStarting() {
            logger.Info(AlriDex.Common.LogUtility.GetStartLog(""));
            messageBoxShow(
                AlriDex.Common.StringUtility.GetMessage(AlriDex.Common.CommonParams.ライセンス_認証サーバー障害_仮認証),
            _programName,
                MessageBoxButtons.OK,
                MessageBoxIcon.Warning);
            logger.Info(AlriDex.Common.LogUtility.GetEndLog(""));
        }

        /// <summary>
        /// ライセンスの種類を表示用に取得する
        /// </summary>
        public string GetLicenseTypeText() {
            logger.Info(AlriDex.Common.LogUtility.GetStartLog(""));

            // Starts from the unknown-type text, which is what None and the unknown enum value
            // return.
            string returnValues = AlriDex.Common.StringUtility.GetMessage(AlriDex.Common.CommonParams.ライセンス_種類_不明);
            switch (LicenseType) {
                case LicenseTypes.Online:
                    returnValues = AlriDex.Common.StringUtility.GetMessage(AlriDex.Common.CommonParams.ライセンス_種類_オンライン);
                    break;
                case LicenseTypes.USB:
                    returnValues = AlriDex.Common.StringUtility.GetMessage(AlriDex.Common.CommonParams.ライセンス_種類_USB);
                    // The in-company suffix is added only when a USB license object exists and its
                    // product number equals the in-company product number given to the
                    // constructor.
                    if (_usbLicense != null &&
                        _usbLicense.ProductID == this._appNumberOfInCompany) {
                        returnValues += AlriDex.Common.StringUtility.GetMessage(AlriDex.Common.CommonParams.ライセンス_種類_社内版);
                    }
                    break;
                case LicenseTypes.LicenseID:
                    returnValues = AlriDex.Common.StringUtility.GetMessage(AlriDex.Common.CommonParams.ライセンス_種類_ライセンスID);
                    break;
            }

            logger.Info(AlriDex.Common.LogUtility.GetEndLog(""));
            return returnValues;
        }

        /// <summary>
        /// ライセンスのステータスを表示用に取得する
        /// </summary>
        public string GetLicenseStatusText() {
            logger.Info(AlriDex.Common.LogUtility.GetStartLog(""));

            // Starts from the invalid-status text; each case replaces it only when IsLicense is
            // true.
            string returnValues = AlriDex.Common.StringUtility.GetMessage(AlriDex.Common.CommonParams.ライセンス_状態_無効);
            switch (LicenseType) {
                case LicenseTypes.Online:
                    if (IsLicense) {
                        // An Online license that is held only through the outage grace window is
                        // shown with the provisional-validity text.
                        if (IsServerConnectionDisorderMode) {
                            returnValues = AlriDex.Common.StringUtility.GetMessage(AlriDex.Common.CommonParams.ライセンス_状態_有効_仮認証);
                        }
                        else {
                            returnValues = AlriDex.Common.StringUtility.GetMessage(AlriDex.Common.CommonParams.ライセンス_状態_有効);
                        }
                    }
                    break;
                case LicenseTypes.USB:
                    if (IsLicense) {
                        if (_usbLicense != null) {
                            returnValues = AlriDex.Common.StringUtility.GetMessage(AlriDex.Common.CommonParams.ライセンス_状態_有効);
                            // For a time-limited license the start and end dates are appended,
                            // each formatted with the format string taken from the message table.
                            if (_usbLicense.LimitNothing == false) {
                                returnValues += AlriDex.Common.StringUtility.GetMessage(AlriDex.Common.CommonParams.ライセンス_状態_期間,
                                    _usbLicense.StartDate.ToString(AlriDex.Common.StringUtility.GetMessage(AlriDex.Common.CommonParams.ライセンス_状態_期間_形式)),
                                    _usbLicense.EndDate.ToString(AlriDex.Common.StringUtility.GetMessage(AlriDex.Common.CommonParams.ライセンス_状態_期間_形式)));
                            }
                        }
                    }
                    break;
                case LicenseTypes.LicenseID:
                    if (IsLicense) {
                        // The classic license is non-null here only after a passing LicenseID
                        // check, because failed checks dispose it.
                        if (_classicLicense != null) {
                            Belnedex.LicenseObjects.LicenseState atLicenseState = _classicLicense.GetLicenseState();
                            returnValues = AlriDex.Common.StringUtility.GetMessage(AlriDex.Common.CommonParams.ライセンス_状態_有効);
                            if (atLicenseState.LimitNothing == false) {
                                returnValues += AlriDex.Common.StringUtility.GetMessage(AlriDex.Common.CommonParams.ライセンス_状態_期間,
                                    atLicenseState.StartDate.ToString(AlriDex.Common.StringUtility.GetMessage(AlriDex.Common.CommonParams.ライセンス_状態_期間_形式)),
                                    atLicenseState.EndDate.ToString(AlriDex.Common.StringUtility.GetMessage(AlriDex.Common.CommonParams.ライセンス_状態_期間_形式)));
                            }
                        }
                    }
                    break;
                default:
                    // None and the unknown type show the valid text only when IsLicense is true,
                    // which TryActivate does not set for them.
                    if (IsLicense) {
                        returnValues = AlriDex.Common.StringUtility.GetMessage(AlriDex.Common.CommonParams.ライセンス_状態_有効);
                    }
                    break;
            }

            logger.Info(AlriDex.Common.LogUtility.GetEndLog(""));
            return returnValues;
        }

        #endregion
        //--------------------------------------------------------


        #region 非公開メソッド
        //========================================================
        //
        // 非公開メソッド
        //
        //========================================================

        /// <summary>
        /// ライセンスプロセスをロックする
        /// </summary>
        /// <returns></returns>
        private bool LockLicenseProcess() {
            logger.Info(AlriDex.Common.LogUtility.GetStartLog(""));

            // Returns true only when a product key exists and this thread now owns the lock mutex;
            // callers pair a true result with exactly one UnlockLicenseProcess.
            bool returnValues = false;

            if (_isProductKey) {
                // The lock mutex is created once, without initial ownership, and reused; if
                // creation throws, the handle stays null and the method returns false.
                if (_licenseLockMutex == null) {
                    try {
                        _licenseLockMutex = new System.Threading.Mutex(false, _licenseLockMutexName);
                    }
                    catch (Exception ex) {
                        AlriDex.Common.ExceptionUtility.DebugException(ex);
                    }
                }

                if (_licenseLockMutex != null) {
                    do {
                        // Waits up to 30 seconds (30000 ms); on timeout the user is told another
                        // process is authenticating, Retry waits another 30 seconds and Cancel
                        // returns false.
                        if (_licenseLockMutex.WaitOne(30000)) {
                            returnValues = true;
                            break;
                        }
                    } while (messageBoxShow(
                        AlriDex.Common.StringUtility.GetMessage(AlriDex.Common.CommonParams.ライセンス_他プロセス_認証中),
                    _programName,
                        MessageBoxButtons.RetryCancel,
                        MessageBoxIcon.Warning) == DialogResult.Retry);
                }
            }

            // The process mutex is never waited on; an open handle under its name is what lets
            // ReleaseLicense detect that another process with the same key is still running.
            if (returnValues && _licenseProcessMutex == null) {
                _licenseProcessMutex = new System.Threading.Mutex(false, _licenseProcessMutexName);
            }

            logger.Info(AlriDex.Common.LogUtility.GetEndLog(""));
            return returnValues;
        }

        /// <summary>
        /// ライセンスプロセスをアンロックする
        /// </summary>
        private void UnlockLicenseProcess() {
            logger.Info(AlriDex.Common.LogUtility.GetStartLog(""));

            if (_isProductKey) {
                if (_licenseLockMutex != null) {
                    // Must only follow a true result from LockLicenseProcess on the same thread,
                    // because ReleaseMutex throws when the calling thread does not own the mutex.
                    _licenseLockMutex.ReleaseMutex();
                }
            }

            logger.Info(AlriDex.Common.LogUtility.GetEndLog(""));
        }

        /// <summary>
        /// アクティベーションコードを読み込む
        /// </summary>
        /// <returns></returns>
        private string ReadActivateionCode() {
            // Returns "" when there is no product key or no stored value; the code is read from
            // the per-key path under HKEY_CURRENT_USER.
            string returnValues = "";

            if (_isProductKey) {
                returnValues = GetRegStringValue(
                    Microsoft.Win32.Registry.CurrentUser,
                    this._licenseActivateRegKeyPath, _activateionCodeRegValueName, "");
            }

            return returnValues;
        }

        /// <summary>
        /// アクティベーションコードを保存する
        /// </summary>
        /// <param name="activateionCode"></param>
        private void SaveActivateionCode(string activateionCode) {
            if (_isProductKey) {
                // An empty code deletes the registry value rather than storing an empty string,
                // which is how ReleaseLicense removes the code.
                if (activateionCode.Length == 0) {
                    DeleteRegValue(
                        Microsoft.Win32.Registry.CurrentUser,
                        _licenseActivateRegKeyPath, _activateionCodeRegValueName);
                }
                else {
                    UpdateRegStringValue(
                        Microsoft.Win32.Registry.CurrentUser,
                        _licenseActivateRegKeyPath, _activateionCodeRegValueName, activateionCode);
                }
            }
        }

        /// <summary>
        /// 契約残日数を読み込む
        /// </summary>
        /// <returns></returns>
        private int ReadContractRemainderDays() {
            // A missing value reads as 0, which the subscription expiry test in
            // TryActivateOfOnline (days < 0) treats as not expired.
            int returnValues = 0;

            if (_isProductKey) {
                returnValues = GetRegIntegerValue(
                    Microsoft.Win32.Registry.CurrentUser,
                    _licenseActivateRegKeyPath, _contractRemainderDaysRegValueName, 0);
            }

            return returnValues;
        }

        /// <summary>
        /// 契約残日数を保存する
        /// </summary>
        /// <param name="contractRemainderDays"></param>
        private void SaveContractRemainderDays(int contractRemainderDays) {
            if (_isProductKey) {
                // Written through SetValue with an int, so it is stored as a DWORD; negative
                // counts are written as they are.
                UpdateRegIntegerValue(
                    Microsoft.Win32.Registry.CurrentUser,
                    _licenseActivateRegKeyPath, _contractRemainderDaysRegValueName, contractRemainderDays);
            }
        }

        /// <summary>
        /// サーバー接続障害用の有効終了日時を作成する
        /// </summary>
        /// <returns></returns>
        private DateTime CreateServerConnectionDisorderEndTime() {
            DateTime returnValues;

            // 現在日時
            DateTime currentTime = DateTime.Now;
            // Without a product key the end time is simply now, which leaves no grace minutes.
            returnValues = currentTime;

            if (_isProductKey) {
                string binaryStr = GetRegStringValue(
                    Microsoft.Win32.Registry.CurrentUser,
                    _licenseActivateRegKeyPath,
                    _scdEndTimeRegValueName, null);
                if (binaryStr == null) {
                    // First timeout of an outage: seconds are cut off and 12 hours added, so
                    // 09:41:37 becomes 21:41:00; the old progress stamp is deleted so the new
                    // window starts without one.
                    returnValues = new DateTime(
                        currentTime.Year,
                        currentTime.Month,
                        currentTime.Day,
                        currentTime.Hour,
                        currentTime.Minute, 0);

                    // 有効期限の提示値は12時間にする。
                    returnValues = returnValues.AddHours(12);

                    binaryStr = returnValues.ToBinary().ToString();
                    UpdateRegStringValue(
                        Microsoft.Win32.Registry.CurrentUser,
                        _licenseActivateRegKeyPath, _scdEndTimeRegValueName, binaryStr);
                    DeleteRegValue(
                        Microsoft.Win32.Registry.CurrentUser,
                        _licenseActivateRegKeyPath, _scdProgressTimeRegValueName);
                }
                else {
                    // A stored end time keeps the original deadline across restarts, so closing
                    // and reopening the program does not extend the 12 hours; an unreadable value
                    // falls back to now.
                    long binaryValue = 0;
                    if (Int64.TryParse(binaryStr, out binaryValue)) {
                        try {
                            returnValues = DateTime.FromBinary(binaryValue);
                        }
                        catch (Exception ex) {
                            AlriDex.Common.ExceptionUtility.DebugException(ex);
                        }
                    }
                }
            }

            return returnValues;
        }

        /// <summary>
        /// LicenseIDライセンスでアクティベーションの試行を行う
        /// </summary>
        private void TryActivateOfLicenseID(ActivatePointTypes activatePointType) {
            logger.Info(AlriDex.Common.LogUtility.GetStartLog("ActivatePointTypes:{0}", activatePointType));

            // クラシックライセンス用処理 ここから ***********************************
            if (_classicLicense != null) {
                // Any earlier classic license object is disposed before a new check, so at most
                // one is held at a time.
                _classicLicense.Dispose();
                _classicLicense = null;
            }

            // Built in CheckOnly mode with the same company, program, version, registry names and
            // universal product number as the rest of this class.
            _classicLicense = new Belnedex.LicenseObjects.License(
                _programCompanyName,
                _programName,
                _appMajorAndMinorVersion,
                _licenseInfoRegistryKeyName,
                _installFolderRegValueName,
                _appNumberOfUniversal,
                _productKeyFirstBlockName,
                    Belnedex.LicenseObjects.LicenseModes.CheckOnly);

            if (_classicLicense.IsLicense() == false) {
                // The wizard appears only at startup; after a save a failed check is only
                // reported. Its title becomes the product key followed by the wizard's own title.
                if (activatePointType == ActivatePointTypes.起動時) {
                    var licenseWizard = new Belnedex.LicenseObjects.LicenseWizard(_classicLicense);

                    // 製品キー＋ウィザードのテキスト
                    licenseWizard.Text = this.ProductKey + " - " + licenseWizard.Text;

                    // ShowDialog blocks until the wizard closes, so the state read below reflects
                    // anything the user entered in it.
                    licenseWizard.ShowDialog();
                }
            }

            Belnedex.LicenseObjects.LicenseState atLicenseState = _classicLicense.GetLicenseState();
            string notLisenceMessage = null;

            logger.DebugFormat("atLicenseState.Status：{0}", atLicenseState.Status);
            // Validity grants the license and computes the days; Invalidity fails without a
            // specific message; any other status fails with the license object's own message, used
            // as the cause text below.
            switch (atLicenseState.Status) {
                case Belnedex.LicenseObjects.LicenseStatus.Validity:
                    _isLicense = true;

                    _contractRemainderDays = GetContractRemainderDays(_classicLicense);
                    break;
                case Belnedex.LicenseObjects.LicenseStatus.Invalidity:
                    break;
                default:
                    notLisenceMessage = _classicLicense.GetLicenseMessage();
                    break;
            }

            if (_isLicense == false) {
                // Disposing on failure keeps the classic license null unless the check passed,
                // which GetLicenseStatusText and Dispose rely on.
                _classicLicense.Dispose();
                _classicLicense = null;
            }
            // クラシックライセンス用処理 ここまで ***********************************

            if (_isLicense == false) {
                // Every failed LicenseID check reports LicenseRecognitionFailure, with either the
                // status message or the fixed recognition-failure message as its text.
                _networkJustCauseType = Belnedex.NetworkLicense.ProductManage.JustCauseTypes.LicenseRecognitionFailure;

                logger.DebugFormat("_networkJustCauseType：{0}", _networkJustCauseType);
                if (notLisenceMessage != null) {
                    _networkJustCause = notLisenceMessage;
                }
                else {
                    _networkJustCause = AlriDex.Common.StringUtility.GetMessage(AlriDex.Common.CommonParams.ライセンス_ライセンスID_認識失敗);
                }
            }

            logger.Info(AlriDex.Common.LogUtility.GetEndLog("ActivatePointTypes:{0}", activatePointType));
        }

        /// <summary>
        /// オンラインライセンスでアクティベーションの試行を行う
        /// </summary>
        private void TryActivateOfOnline(ActivatePointTypes activatePointType) {
            logger.Info(AlriDex.Common.LogUtility.GetStartLog("ActivatePointTypes:{0}", activatePointType));

            // Without a product key, or when the lock is not obtained, nothing runs and IsLicense
            // stays false from TryActivate.
            if (_isProductKey) {
                if (LockLicenseProcess()) {
                    string activateionCode = ReadActivateionCode();

                    var asmInfo = new Belnedex.NetworkLicense.ProductManageArgs(
                        this._serverRootDir,
                        _productKey,
                        _appNumberOfUniversal,
                        _appVersion,
                        "",
                        "",
                        _installCode,
                        activateionCode);

                    asmInfo.ProxyOption = this._proxyOptionAgrs;

                    dynamic proManage = new Belnedex.NetworkLicense.ProductManage();
                    // The second argument is 1 at startup and 0 after a save.
                    proManage.TryActivate(asmInfo, (activatePointType == ActivatePointTypes.起動時) ? 1 : 0);
                    _networkJustCauseType = proManage.JustCauseType;
                    _networkJustCause = proManage.JustCause;

                    logger.DebugFormat("_networkJustCauseType：{0}", _networkJustCauseType);
                    // The server answered: cached days and outage values are refreshed, IsLicense
                    // follows IsActivate alone, and an activation code in asmInfo that differs
                    // from the stored one is saved for the next call.
                    if (_networkJustCauseType != Belnedex.NetworkLicense.ProductManage.JustCauseTypes.ServerConnectionFailure &&
                        _networkJustCauseType != Belnedex.NetworkLicense.ProductManage.JustCauseTypes.ServerConnectionFailureTimeout) {
                        _contractRemainderDays = proManage.DaysLeftOfContract;
                        SaveContractRemainderDays(_contractRemainderDays);
                        ClearServerConnectionDisorderValues();

                        logger.DebugFormat("proManage.IsActivate：{0}", proManage.IsActivate);
                        if (proManage.IsActivate) {
                            _isLicense = true;
                            if (activateionCode != asmInfo.ActivateCode) {
                                SaveActivateionCode(asmInfo.ActivateCode);
                            }
                        }
                    }
                    else {
                        logger.DebugFormat("IsTrialUser：{0}", IsTrialUser);
                        // Trial users get no offline fallback, so a connection failure leaves them
                        // unlicensed.
                        if (IsTrialUser == false) {
                            // The days cached at the last server contact decide expiry offline; a
                            // subscription with a negative count is reported as
                            // ContractPeriodExpired while the server is unreachable.
                            _contractRemainderDays = ReadContractRemainderDays();

                            logger.DebugFormat("_contractType：{0}", _contractType);
                            logger.DebugFormat("_contractRemainderDays：{0}", _contractRemainderDays);
                            if (_contractType == ContractTypes.サブスクリプション契約 &&
                                _contractRemainderDays < 0) {
                                _networkJustCauseType = Belnedex.NetworkLicense.ProductManage.JustCauseTypes.ContractPeriodExpired;
                                _networkJustCause = Belnedex.NetworkLicense.ProductManage.GetErrorMessage(_networkJustCauseType);
                            }
                            // サーバー接続障害の場合の処理 ここから ***********************************
                            else if (_networkJustCauseType == Belnedex.NetworkLicense.ProductManage.JustCauseTypes.ServerConnectionFailureTimeout) {
                                logger.DebugFormat("_isServerConnectionDisorderMode：{0}", _isServerConnectionDisorderMode);
                                // The end time is fixed once per instance; later timeouts in the
                                // same run reuse it.
                                if (!(_isServerConnectionDisorderMode)) {
                                    _serverConnectionDisorderEndTime = CreateServerConnectionDisorderEndTime();
                                    _isServerConnectionDisorderMode = true;
                                }

                                // The previous stamp is read before the new one is written, so the
                                // range check compares now against the last run's stamp; on the
                                // first timeout of an outage it defaults to now.
                                DateTime progressTime = ReadServerConnectionDisorderProgressTime();
                                SaveServerConnectionDisorderNewProgressTime();
                                _serverConnectionDisorderUpMinutes = GetServerConnectionDisorderUpMinutes(
                                    progressTime, _serverConnectionDisorderEndTime);

                                logger.DebugFormat("_serverConnectionDisorderUpMinutes：{0}", _serverConnectionDisorderUpMinutes);
                                // Example: a first timeout at 09:41:37 yields 720 minutes and a
                                // license; after 21:41:00, or with a clock earlier than the last
                                // stamp, the result is 0 and IsLicense stays false.
                                if (_serverConnectionDisorderUpMinutes > 0) {
                                    _isLicense = true;
                                }
                            }
                            // サーバー接続障害の場合の処理 ここまで ***********************************
                        }
                    }

                    UnlockLicenseProcess();
                }
            }

            logger.Info(AlriDex.Common.LogUtility.GetEndLog("ActivatePointTypes:{0}", activatePointType));
        }


        /// <summary>
        /// 権限を取得する
        /// </summary>
        public string GetAuthority()
        {
            string vstrReturn = "";
            // The activation code is read while holding the lock, the lock is released right
            // after, and only then are the install code and activation code passed to
            // CustomAuthority.GetData.
            if (LockLicenseProcess()) {
                string vstrActivateionCode = ReadActivateionCode();
                UnlockLicenseProcess();

                ElreTor.CustomAuthority.GetData(this._installCode, vstrActivateionCode);
            }

            return vstrReturn;
        }


        /// <summary>
        /// クラシックライセンスの契約残日数を取得する
        /// </summary>
        private static int GetContractRemainderDays(Belnedex.LicenseObjects.License classicLicense) {
            // 365 is returned for a license with no time limit.
            int returnValues = 365;

            Belnedex.LicenseObjects.LicenseState atLicenseState = classicLicense.GetLicenseState();
            if (atLicenseState.LimitNothing == false) {
                try {
                    // TimeSpan.Days truncates toward zero: an end date 10 days and 12 hours ahead
                    // gives 10, and a past end date gives a negative count.
                    returnValues = atLicenseState.EndDate.Subtract(DateTime.Today).Days;
                }
                catch (Exception ex) {
                    AlriDex.Common.ExceptionUtility.DebugException(ex);
                }
            }

            return returnValues;
        }

        /// <summary>
        /// 文字列値をレジストからから読み込む
        /// </summary>
        /// <param name="parentKey">親キー</param>
        /// <param name="keyPath">キーパス</param>
        /// <param name="valueName">値名</param>
        /// <param name="defaultValue">標準値</param>
        /// <returns></returns>
        private string GetRegStringValue(
            Microsoft.Win32.RegistryKey parentKey,
            string keyPath,
            string valueName,
            string defaultValue) {
            // A string default makes GetRegValue cast to string; a null default returns null for a
            // missing value, which callers use to detect absence.
            return GetRegValue(parentKey, keyPath, valueName, defaultValue);
        }

        /// <summary>
        /// 整数値をレジストから読み込む
        /// </summary>
        /// <param name="parentKey">親キー</param>
        /// <param name="keyPath">キーパス</param>
        /// <param name="valueName">値名</param>
        /// <param name="defaultValue">標準値</param>
        /// <returns></returns>
        private int GetRegIntegerValue(
            Microsoft.Win32.RegistryKey parentKey,
            string keyPath,
            string valueName,
            int defaultValue) {
            // The cast to int succeeds only for DWORD values; a string or QWORD value throws
            // inside GetRegValue and the default is returned.
            return GetRegValue(parentKey, keyPath, valueName, defaultValue);
        }

        /// <summary>
        /// レジストから値を読み込む
        /// </summary>
        /// <param name="parentKey">親キー</param>
        /// <param name="keyPath">キーパス</param>
        /// <param name="valueName">値名</param>
        /// <param name="defaultValue">標準値</param>
        /// <returns></returns>
        private static T GetRegValue<T>(
            Microsoft.Win32.RegistryKey parentKey,
            string keyPath,
            string valueName,
            T defaultValue) {
            // The default is returned when the key or value is missing, when the stored type does
            // not cast to T, or when access throws; errors are only logged.
            T returnValues = defaultValue;

            Microsoft.Win32.RegistryKey workRegKey = null;
            try {
                // Opened read-only; the handle is closed after the try block on every path, since
                // every exception is caught.
                workRegKey = parentKey.OpenSubKey(keyPath, false);
                if (workRegKey != null) {
                    returnValues = (T)workRegKey.GetValue(valueName, defaultValue);
                }
            }
            catch (Exception ex) {
                AlriDex.Common.ExceptionUtility.DebugException(ex);
            }

            if (workRegKey != null) {
                workRegKey.Close();
            }

            return returnValues;
        }

        /// <summary>
        /// 文字列値をレジストにセットする
        /// </summary>
        /// <param name="parentKey">親キー</param>
        /// <param name="keyPath">キーパス</param>
        /// <param name="valueName">値名</param>
        /// <param name="defaultValue">標準値</param>
        /// <returns></returns>
        private void UpdateRegStringValue(
            Microsoft.Win32.RegistryKey parentKey,
            string keyPath,
            string valueName,
            string defaultValue) {
            UpdateRegValue(parentKey, keyPath, valueName, defaultValue);
        }

        /// <summary>
        /// 整数値をレジストにセットする
        /// </summary>
        /// <param name="parentKey">親キー</param>
        /// <param name="keyPath">キーパス</param>
        /// <param name="valueName">値名</param>
        /// <param name="defaultValue">標準値</param>
        /// <returns></returns>
        private void UpdateRegIntegerValue(
            Microsoft.Win32.RegistryKey parentKey,
            string keyPath,
            string valueName,
            int defaultValue) {
            UpdateRegValue(parentKey, keyPath, valueName, defaultValue);
        }

        /// <summary>
        /// 値をレジストにセットする
        /// </summary>
        /// <param name="parentKey">親キー</param>
        /// <param name="keyPath">キーパス</param>
        /// <param name="valueName">値名</param>
        /// <param name="defaultValue">標準値</param>
        /// <returns></returns>
        private static void UpdateRegValue<T>(
            Microsoft.Win32.RegistryKey parentKey,
            string keyPath,
            string valueName,
            T defaultValue) {
            Microsoft.Win32.RegistryKey workRegKey = null;
            try {
                // CreateSubKey opens the key for writing or creates it and any missing parents, so
                // the first save creates the per-key subkey.
                workRegKey = parentKey.CreateSubKey(keyPath);
                if (workRegKey != null) {
                    // SetValue picks the registry kind from the runtime type: strings become
                    // REG_SZ and ints REG_DWORD, matching the casts used when reading back.
                    workRegKey.SetValue(valueName, defaultValue);
                }
            }
            catch (Exception ex) {
                AlriDex.Common.ExceptionUtility.DebugException(ex);
            }

            if (workRegKey != null) {
                workRegKey.Close();
            }
        }

        /// <summary>
        /// 値をレジストから削除する
        /// </summary>
        /// <param name="parentKey">親キー</param>
        /// <param name="keyPath">キーパス</param>
        /// <param name="valueName">値名</param>
        /// <returns></returns>
        private static void DeleteRegValue(
            Microsoft.Win32.RegistryKey parentKey,
            string keyPath,
            string valueName) {
            Microsoft.Win32.RegistryKey workRegKey = null;
            try {
                workRegKey = parentKey.OpenSubKey(keyPath, true);
                if (workRegKey != null) {
                    // With throwOnMissingValue false, deleting an absent value is a no-op, and a
                    // missing key skips the call entirely.
                    workRegKey.DeleteValue(valueName, false);
                }
            }
            catch (Exception ex) {
                AlriDex.Common.ExceptionUtility.DebugException(ex);
            }
            finally {
                if (workRegKey != null) {
                    workRegKey.Close();
                }
            }
        }

        /// <summary>
        /// メッセージボックスを表示する
        /// </summary>
        /// <param name="msg">メッセージ</param>
        /// <param name="title">タイトル</param>
        /// <param name="button">ボタン</param>
        /// <param name="image">画像</param>
        /// <returns></returns>
        private static DialogResult messageBoxShow(
            string msg,
            string title,
            MessageBoxButtons button = MessageBoxButtons.OK,
            MessageBoxIcon image = MessageBoxIcon.Information) {
            // Each dialog's title and text are logged at Info before the modal box blocks the
            // calling thread until it is closed.
            logger.InfoFormat("Title：{0}\r\n{1}", title, msg);
            return System.Windows.Forms.MessageBox.Show(msg, title, button, image);
        }


        #endregion
        //--------------------------------------------------------


        #region 内部クラス
        //========================================================
        //
        // 内部クラス
        //
        //========================================================

        /// <summary>
        /// USBライセンス情報
        /// </summary>
        private class usbLicense {
            // ライセンス状態
            private Belnedex.LicenseObjects.LicenseStatus licenseStatus;

            // 期限なしであるか否か
            private bool limitNothing;

            // 残日数
            private int remainderDays;

            // 開始日
            private DateTime startDate;

            // 終了日
            private DateTime endDate;

            // ライセンスメッセージ
            private string licenseMessage;

            // 製品番号
            private int productNumber;

            // 製品バージョン
            private string productVer;

            /// <summary>
            /// usbLicenseクラスコンストラクタ
            /// </summary>
            public usbLicense(Belnedex.LicenseObjects.LicenseStatus licenseStatus,
                bool limitNothing,
                int remainderDays,
                DateTime startDate,
                DateTime endDate,
                string licenseMessage,
                int productNumber,
                string productVer) {
                // Values are set once here and only exposed through read-only properties;
                // ProductID returns the product number that GetLicenseTypeText compares.
                this.licenseStatus = licenseStatus;
                this.limitNothing = limitNothing;
                this.remainderDays = remainderDays;
                this.startDate = startDate;
                this.endDate = endDate;
                this.licenseMessage = licenseMessage;
                this.productNumber = productNumber;
                this.productVer = productVer;
            }

            /// <summary>
            /// ライセンス状態を取得する
            /// </summary>
            public Belnedex.LicenseObjects.LicenseStatus LicenseStatus {
                get {
                    return licenseStatus;
                }
            }

            /// <summary>
            /// 期限なしであるか否かを取得する
            /// </summary>
            public bool LimitNothing {
                get {
                    return limitNothing;
                }
            }

            /// <summary>
            /// 残日数を取得する
            /// </summary>
            public int RemainderDays {
                get {
                    return remainderDays;
                }
            }

            /// <summary>
            /// 開始日を取得する
            /// </summary>
            public DateTime StartDate {
                get {
                    return startDate;
                }
            }

            /// <summary>
            /// 終了日を取得する
            /// </summary>
            public DateTime EndDate {
                get {
                    return endDate;
                }
            }

            /// <summary>
            /// ライセンスメッセージを取得する
            /// </summary>
            public string LicenseMessage {
                get {
                    return licenseMessage;
                }
            }

            /// <summary>
            /// 製品番号を取得する
            /// </summary>
            public int ProductID {
                get {
                    return productNumber;
                }
            }

            /// <summary>
            /// 製品バージョンを取得する
            /// </summary>
            public string ProductVer {
                get {
                    return productVer;
                }
            }
        }

        #endregion
        //--------------------------------------------------------
    }
}
