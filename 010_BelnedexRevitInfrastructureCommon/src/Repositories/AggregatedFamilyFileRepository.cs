/*
 * Merges several family file repositories into one and asks them in the order given. When a key
 * exists in more than one, the earliest repository's entry wins in both FindAll and Find.
 */
using Belnedex.Revit.Domain.Entities;
using Belnedex.Revit.Domain.Repositories;
using System.Collections.Generic;
using System.Linq;

namespace Belnedex.Revit.Infrastructure.Common.Repositories
{
    /// <summary>
    /// 複数のリポジトリを順にまとめます。同じキーは先のリポジトリのものが勝ちます。
    /// </summary>
    public class AggregatedFamilyFileRepository : IFamilyFileRepository
    {
        private readonly IReadOnlyList<IFamilyFileRepository> _repositories;

        public AggregatedFamilyFileRepository(IEnumerable<IFamilyFileRepository> repositories)
        {
            // Materialised once so the lookups do not enumerate the incoming sequence again.
            _repositories = repositories.ToList();
        }

        public IReadOnlyDictionary<string, FamilyFileInfo> FindAll()
        {
            var files = new Dictionary<string, FamilyFileInfo>();
            foreach (var pair in _repositories.SelectMany(r => r.FindAll()))
            {
                if (!files.ContainsKey(pair.Key)) files[pair.Key] = pair.Value;
            }
            return files;
        }

        public FamilyFileInfo Find(string key)
        {
            // The lazy Select queries later repositories only until one returns a non-null file;
            // the result is null when none has it.
            return _repositories.Select(r => r.Find(key)).FirstOrDefault(f => f != null);
        }
    }
}
