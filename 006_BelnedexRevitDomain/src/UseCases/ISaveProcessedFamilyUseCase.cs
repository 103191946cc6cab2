using Belnedex.Revit.Domain.Entities;

namespace Belnedex.Revit.Domain.UseCases;

/// <summary>
/// ファミリを保存するユースケースのインターフェース
/// </summary>
public interface ISaveProcessedFamilyUseCase
{
    /// <summary>
    /// ファミリを保存します。
    /// </summary>
    /// <param name="familyFileInfo">対象のファミリファイル情報</param>
    /// <param name="setParameters">ファミリに設定したパラメータのコレクション</param>
    /// <param name="saveFileName">ファミリファイルの保存名</param>
    FamilyFileInfo Execute(FamilyFileInfo familyFileInfo, IEnumerable<DParameter> setParameters, string saveFileName);
}
