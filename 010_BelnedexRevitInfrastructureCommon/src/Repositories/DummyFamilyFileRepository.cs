using Belnedex.Revit.Domain.Dto;
using Belnedex.Revit.Domain.Entities;
using Belnedex.Revit.Domain.Repositories;
using System.Collections.Generic;
using System.IO;

namespace Belnedex.Revit.Infrastructure.Common.Repositories
{
    /// <summary>
    /// リソースのダウンロード先（出力フォルダの Revit バージョン名のフォルダ）にあるダミーファミリを返します。
    /// </summary>
    public class DummyFamilyFileRepository : IFamilyFileRepository
    {
        private readonly string _revitVersion;
        private readonly ResourceDirectoryDto _resourceDirectory;
        private readonly IFileDownloader _fileDownloader;

        public DummyFamilyFileRepository(string revitVersion, ResourceDirectoryDto resourceDirectory, IFileDownloader fileDownloader)
        {
            _revitVersion = revitVersion;
            _resourceDirectory = resourceDirectory;
            _fileDownloader = fileDownloader;
        }

        public IReadOnlyDictionary<string, FamilyFileInfo> FindAll()
        {
            return FamilyFileDirectory.FindAll(Path.Combine(_resourceDirectory.Output.FullName, _revitVersion ?? string.Empty));
        }

        public FamilyFileInfo Find(string key)
        {
            return FindAll().TryGetValue(key, out var file) ? file : null;
        }
    }
}
