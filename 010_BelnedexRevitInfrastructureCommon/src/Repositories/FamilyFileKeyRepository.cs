/*
 * Maps a catalog, group key and category code to a family file key through a per-catalog JSON list
 * of rows. The first request for a catalog downloads the list and copies it into the destination
 * folder. Later requests read only that local copy, so it stays in use until deleted. The whole
 * file is parsed on every call.
 */
using Belnedex.Revit.Domain.Entities;
using Belnedex.Revit.Domain.Services.Family;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace Belnedex.Revit.Infrastructure.Common.Repositories
{
    /// <summary>
    /// カタログごとのキーファイル（{カタログUID}.json）から、グループキーとカテゴリコードに当たるファミリファイルのキーを引きます。
    /// キーファイルは保存先フォルダから読み、無ければダウンロードして保存先に置きます。
    /// </summary>
    public class FamilyFileKeyRepository : IFamilyFileFinder
    {
        private readonly IFileDownloader _fileDownloader;
        private readonly DirectoryInfo _destinationDirectory;

        public FamilyFileKeyRepository(IFileDownloader fileDownloader, DirectoryInfo destinationDirectory)
        {
            _fileDownloader = fileDownloader;
            _destinationDirectory = destinationDirectory;
        }

        /// <summary>
        /// 当たるものが無いときは空文字列（どのファミリファイルリポジトリにも無いキー）
        /// </summary>
        public string Find(Guid catalogUid, string groupKey, int categoryCode)
        {
            var fileName = $"{catalogUid}.json";
            var keyFile = new FileInfo(Path.Combine(_destinationDirectory.FullName, fileName));
            if (!keyFile.Exists)
            {
                var downloaded = _fileDownloader.Download(fileName);
                // Created first because File.Copy fails when the target folder does not exist.
                Directory.CreateDirectory(_destinationDirectory.FullName);
                File.Copy(downloaded.FullName, keyFile.FullName, true);
            }

            // A JSON literal null yields an empty list, which leads to the empty-string result.
            var keys = JsonSerializer.Deserialize<List<FamilyFileKey>>(File.ReadAllText(keyFile.FullName)) ?? new List<FamilyFileKey>();
            // The first row matching both group key and category code wins, and later duplicates
            // are ignored.
            return keys.FirstOrDefault(k => k.GroupKey == groupKey && k.CategoryCode == categoryCode)?.FamilyFile ?? string.Empty;
        }

        /// <summary>
        /// キーファイルの 1 行
        /// </summary>
        public class FamilyFileKey
        {
            public string GroupKey { get; set; } = string.Empty;
            public int CategoryCode { get; set; }
            public string FamilyFile { get; set; } = string.Empty;
        }
    }
}
