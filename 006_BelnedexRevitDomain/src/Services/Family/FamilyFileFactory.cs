/*
 * Produces a processed family file for a family DTO by locating the source file, adding
 * category-specific parameters through the save use case, and returning its info with the DTO's
 * family name as alias. Results are cached per source path and category code, so repeated DTOs
 * reuse one saved file while it still exists on disk. ClearCache deletes every cached file, so it
 * belongs after the files have been loaded.
 */
using Belnedex.Revit.Domain.ValueObjects;
using Belnedex.Revit.Domain.Services.Parameter;
using Belnedex.Revit.Domain.Dto;
using Belnedex.Revit.Domain.Repositories;
using Belnedex.Revit.Domain.UseCases;
using Belnedex.Revit.Domain.Entities;

namespace Belnedex.Revit.Domain.Services.Family;

public class FamilyFileFactory
{
    /// <summary>
    /// Keyed by source path plus category code, the same pair used to build the save name, so DTOs
    /// sharing both reuse one processed file.
    /// </summary>
    private readonly Dictionary<(string, int), FileInfo> _cache = new();
    private ParameterFactory _parameterFactory;
    private IFamilyFileFinder _familyFileFinder;
    private IFamilyFileRepository _familyFileRepository;
    private IAddFamilyParameterFinder _addFamilyParameterFinder;
    private ISaveProcessedFamilyUseCase _saveProcessedFamilyFile;

    public FamilyFileFactory(ParameterFactory parameterFactory, IFamilyFileFinder familyFileFinder, IFamilyFileRepository familyFileRepository, IAddFamilyParameterFinder addFamilyParameterFinder, ISaveProcessedFamilyUseCase saveProcessedFamilyFile)
    {
        _parameterFactory = parameterFactory;
        _familyFileFinder = familyFileFinder;
        _familyFileRepository = familyFileRepository;
        _addFamilyParameterFinder = addFamilyParameterFinder;
        _saveProcessedFamilyFile = saveProcessedFamilyFile;
    }
    public FamilyFileInfo Create(FamilyFileDto dto)
    {
        var filePath = _familyFileFinder.Find(dto.CatalogUid, dto.GroupKey, dto.CategoryCode);

        var file = _familyFileRepository.Find(filePath);
        // Null means the repository has no file for the path, and callers then skip the DTO.
        if (file == null) return null;            
        
        if (_cache.ContainsKey((filePath, dto.CategoryCode)))
        {
            var cachedFile = _cache[(filePath, dto.CategoryCode)];
            // A cached entry whose file is gone from disk falls through, is regenerated, and
            // overwrites the cache slot.
            if (File.Exists(cachedFile.FullName))
            {
                return FamilyFileInfo.CreateWithAlias(cachedFile.FullName, dto.FamilyName);
            }
        }

        var parameters = _addFamilyParameterFinder.FindByCategoryCode(dto.CategoryCode)
            .Select(dto => _parameterFactory.Create(dto))
            .Where(p => p != null);

        // For example, path Door.rfa with category code 12 gives the save name Door.rfa_12.
        var saveFileName = $"{filePath}_{dto.CategoryCode}";
        var newFile = _saveProcessedFamilyFile.Execute(file, parameters, saveFileName);

        _cache[(filePath, dto.CategoryCode)] = newFile.FileInfo;

        newFile.Alias = dto.FamilyName;

        return newFile;
    }
    public void ClearCache()
    {
        foreach (var item in _cache.Values)
        {
            File.Delete(item.FullName);
        }
        _cache.Clear();
    }
}
