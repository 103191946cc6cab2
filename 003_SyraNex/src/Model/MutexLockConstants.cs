/*
 * Shared constants: name prefixes for three configuration files and a timeout value of 10000.
 */
namespace SyraNex.Model
{
    public static class MutexLockConstants
    {
        /// <summary>
        /// Configファイルヘッダー
        /// </summary>
        public const string ConfigFileHeaderName = "Belnedex.SyraNex.Config.";

        /// <summary>
        /// 環境Configファイルヘッダー
        /// </summary>
        public const string EnvConfigFileHeaderName = "Belnedex.SyraNex.SyraNexEnv.config.";

        /// <summary>
        /// WebConfigファイルヘッダー
        /// </summary>
        public const string WebConfigFileHeaderName = "Belnedex.SyraNex.WebConfig.";

        /// <summary>
        /// タイムアウト
        /// </summary>
        public const int Timeout10 = 10000;

    }
}
