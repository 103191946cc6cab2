/*
 * Holds user options: the maximum curve-split length, IgnoreColumn, a unit file path, a Rug family
 * directory, StartingUpdateChecked and the installation offsets. The setters validate:
 * TessellateMax rejects negatives, UnitFilePath requires an existing file unless blank, and
 * RugFamilyDirectoryPath keeps its old value when the directory is missing.
 */
namespace Belnedex.Revit.Domain.Entities
{
    public class OptionEntity
    {
        private decimal _tessellateMax;
        private InstallationOffsetCollection _offsetCollection;
        public OptionEntity(InstallationOffsetCollection offsetCollection)
        {
            _offsetCollection = offsetCollection;
        }

        public decimal TessellateMax
        {
            get => _tessellateMax;
            set
            {
                // Zero is accepted; only values below zero throw.
                if (value < 0.0m)
                {
                    throw new ArgumentOutOfRangeException("曲線分割最大長さは正の値である必要があります。");
                }
                _tessellateMax = value;
            }
        }

        public bool IgnoreColumn { get; set; }

        private string _unitFileName = string.Empty;
        public string UnitFilePath
        {
            get => _unitFileName;
            set
            {
                string valueOrEmpty = value;
                // Blank or whitespace paths are stored without a file check, which lets callers
                // clear the setting.
                if (!string.IsNullOrWhiteSpace(valueOrEmpty))
                {
                    if (!File.Exists(valueOrEmpty))
                    {
                        throw new FileNotFoundException("単位設定ファイルが存在しません。");
                    }
                }
                _unitFileName = valueOrEmpty;
            }
        }

        public IReadOnlyList<InstallationOffsetEntity> OffsetList => _offsetCollection.List;

        private string _rugFamilyDirectoryPath = string.Empty;
        public string RugFamilyDirectoryPath
        {
            get => _rugFamilyDirectoryPath;
            set
            {
                var valueOrEmpty = value;
                // A missing directory is ignored silently, so the property only ever holds a path
                // that existed when it was set.
                if (Directory.Exists(valueOrEmpty))
                {
                    _rugFamilyDirectoryPath = valueOrEmpty;
                }
            }
        }

        public bool StartingUpdateChecked { get; set; }

        public OptionEntity Clone()
        {
            // Copies the offsets into a new collection and runs every setter again, so cloning
            // throws if the unit file has since vanished and drops a Rug directory that no longer
            // exists.
            return new OptionEntity(InstallationOffsetCollection.Create(OffsetList))
            {
                TessellateMax = TessellateMax,
                IgnoreColumn = IgnoreColumn,
                UnitFilePath = UnitFilePath,
                RugFamilyDirectoryPath = RugFamilyDirectoryPath,
                StartingUpdateChecked = StartingUpdateChecked,
            };
        }
    }
}
