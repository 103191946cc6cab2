/*
 * Builds the complete import service for one document by constructing each collaborator by hand
 * and passing them to ImportService's constructor. A fresh object graph is built on every call,
 * and nothing is cached between calls. Some instances are shared: the BIPKeyFactory feeds both the
 * query container and the parameter factory, the parameter factory feeds the family file factory,
 * and one FamilyRepository is given twice to the load use case and again to the service.
 */
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Belnedex.Revit.Domain.Dto;
using Belnedex.Revit.Domain.Entities;
using Belnedex.Revit.Domain.Logics;
using Belnedex.Revit.Domain.Repositories;
using Belnedex.Revit.Domain.Services.Family;
using Belnedex.Revit.Domain.Services.FamilySymbol;
using Belnedex.Revit.Domain.Services.Import;
using Belnedex.Revit.Domain.Services.Location;
using Belnedex.Revit.Domain.Services.Parameter;
using Belnedex.Revit.Domain.Services.Queries;
using Belnedex.Revit.Domain.Services.UnitOfWork;
using Belnedex.Revit.Infrastructure.Common.BlprModels;
using Belnedex.Revit.Infrastructure.Common.ClosedXML;
using Belnedex.Revit.Infrastructure.Common.Repositories;
using Belnedex.Revit.Infrastructure.Revit.Logics;
using Belnedex.Revit.Infrastructure.Revit.Services.FamilySymbol;
using Belnedex.Revit.Infrastructure.Revit.Services.Location;
using Belnedex.Revit.Infrastructure.Revit.Services.Parameter;
using Belnedex.Revit.Infrastructure.Revit.Services.UnitOfWork;
using Belnedex.Revit.Infrastructure.Revit.UseCases;
using PeldaTo.Applications;
using SyraNex.Features.FamilyImport;
using SyraNex.Features.Option;
using SyraNex.Features.ResourceDownload;
using Microsoft.Extensions.Logging;
using System.IO;
using ssFamily = Belnedex.Revit.Infrastructure.Revit.Services.Family;

namespace SyraNex.Features.BlprImport;

internal static class ImportServiceFactory
{
    public static ImportService Create(ILoggerFactory loggerFactory, Autodesk.Revit.ApplicationServices.Application application, Document document)
    {
        // The transaction is a RevitTransactionGroup on this document, named with the import
        // command's name.
        ITransaction transaction = new RevitTransactionGroup(document, SyraNex.Constants.Constants.ImportCommandName);

        var importParameterCommand = new ImportParameterCommand(application, document);
        var bipKeyFactory = new BIPKeyFactory();
        var queryContainer = new BlprQueryContainer(bipKeyFactory);
        // This downloader reads from the configured resource source and writes into the system
        // temp folder; the family file repository below builds its own downloader separately.
        var fileDownloader = new FtpServerFileDownloader(new ResourceDirectoryDto(Application.ResourceDirectory.Source, Path.GetTempPath()));
        var fileKeyRepository = new FamilyFileKeyRepository(fileDownloader, Application.ResourceDirectory.Output);
        var familyFileRepository = FamilyFileRepositoryProvider.GetRepository();

        // Built-in and shared parameter definitions are both read from this document, using the
        // same key factory as the query container.
        var parameterFactory = new Belnedex.Revit.Domain.Services.Parameter.ParameterFactory(
            new BuiltinParamDefinitionRepository(document),
            new Belnedex.Revit.Infrastructure.Revit.Services.Parameter.SharedParamDefinitionRepository(document),
            bipKeyFactory);
        var addFamilyParameterFinder = new AddFamilyParameterFinder();
        var saveProcessedFamilyUseCase = new SaveProcessedFamilyUseCase(document);
        var familyFileFactory = new FamilyFileFactory(parameterFactory, fileKeyRepository, familyFileRepository, addFamilyParameterFinder, saveProcessedFamilyUseCase);
        var familyRepository = new ssFamily.FamilyRepository(document);
        var loadUseCase = new LoadProcessedFamilyUseCase(document, familyRepository, familyRepository);

        var familySymbolFinder = new FamilySymbolFinder(document);
        var spaceFinder = new SpaceFinder(document);
        var floorFinder = new FloorFinder(document);
        var familySymbolDuplicator = new FamilySymbolDuplicator(document);

        var detectNewFamilySymbolUseCase = new DetectNewFamilySymbolUseCase(document, familySymbolFinder, familySymbolDuplicator);

        // The host offset calculator reads the saved option settings through its own repository
        // instance.
        var hostOffsetCalculator = new HostOffsetCalculator(new SysemDataOptionRepository());

        var pointsOutOfSpaceGetter = new PointsOutOfSpaceGetter(document);

        var plotEquipmentUseCase = new PlotEquipmentUseCase(document);
        var writeInstanceParametersUseCase = new WriteInstanceParametersUseCase(document);


        // ImportParameterExecute is passed as a method group, so the service receives a delegate
        // bound to this importParameterCommand instance.
        return new ImportService(
            loggerFactory.CreateLogger<ImportService>(), transaction,
            importParameterCommand.ImportParameterExecute,
             queryContainer, parameterFactory, familyFileFactory, loadUseCase, familyRepository, familySymbolFinder, detectNewFamilySymbolUseCase,
            spaceFinder, floorFinder, hostOffsetCalculator, pointsOutOfSpaceGetter, plotEquipmentUseCase, writeInstanceParametersUseCase
            );
    }
}
