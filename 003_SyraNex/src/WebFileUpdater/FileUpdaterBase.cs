using System;
using System.Net;
using System.Text;

namespace SyraNex.WebFileUpdater
{
    /// <summary>
    /// Downloads from the addresses the web config names (any URI WebClient reads: http(s), ftp, file).
    /// </summary>
    public class FileUpdaterBase
    {
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(FileUpdaterBase));

        /// <summary>Saves the source to the destination file; false when the download fails.</summary>
        public static bool DownloadFile(string source, string destinationFileName)
        {
            try
            {
                using (var client = new WebClient())
                {
                    client.DownloadFile(source, destinationFileName);
                }
                return true;
            }
            catch (Exception ex)
            {
                logger.Warn("Download failed: " + source, ex);
                return false;
            }
        }

        /// <summary>The text at the address, read with the given encoding (UTF-8 when null).</summary>
        public static string DownloadText(string address, Encoding encoding)
        {
            using (var client = new WebClient { Encoding = encoding ?? Encoding.UTF8 })
            {
                return client.DownloadString(address);
            }
        }
    }
}
