/*
 * Loads the families listed in a processed family file into the model inside one transaction.
 * LoadFamily checks the path, begins the transaction and points the query container at the file.
 * It then goes through every listed family file: a family that already exists under that name is
 * reused, and otherwise it is built by the factory and loaded through the use case. In both cases
 * the family's name is mapped to its Revit id in the container. On any failure the error is
 * logged, the transaction is rolled back and the exception is rethrown wrapped in an
 * InvalidOperationException. The transaction is disposed on every path once it has begun.
 */
using System.Diagnostics;
using System.IO;
using Belnedex.Revit.Domain.Dto;
using Belnedex.Revit.Domain.Entities;
using Belnedex.Revit.Domain.Mappings;
using Belnedex.Revit.Domain.Services.Family;
using Belnedex.Revit.Domain.Services.Queries;
using Belnedex.Revit.Domain.Services.UnitOfWork;
using Belnedex.Revit.Domain.UseCases;
using Belnedex.Revit.Domain.ValueObjects;
using Microsoft.Extensions.Logging;

namespace Belnedex.Revit.Domain.Services.Load;

/// <summary>
/// ファインダーの辞書を作成のみをする
/// </summary>
public class LoadService
{
    public LoadService(
        ILogger<LoadService> logger,
        ITransaction transaction,
        QueryContainerBase queryContainer,
        FamilyFileFactory familyFileFactory,
        ILoadProcessedFamilyUseCase loadProcessedFamily,
        IFamilyFinder familyFinder)
    {
        _logger = logger;
        _transaction = transaction;
        _queryContainer = queryContainer;
        _familyFileFactory = familyFileFactory;
        _loadProcessedFamily = loadProcessedFamily;
        _familyFinder = familyFinder;
    }

    /// <summary>
    /// 加工済みファミリ .rblp を読み込みます。
    /// </summary>
    public void LoadFamily(string filePath)
    {
        // A blank or missing path fails before the transaction begins, so there is nothing to roll
        // back or dispose.
        if (string.IsNullOrWhiteSpace(filePath) || !File.Exists(filePath))
        {
            throw new FileNotFoundException("指定されたファイルが存在しません。", filePath);
        }
        _transaction.Begin();
        try
        {
            // Must run before LoadFamilyies, which reads the family list through this container's
            // query.
            _queryContainer.SetFilePath(new FileInfo(filePath));

            _logger.LogInformation("開始: ファミリのロード");
            //メソッド実行にかかった時間を計算
            MeasureProcessingTime($"LoadFamilyies", LoadFamilyies);
            _logger.LogInformation("終了: ファミリのロード");

            // Reached only when every family has been processed without an exception.
            _transaction.Commit();
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Failed to load family .rblp file.");
            _transaction.Rollback();
            throw new InvalidOperationException("Failed to load family .rblp file.", e);
        }
        finally
        {
            // Runs after either the commit or the rollback.
            _transaction.Dispose();
        }
    }

    /// <summary>
    /// ファミリーをロードします。
    /// </summary>
    private void LoadFamilyies()
    {
        IEnumerable<FamilyFileDto> fileNames = _queryContainer.FamilyFileQuery.GetAllFamilyFiles();

        // Count enumerates the sequence here, and the foreach below enumerates it again.
        _logger.LogInformation($"ファミリファイル数: {fileNames.Count()}");

        foreach (var dto in fileNames)
        {
            var fname = FamilyName.Create(dto.FamilyName);
            var existing = _familyFinder.FindByName(fname);
            // IsNull compares against the FamilyEntity.Null sentinel, meaning no family with that
            // name was found.
            if (existing.IsNull)
            {
                FamilyFileInfo? file = _familyFileFactory.Create(dto);
                // If the factory returns null, the entry is skipped and no mapping is added for
                // it.
                if (file != null)
                {
                    existing = _loadProcessedFamily.Execute(file);
                    _queryContainer.AddMapping(existing.Name, existing.RevitId.Value);
                }
            }
            else
            {
                // Families already in the model are mapped too, so every family that is found or
                // loaded gets a name-to-id entry.
                _queryContainer.AddMapping(existing.Name, existing.RevitId.Value);
            }
        }

        //オンメモリキャッシュから別パスのファミリを消しておく。
        _familyFileFactory.ClearCache();
    }

    /// <summary>
    /// 経過時間計測
    /// </summary>
    /// <param name="title"></param>
    /// <param name="method"></param>
    private void MeasureProcessingTime(string title, Action method)
    {
        // The stopwatch is static, so every LoadService instance shares it; Restart zeroes it
        // before each measurement.
        _stopWatch.Restart();
        method.Invoke();
        _stopWatch.Stop();
        // The N0 format uses group separators, for example 12345 ms is logged as 12,345 in a
        // culture that uses commas.
        _logger.LogDebug($"{title} has finished: {_stopWatch.ElapsedMilliseconds:N0}ミリ秒 ");
    }

    private static Stopwatch _stopWatch = new Stopwatch();

    private ILogger<LoadService> _logger;
    private ITransaction _transaction;
    private QueryContainerBase _queryContainer;
    private FamilyFileFactory _familyFileFactory;
    private ILoadProcessedFamilyUseCase _loadProcessedFamily;
    private IFamilyFinder _familyFinder;
}
