/*
 * Imports an .rblp file into the model within one transaction. It runs the injected
 * parameter-import command on the file and points the query container at it. It then loads
 * families, duplicates or picks family symbols, and plots instances per space and floor, in that
 * order. The first two phases add name or spec-uid to Revit id mappings to the shared query
 * container. Any exception rolls the transaction back and is rethrown wrapped in
 * InvalidOperationException, and the transaction is disposed either way.
 */
using System.Diagnostics;
using Belnedex.Extensions;
using Belnedex.Revit.Domain.Services.Family;
using Belnedex.Revit.Domain.Services.FamilyInstance;
using Belnedex.Revit.Domain.Services.FamilySymbol;
using Belnedex.Revit.Domain.Services.IO;
using Belnedex.Revit.Domain.Services.Location;
using Belnedex.Revit.Domain.Services.Parameter;
using Belnedex.Revit.Domain.Services.Queries;
using Belnedex.Revit.Domain.Services.UnitOfWork;
using Belnedex.Revit.Domain.UseCases;
using Belnedex.Revit.Domain.ValueObjects;
using Microsoft.Extensions.Logging;

namespace Belnedex.Revit.Domain.Services.Import;

public class ImportService
{
    /// <summary>
    /// This field is static, so all ImportService instances share one stopwatch, and
    /// MeasureProcessingTime restarts it for each phase.
    /// </summary>
    private static Stopwatch _stopWatch = new();
    private ILogger<ImportService> _logger;
    private ITransaction _transaction;
    private Func<string, string> _importParametrCommand;
    private QueryContainerBase _queryContainer;
    private Belnedex.Revit.Domain.Services.Parameter.ParameterFactory _parameterFactory;
    private FamilyFileFactory _familyFileFactory;
    private ILoadProcessedFamilyUseCase _loadProcessedFamily;

    private IFamilyFinder _familyFinder;
    private IFamilySymbolFinder _familySymbolFinder;
    private IDetectNewFamilySymbolUseCase _detectNewFamilySymbolUseCase;
    private ISpaceFinder _spaceFinder;
    private IFloorFinder _floorFinder;
    private IHostOffsetCalculator _hostOffsetCalculator;
    private IPointsOutofSpaceGetter _pointsOutofSpaceGetter;
    private IPlotEquipmentUseCase _plotEquipment;
    private IWriteInstanceParametersUseCase _writeInstanceParametersUseCase;

    public ImportService(ILogger<ImportService> logger,
        ITransaction transaction,
        Func<string, string> importParametrCommand,
        QueryContainerBase queryContainer,
        ParameterFactory parameterFactory,
        FamilyFileFactory familyFileFactory,
        ILoadProcessedFamilyUseCase loadProcessedFamily,
        IFamilyFinder familyFinder,
        IFamilySymbolFinder familySymbolFinder,
        IDetectNewFamilySymbolUseCase detectNewFamilySymbolUseCase,
        ISpaceFinder spaceFinder,
        IFloorFinder floorFinder,
        IHostOffsetCalculator hostOffsetCalculator,
        IPointsOutofSpaceGetter pointsOutofSpaceGetter,
        IPlotEquipmentUseCase plotEquipment,
        IWriteInstanceParametersUseCase writeInstanceParametersUseCase)
    {
        _logger = logger;
        _transaction = transaction;
        _importParametrCommand = importParametrCommand;
        _queryContainer = queryContainer;
        _familyFileFactory = familyFileFactory;
        _parameterFactory = parameterFactory;
        _loadProcessedFamily = loadProcessedFamily;

        _familyFinder = familyFinder;
        _familySymbolFinder = familySymbolFinder;
        _detectNewFamilySymbolUseCase = detectNewFamilySymbolUseCase;

        _spaceFinder = spaceFinder;
        _floorFinder = floorFinder;
        _hostOffsetCalculator = hostOffsetCalculator;
        _pointsOutofSpaceGetter = pointsOutofSpaceGetter;
        _plotEquipment = plotEquipment;
        _writeInstanceParametersUseCase = writeInstanceParametersUseCase;
    }
    public void Import(string filePath)
    {
        // A null, blank or nonexistent path fails before any transaction is opened.
        if (string.IsNullOrWhiteSpace(filePath) || File.Exists(filePath) == false) throw new FileNotFoundException("指定されたファイルが存在しません。", filePath);

        // The transaction is begun before the parameter import, so a failure in any later step
        // reaches Rollback.
        _transaction.Begin("");

        try
        {
            _logger.LogInformation("開始: スペースパラメータのインポート");
            _importParametrCommand(filePath);
            _logger.LogInformation("終了: スペースパラメータのインポート");

            // The phases below read their DTOs from this container's queries, so the file is set
            // first.
            _queryContainer.SetFilePath(new FileInfo(filePath));
            
            _logger.LogInformation("開始: ファミリのロード");
            MeasureProcessingTime(nameof(LoadFamilyies),LoadFamilyies);
            _logger.LogInformation("終了: ファミリのロード");

            _logger.LogInformation("開始: ファミリタイプの複製");
            MeasureProcessingTime(nameof(DuplicateFamilySymbols), DuplicateFamilySymbols);
            _logger.LogInformation("終了: ファミリタイプの複製");

            _logger.LogInformation("開始: ファミリインスタンスのプロット");
            MeasureProcessingTime(nameof(PlotFamilyInstances), PlotFamilyInstances);
            _logger.LogInformation("終了: ファミリインスタンスのプロット");

            _transaction.Commit();
        }
        catch (System.Exception e)
        {
            _logger.LogError(e,"Failed to import .rblp file.");
            _transaction.Rollback();
            // The caught exception is kept as the inner exception after the rollback.
            throw new InvalidOperationException("Failed to import .rblp file.", e);
        }
        finally
        {
            _transaction.Dispose();
        }
    }
    /// <summary>
    /// For each family DTO, this reuses a family already in the model with that name, or loads a
    /// processed file from FamilyFileFactory. In both cases it maps the family name to the family's
    /// Revit id in the query container.
    /// </summary>
    private void LoadFamilyies()
    {
        var dtos = _queryContainer.FamilyFileQuery.GetAllFamilyFiles();
        _logger.LogInformation($"ファミリファイル数: {dtos.Count()}");
        foreach (var dto in dtos)
        {
            var familyName = FamilyName.Create(dto.FamilyName);
            var family = _familyFinder.FindByName(familyName);
            
            if (family.IsNull)
            {
                var file = _familyFileFactory.Create(dto);
                // A DTO with no source file is skipped and gets no mapping.
                if (file == null) continue;
                
                family = _loadProcessedFamily.Execute(file);

                _queryContainer.AddMapping(family.Name, family.RevitId.Value);
            }
            else
            {
                _queryContainer.AddMapping(family.Name, family.RevitId.Value);
            }
        }
        // Deletes the processed family files the loop created, after every family has been loaded.
        _familyFileFactory.ClearCache();
    }
    /// <summary>
    /// For each detected-symbol DTO, this builds its parameters and drops any the factory returns
    /// null for. The use case then picks or creates a symbol in the family, and the DTO's SpecUid
    /// is mapped to that symbol's Revit id.
    /// </summary>
    private void DuplicateFamilySymbols()
    {
        var dtos = _queryContainer.DetectSymbolQuery.GetAllDetectSymbols();
        _logger.LogInformation($"ファミリタイプ数 {dtos.Count()}");
        foreach (var dto in dtos)
        {
            var family = _familyFinder.FindById(dto.FamilyId);
            var parameters = dto.Parameters
                .Select(dto => _parameterFactory.Create(dto))
                .Where(p => p != null)
                .ToList();

            var symbol = _detectNewFamilySymbolUseCase.Execute(family, dto.SymbolSelector, parameters!);
            
            _queryContainer.AddMapping(dto.SpecUid, symbol.RevitId.Value);
        }
    }    

    /// <summary>
    /// Builds symbol plot groups for every space and then for every floor. It places them with the
    /// plot use case and writes instance parameters onto the placed instances, and group-factory
    /// warnings are sent to the logger.
    /// </summary>
    private void PlotFamilyInstances()
    {
        var factory = new SymbolPlotGroupFactory(_familySymbolFinder, _queryContainer.PlotInstancesQuery,_hostOffsetCalculator, _pointsOutofSpaceGetter, _parameterFactory, message => _logger.LogWarning(message));

        var instances = new List<Entities.FamilyInstanceEntity>();
        var spaces = _spaceFinder.FindAll();
        foreach (var space in spaces)
        {
            var gruops = factory.CreateBySpace(space);
            var result = _plotEquipment.Execute(gruops);
            _writeInstanceParametersUseCase.Execute(result);
            instances.AddRange(result);
        }
        
        var floors = _floorFinder.FindAll();
        foreach (var floor in floors)
        {
            var groups = factory.CreateByFloor(floor);
            var result = _plotEquipment.Execute(groups);
            _writeInstanceParametersUseCase.Execute(result);
            instances.AddRange(result);
        }
    }
    /// <summary>
    /// Logs the elapsed milliseconds at debug level with group separators; for example, 12345 ms
    /// prints as 12,345 under an English culture.
    /// </summary>
    private void MeasureProcessingTime(string title, System.Action method)
    {
        _stopWatch.Restart();
        method();
        _stopWatch.Stop();

        _logger.LogDebug(title + " has finished: " + _stopWatch.ElapsedMilliseconds.ToString("N0") + "ミリ秒 ");
    }
}
