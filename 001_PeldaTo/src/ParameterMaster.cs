/*
 * Gathers the add-in's parameter setup. TryLoad builds the absolute path of the shared parameter
 * text file next to the executing assembly's DLL, then loads a ParameterKeyCollection from the
 * same assembly. The constructor is private, so TryLoad is the only way to create an instance.
 */
using System.IO;
using System.Reflection;

namespace PeldaTo
{
    public class ParameterMaster
    {
        private static readonly string sharedParameterFile = "BelnedexSharedParameters.txt";

        /// <summary>
        /// <see cref="ParameterMaster"/> 型の新しいインスタンスを初期化します。
        /// </summary>
        private ParameterMaster()
        {
        }

        /// <summary>
        /// 共用パラメータファイルの絶対パスを取得または設定します。
        /// </summary>
        public string SharedParameterFilePath { get; private set; }

        public ParameterKeyCollection ParameterKeyCollection { get; private set; }

        /// <summary>
        /// 共用パラメータの世界を読み込みます。
        /// </summary>
        /// <returns></returns>
        public static ParameterMaster TryLoad()
        {
            Assembly assembly = Assembly.GetExecutingAssembly();
            var master = new ParameterMaster();
            // Only the path is built here; whether the file exists is not checked.
            var path = Path.Combine(Path.GetDirectoryName(assembly.Location), sharedParameterFile);
            master.SharedParameterFilePath = path;
            master.ParameterKeyCollection = ParameterKeyCollection.TryLoad(assembly);
            return master;
        }
    }
}
