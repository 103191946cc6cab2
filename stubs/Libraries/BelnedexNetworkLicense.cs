// Stand-in for Belnedex.NetworkLicense (the maker's online licence client, not in this tree).
// Licence stand-in: it always refuses. No product key is valid, and every server call reports that
// the licence server could not be reached, so nothing is ever activated.
using System;

namespace Belnedex.NetworkLicense
{
    public class ProductManageArgs
    {
        public ProductManageArgs(string serverRootDir, string productKey, int appNumber, Version appVersion,
            string userName, string companyName, string installCode, string activateCode)
        {
            ActivateCode = activateCode;
        }

        public string ActivateCode { get; set; }
        public ProxyOptionAgrs ProxyOption { get; set; }

        public class ProxyOptionAgrs
        {
            public bool ProxyUse { get; set; }
            public bool ProxyFromSystemProperty { get; set; }
            public string ProxyAddress { get; set; }
            public string ProxyUserID { get; set; }
            public string ProxyUserPassWord { get; set; }
        }
    }

    public class ProductManage
    {
        public enum JustCauseTypes
        {
            None = 0,
            ServerConnectionFailure,
            ServerConnectionFailureTimeout,
            LicenseRecognitionFailure,
            ContractPeriodExpired,
        }

        public JustCauseTypes JustCauseType { get; private set; }
        public string JustCause { get; private set; }
        public bool IsActivate { get; private set; }
        public int DaysLeftOfContract { get; private set; } = -1;

        /// <summary>No user number can be read from a key here.</summary>
        public static int GetUserNumber(string productKey) => 0;

        /// <summary>Always false: no key is accepted.</summary>
        public static bool IsProductKeyValid(string productKey) => false;

        public static string GetErrorMessage(JustCauseTypes justCauseType)
        {
            switch (justCauseType)
            {
                case JustCauseTypes.ServerConnectionFailure: return "ライセンスサーバーに接続できません。";
                case JustCauseTypes.ServerConnectionFailureTimeout: return "ライセンスサーバーへの接続がタイムアウトしました。";
                case JustCauseTypes.LicenseRecognitionFailure: return "ライセンスを認識できません。";
                case JustCauseTypes.ContractPeriodExpired: return "契約期間が終了しています。";
                default: return string.Empty;
            }
        }

        public void TryActivate(ProductManageArgs args, int activatePoint) => Refuse();

        public void GetStatus(ProductManageArgs args, int option) => Refuse();

        public void Release(ProductManageArgs args) => Refuse();

        private void Refuse()
        {
            IsActivate = false;
            DaysLeftOfContract = -1;
            JustCauseType = JustCauseTypes.ServerConnectionFailure;
            JustCause = GetErrorMessage(JustCauseType);
        }
    }
}
