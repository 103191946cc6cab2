// Stand-in for Belnedex.UpdateCheck (the maker's update-check library, not in this tree): a small
// working replacement written from its callers. CheckStart reads the update-info file from the
// configured URL (any URI WebClient reads: http(s) or file), finds the element named after the
// product/licence/Revit variant and, when its latestVersion is newer than the running version, keeps
// it as UpdateInfo. The file is XML, for example:
//   <updateInfo>
//     <B-Loop_Revit_Online_Revit2024 latestVersion="1.2.0.0" updateTextUrl="..." updateFileUrl="..." />
//   </updateInfo>
using System;
using System.Net;
using System.Xml;

namespace Belnedex.UpdateCheck
{
    public class UpdateInfo
    {
        public Version LatestVersion { get; set; }
        public string UpdateTextUrl { get; set; }
        public string UpdateFileUrl { get; set; }
    }

    public class UpdateCheck
    {
        private readonly string updateInfoElementName;
        private readonly string updateInfoFileUrl;

        public UpdateCheck(string updateInfoElementName, string updateInfoFileUrl, Version currentVersion, string installedLicenseRegKeyFullPath)
        {
            this.updateInfoElementName = updateInfoElementName;
            this.updateInfoFileUrl = updateInfoFileUrl;
            CurrentVersion = currentVersion;
        }

        public Version CurrentVersion { get; }

        /// <summary>The newer version found by CheckStart; null when the running version is current.</summary>
        public UpdateInfo UpdateInfo { get; private set; }

        /// <summary>The "check for updates at start" option shown in the update dialog.</summary>
        public bool StartingUpdateChecked { get; set; }

        /// <summary>
        /// Reads the update-info file. Returns false when it cannot be read or holds no entry for this
        /// product; true otherwise, with UpdateInfo set only when a newer version is offered.
        /// The stand-in shows no messages, so <paramref name="showMessage"/> changes nothing.
        /// </summary>
        public bool CheckStart(bool showMessage)
        {
            UpdateInfo = null;
            try
            {
                string text;
                using (var client = new WebClient { Encoding = System.Text.Encoding.UTF8 })
                {
                    text = client.DownloadString(updateInfoFileUrl);
                }
                var document = new XmlDocument();
                document.LoadXml(text);
                var element = document.DocumentElement?.SelectSingleNode(updateInfoElementName) as XmlElement;
                if (element == null) return false;

                var latest = new Version(element.GetAttribute("latestVersion"));
                if (latest > CurrentVersion)
                {
                    UpdateInfo = new UpdateInfo
                    {
                        LatestVersion = latest,
                        UpdateTextUrl = element.GetAttribute("updateTextUrl"),
                        UpdateFileUrl = element.GetAttribute("updateFileUrl"),
                    };
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
