using Belnedex.Revit.Domain.Entities;
using Belnedex.Revit.Domain.Services.FamilySymbol;

namespace Belnedex.Revit.Domain.UseCases;

/// <summary>
/// 指定したファミリから新たなファミリシンボルを検出します。
/// </summary>
public interface IDetectNewFamilySymbolUseCase
{
    /// <summary>
    /// 指定したファミリから新たなファミリシンボルを検出します。
    /// </summary>
    FamilySymbolEntity Execute(FamilyEntity family, IFamilySymbolEqualSelector selector, IEnumerable<DParameter> setParameters);
}
