/*
 * Wraps a Revit family (.rfa) file together with an alias under which a copy can sit beside the
 * original. Create takes the alias from the file name and CreateWithAlias replaces it.
 * FetchFilePath, Exists, CreateNewAriasFilePath and Delete all act on the alias path, not on the
 * original.
 */
namespace Belnedex.Revit.Domain.Entities
{
    public class FamilyFileInfo
    {
        public static readonly string Extension = ".rfa";

        private FamilyFileInfo(FileInfo fileInfo, string alias)
        {
            FileInfo = fileInfo;
            Alias = alias;
        }

        public static FamilyFileInfo Create(string familyFilePath)
        {
            var fileInfo = new FileInfo(familyFilePath);
            // The comparison is case-sensitive, so a file named Pump.RFA throws.
            if (!fileInfo.Extension.Equals(Extension))
            {
                throw new ArgumentException("ファミリファイルの拡張子が正しくありません。");
            }

            // A file named Pump.rfa gets the alias Pump; a file named only .rfa gets an empty
            // alias, which the Alias setter rejects with FormatException.
            var alias = Path.GetFileNameWithoutExtension(fileInfo.Name);
            return new(fileInfo, alias);
        }

        public static FamilyFileInfo CreateWithAlias(string familyFilePath, string aliasName)
        {
            var instance = Create(familyFilePath);
            instance.Alias = aliasName;
            return instance;
        }

        public FileInfo FileInfo { get; set; }

        private string _alias = string.Empty;
        public string Alias
        {
            get => _alias;
            set
            {
                if (string.IsNullOrWhiteSpace(value))
                {
                    throw new FormatException("エイリアス名が空です。");
                }
                _alias = value;
            }
        }

        public string OriginalFamilyName => FileInfo.Name;

        public string FetchFilePath()
        {
            // With alias Pump_A the path is Pump_A.rfa in the original's directory; with the alias
            // from Create it is the original file's own path.
            return Path.Combine(FileInfo.Directory!.FullName, FamilyName);
        }

        public string FamilyName => Alias + Extension;

        public bool Exists()
        {
            return File.Exists(FetchFilePath());
        }

        public void CreateNewAriasFilePath()
        {
            // Skips the copy when the alias file exists, so an existing file is never overwritten
            // and File.Copy does not throw for it.
            if (!Exists())
            {
                File.Copy(FileInfo.FullName, FetchFilePath());
            }
        }

        public void Delete()
        {
            if (Exists())
            {
                File.Delete(FetchFilePath());
            }
        }

        public override string ToString()
        {
            return Alias;
        }
    }
}
