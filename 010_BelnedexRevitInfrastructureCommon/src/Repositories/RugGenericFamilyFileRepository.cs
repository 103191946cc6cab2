/*
 * Exposes the family files under the option's RUG library folder, searched recursively and keyed
 * by file name without extension. FamilyFileDirectory does the scan and is shared with the dummy
 * repository; each call rescans the disk.
 */
using Belnedex.Revit.Domain.Entities;
using Belnedex.Revit.Domain.Repositories;
using System.Collections.Generic;
using System.IO;

namespace Belnedex.Revit.Infrastructure.Common.Repositories
{
    /// <summary>
    /// オプションで指定した RUG ライブラリのフォルダ（サブフォルダを含む）の .rfa を、拡張子を除いたファイル名をキーにして返します。
    /// </summary>
    public class RugGenericFamilyFileRepository : IFamilyFileRepository
    {
        private readonly OptionEntity _option;

        public RugGenericFamilyFileRepository(OptionEntity option)
        {
            _option = option;
        }

        public IReadOnlyDictionary<string, FamilyFileInfo> FindAll()
        {
            return FamilyFileDirectory.FindAll(_option.RugFamilyDirectoryPath);
        }

        public FamilyFileInfo Find(string key)
        {
            // Builds the whole dictionary and then looks up one key, so the cost grows with the
            // folder's size.
            return FindAll().TryGetValue(key, out var file) ? file : null;
        }
    }

    internal static class FamilyFileDirectory
    {
        /// <summary>
        /// 同じ名前のファイルが複数あるときは先に見つかったもの。フォルダが無ければ空
        /// </summary>
        public static IReadOnlyDictionary<string, FamilyFileInfo> FindAll(string directoryPath)
        {
            var files = new Dictionary<string, FamilyFileInfo>();
            if (!Directory.Exists(directoryPath)) return files;

            foreach (var path in Directory.GetFiles(directoryPath, "*" + FamilyFileInfo.Extension, SearchOption.AllDirectories))
            {
                var key = Path.GetFileNameWithoutExtension(path);
                // When A\Wall and B\Wall both give the key "Wall", only the file GetFiles returns
                // first is kept, and that order is unspecified. Keys that differ only in case stay
                // separate.
                if (!files.ContainsKey(key)) files[key] = FamilyFileInfo.Create(path);
            }
            return files;
        }
    }
}
