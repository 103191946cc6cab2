/*
 * Builds a LoadService and the objects it needs for loading families into one Revit document. A
 * RevitTransactionGroup named after the load command serves as the unit of work. A single
 * BIPKeyFactory is shared by the query container and the parameter factory. A FamilyFileFactory
 * combines parameter creation, the family file key and file repositories, and a save use case. One
 * FamilyRepository instance fills three roles: both repository arguments of
 * LoadProcessedFamilyUseCase and the service's family finder.
 */
using Belnedex.Revit.Domain.Repositories;
using Belnedex.Revit.Domain.Services.Family;
using Belnedex.Revit.Domain.Services.Parameter;
using Belnedex.Revit.Domain.Services.Queries;
using Belnedex.Revit.Domain.Services.Load;
using Belnedex.Revit.Domain.Services.UnitOfWork;
using Belnedex.Revit.Infrastructure.Common.BlprModels;
using Belnedex.Revit.Infrastructure.Common.Repositories;
using Belnedex.Revit.Infrastructure.Revit.Services.Family;
using Belnedex.Revit.Infrastructure.Revit.Services.Parameter;
using Belnedex.Revit.Infrastructure.Revit.Services.UnitOfWork;
using SyraNex.Features.FamilyImport;
using SyraNex.Features.ResourceDownload;
using SyraNex.Model;
using Microsoft.Extensions.Logging;
using System.IO;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Belnedex.Revit.Domain.Dto;
using Belnedex.Revit.Infrastructure.Revit.Logics;
using Belnedex.Revit.Infrastructure.Revit.UseCases;
using Belnedex.Revit.Domain.UseCases;
using Belnedex.Revit.Infrastructure.Common.ClosedXML;
using SyraNex.Constants;
using Belnedex.Revit.Infrastructure.Common.Services;
using Belnedex.Revit.Infrastructure.Common.Mapper;

namespace SyraNex.Features.FamilyLoad
{
    /// <summary>
    /// Load処理サービスファクトリ
    /// </summary>
    internal static class LoadServiceFactory
    {
        /// <summary>
        /// Load処理サービス生成処理
        /// </summary>
        /// <param name="loggerFactory">ロガーファクトリー</param>
        /// <param name="application">Revitアプリケーション</param>
        /// <param name="document">Revitドキュメント</param>
        /// <returns>Load処理サービス</returns>
        public static LoadService Create(
            ILoggerFactory loggerFactory,
            Autodesk.Revit.ApplicationServices.Application application, Document document)
        {
            // Each object below that takes a document receives this same document.
            ITransaction unitOfWork = new RevitTransactionGroup(document, Constants.Constants.LoadCommandName);

            // Shared so that the keys used by BlprQueryContainer and those produced in
            // ParameterFactory come from one factory instance.
            var idFactory = new BIPKeyFactory();
            var queryContainer = new BlprQueryContainer(idFactory);
            // The downloader is given ResourceDirectory.Source together with the system temp
            // folder, and the repository is given ResourceDirectory.Output as its destination
            // directory. Both values come from Application's static ResourceDirectory, not from
            // the application parameter.
            var familyFileKeyRepo = new FamilyFileKeyRepository(
              fileDownloader: new FtpServerFileDownloader(resourceDirectoryDto: new ResourceDirectoryDto(Application.ResourceDirectory.Source, Path.GetTempPath())),
              destinationDirectory: Application.ResourceDirectory.Output);
            // This repository is obtained from FamilyFileRepositoryProvider instead of being
            // constructed here.
            var familyFileRepo = FamilyFileRepositoryProvider.GetRepository();
            // Parameter definitions are looked up in both the document's built-in definitions and
            // its shared definitions.
            var parameterFactory = new ParameterFactory(
                new BuiltinParamDefinitionRepository(document),
                new SharedParamDefinitionRepository(document),
                idFactory
                );
            var addFamilyParameterFinder = new AddFamilyParameterFinder();
            var saveProcessedFamilyUseCase = new SaveProcessedFamilyUseCase(document);
            var familyFileFactory = new FamilyFileFactory(parameterFactory, familyFileKeyRepo, familyFileRepo, addFamilyParameterFinder, saveProcessedFamilyUseCase);

            var familyRepo = new FamilyRepository(document);
            var loadProcessedFamilyUseCase = new LoadProcessedFamilyUseCase(document, familyRepo, familyRepo);

            // The logger is the only thing taken from loggerFactory, and its category is
            // LoadService.
            return new LoadService(
                logger: loggerFactory.CreateLogger<LoadService>(),
                transaction: unitOfWork,
                queryContainer: queryContainer,
                familyFileFactory: familyFileFactory,
                loadProcessedFamily: loadProcessedFamilyUseCase,
                familyFinder: familyRepo);
        }
    }
}
