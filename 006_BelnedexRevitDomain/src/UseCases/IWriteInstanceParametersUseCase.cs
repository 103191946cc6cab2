using Belnedex.Revit.Domain.Entities;

namespace Belnedex.Revit.Domain.UseCases;

/// <summary>
/// 配置したインスタンスに配置しているファミリが持つパラメータを書き込む
/// </summary>
public interface IWriteInstanceParametersUseCase
{
    /// <summary>
    /// 図面に配置したファミリにパラメータを書き込みます。
    /// </summary>
    void Execute(IReadOnlyList<FamilyInstanceEntity> familyInstances);
}
