/*
 * Writes each placed instance's value map onto its Revit instance in one transaction. Each map
 * entry is matched to a type parameter by Revit Id, and the instance parameter is then found
 * through that parameter's key.
 */
using Autodesk.Revit.DB;
using Belnedex.Revit.Domain.Entities;
using Belnedex.Revit.Domain.UseCases;
using Belnedex.Revit.Infrastructure.Revit.Logics.Extensions;
using System.Collections.Generic;
using System.Linq;

namespace Belnedex.Revit.Infrastructure.Revit.UseCases
{
    /// <summary>
    /// 配置したインスタンスに値マップの値を書き込みます。マップのキーはタイプのパラメータの Id で、そのパラメータのキー
    /// （組込み・共有）でインスタンスのパラメータを引きます（1 つのトランザクション）。
    /// </summary>
    public class WriteInstanceParametersUseCase : IWriteInstanceParametersUseCase
    {
        private readonly Document _document;

        public WriteInstanceParametersUseCase(Document document)
        {
            _document = document;
        }

        public void Execute(IReadOnlyList<FamilyInstanceEntity> familyInstances)
        {
            using (var transaction = new Transaction(_document, "機器のパラメータ書き込み"))
            {
                transaction.Start();
                foreach (var instance in familyInstances)
                {
                    var rvtInstance = _document.GetInstanceByDElementId(instance.RevitId);
                    foreach (var pair in instance.InstanceValueMap.ValueMap)
                    {
                        // A key with no matching type parameter is skipped, and so is an instance
                        // parameter that the key type info does not find, through the
                        // null-conditional call.
                        var parameter = instance.FamilySymbol.Parameters.FirstOrDefault(p => p.RevitId.Value == pair.Key);
                        if (parameter == null) continue;
                        rvtInstance.GetParameterByTypeInfo(parameter.KeyTypeInfo)?.SetVO(pair.Value);
                    }
                }
                transaction.Commit();
            }
        }
    }
}
