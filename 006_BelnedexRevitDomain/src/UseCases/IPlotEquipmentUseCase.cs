using Belnedex.Revit.Domain.Entities;

namespace Belnedex.Revit.Domain.UseCases;

/// <summary>
/// 機器を図面に配置するユースケースのインターフェース
/// </summary>
public interface IPlotEquipmentUseCase
{
    /// <summary>
    /// 機器を図面に配置します。
    /// </summary>
    /// <param name="plotGroups">配置するシンボルとタグのグループ</param>
    IReadOnlyList<FamilyInstanceEntity> Execute(IEnumerable<FamilySymbolPlotGroup> plotGroups);
}
