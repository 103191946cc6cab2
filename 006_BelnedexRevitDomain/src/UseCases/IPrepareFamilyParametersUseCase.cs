using Belnedex.Revit.Domain.Entities;

namespace Belnedex.Revit.Domain.UseCases;

/// <summary>
/// ファミリに、設定するパラメータのうち足りない共有パラメータを用意します。
/// </summary>
public interface IPrepareFamilyParametersUseCase
{
    /// <summary>
    /// 足りない共有パラメータをファミリに追加し、追加後のファミリを返します。
    /// </summary>
    FamilyEntity Execute(FamilyEntity dFamily, ISet<DParameter> setParameters);
}
