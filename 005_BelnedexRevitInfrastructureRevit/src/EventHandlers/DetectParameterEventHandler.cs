using Autodesk.Revit.DB;
using Belnedex.Revit.Domain.Entities;
using Belnedex.Revit.Domain.Dto;
using Belnedex.Revit.Domain.Events;
using Belnedex.Revit.Infrastructure.Revit.Logics.Extensions;
using Belnedex.Revit.Domain.ValueObjects;

namespace Belnedex.Revit.Infrastructure.Revit.EventHandlers;

public class DetectParameterEventHandler : IDetectParameterEventHandler<DetectParameterEventsContainer>
{
    private readonly Document _document;

    public DetectParameterEventHandler(Document document)
    {
        _document = document;
    }

    public FamilySymbolEntity Handle(object? sender, DetectParameterEventsContainer e)
    {
        var familySymbol = sender as FamilySymbolEntity;
        if (familySymbol is null)
        {
            throw new InvalidOperationException("想定しないオブジェクトからの発火");
        }

        // フラグ群取得
        var returnBools = new List<bool>();

        // トランザクションの開始
        using (var tran = new Transaction(_document, "新シンボルのパラメータ値を上書き"))
        {
            // Parameter.Set needs an open transaction. If anything throws before Commit, disposing
            // the uncommitted transaction rolls its changes back.
            tran.Start();
            
            var revitFs = _document.GetRevitElementByDElementId<FamilySymbol>(familySymbol.RevitId);
            if(revitFs is null)
            {
                throw new InvalidOperationException("新シンボルの取得に失敗");
            }
            
            // VO値を更新する
            foreach(var item in e.ParameterValueChangingEvents)
            {
                // NullVO entries are skipped, so an absent value never overwrites a parameter.
                if (!item.VO.IsNull())
                {
                    // キーからパラメータを取得して、Parameter.Setを行う
                    var parameterToUpdate = revitFs.GetParameterByTypeInfo(item.KeyTypeInfo);
                    returnBools.Add(parameterToUpdate.SetVO(item.VO));
                    
                    // setに成功した場合、更新後のパラメータから新規ドメインオブジェクトを作り、置換する
                    var newParameter = parameterToUpdate.ToDomainParameter(AddMode.FamilySymbol);
                    // Reading the parameter back after Set gives the value Revit actually stored.
                    // The entity stays unchanged when Set returned false or when the parameter
                    // converts to null, as plain family parameters do.
                    if (returnBools.Last() && newParameter is not null)
                    {
                        // 名前が一致するパラメータを FamilySymbolEntity から削除し、新規パラメータを追加する
                        var existingParameter = familySymbol.Parameters
                        .FirstOrDefault(p => p.Name == newParameter.Name);
                        // Only names already in the entity are replaced; a parameter missing from
                        // the entity is not added.
                        if (existingParameter is not null)
                        {
                            familySymbol.Parameters.Remove(existingParameter);
                            familySymbol.Parameters.Add(newParameter);
                        }
                    }
                }
            }
            
            tran.Commit();
        }
            
        return familySymbol;
    }
}
