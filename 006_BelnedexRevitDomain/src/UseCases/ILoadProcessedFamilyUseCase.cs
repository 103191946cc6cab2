using Belnedex.Revit.Domain.Entities;

namespace Belnedex.Revit.Domain.UseCases;

/// <summary>
/// 加工済みのファミリを読み込みます。
/// </summary>
public interface ILoadProcessedFamilyUseCase
{
    /// <summary>
    /// 加工済みのファミリを読み込みます。
    /// </summary>
    /// <param name="familyFileInfo">ファミリのファイル情報</param>
    /// <returns>読み込んだファミリ</returns>
    FamilyEntity Execute(FamilyFileInfo familyFileInfo);
}
