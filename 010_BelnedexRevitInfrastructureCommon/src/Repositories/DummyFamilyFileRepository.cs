/*
 * Serves dummy family files from the Revit-version subfolder of the resource output folder. A key
 * not found there is downloaded from the same version-named path at the source. Each lookup
 * rescans the folder through FamilyFileDirectory, so nothing is cached between calls.
 */
using Belnedex.Revit.Domain.Dto;
using Belnedex.Revit.Domain.Entities;
using Belnedex.Revit.Domain.Repositories;
using System;
using System.Collections.Generic;
using System.IO;

namespace Belnedex.Revit.Infrastructure.Common.Repositories
{
    /// <summary>
    /// リソースのダウンロード先（出力フォルダの Revit バージョン名のフォルダ）にあるダミーファミリを返します。まだ無いものは取得します。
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
            // A null version collapses to an empty segment, so the output folder itself is
            // scanned.
            return FamilyFileDirectory.FindAll(Path.Combine(_resourceDirectory.Output.FullName, _revitVersion ?? string.Empty));
        }

        /// <summary>
        /// フォルダに無いものはリソースの取得元の同じ場所（Revit バージョン名のフォルダ）から取得します。取得元にも無ければ null
        /// </summary>
        public FamilyFileInfo Find(string key)
        {
            if (FindAll().TryGetValue(key, out var file)) return file;
            try
            {
                // For key "Door" and version "2024", the downloader is asked for 2024\Door
                // followed by FamilyFileInfo.Extension.
                return FamilyFileInfo.Create(_fileDownloader.Download(Path.Combine(_revitVersion ?? string.Empty, key + FamilyFileInfo.Extension)).FullName);
            }
            catch (InvalidOperationException)
            {
                // An InvalidOperationException from the download or from Create counts as not
                // found; other exceptions still propagate.
                return null;
            }
        }
    }
}
