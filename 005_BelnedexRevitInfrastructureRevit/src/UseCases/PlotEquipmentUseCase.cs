/*
 * Places family instances for each plot group through a FamilyInstanceFactory, all inside one
 * transaction, and returns the created instances in group order.
 */
using Autodesk.Revit.DB;
using Belnedex.Revit.Domain.Entities;
using Belnedex.Revit.Domain.UseCases;
using Belnedex.Revit.Infrastructure.Revit.Services.FamilyInstance;
using System.Collections.Generic;
using System.Linq;

namespace Belnedex.Revit.Infrastructure.Revit.UseCases
{
    /// <summary>
    /// グループごとにタイプのインスタンスを位置ごとに配置します（1 つのトランザクション）。
    /// </summary>
    public class PlotEquipmentUseCase : IPlotEquipmentUseCase
    {
        private readonly Document _document;

        public PlotEquipmentUseCase(Document document)
        {
            _document = document;
        }

        public IReadOnlyList<FamilyInstanceEntity> Execute(IEnumerable<FamilySymbolPlotGroup> plotGroups)
        {
            var factory = new FamilyInstanceFactory(_document);
            using (var transaction = new Transaction(_document, "機器の配置"))
            {
                transaction.Start();
                // ToList forces every Create call to run before Commit; a lazy sequence would be
                // enumerated after the transaction had ended.
                var instances = plotGroups.SelectMany(group => factory.Create(group)).ToList();
                transaction.Commit();
                return instances;
            }
        }
    }
}
