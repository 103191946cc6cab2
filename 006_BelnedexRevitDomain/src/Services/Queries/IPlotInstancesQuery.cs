using Belnedex.Revit.Domain.Dto;

namespace Belnedex.Revit.Domain.Services.Queries;

/// <summary>
/// 配置済みのコンポーネント群を検索します。
/// </summary>
public interface IPlotInstancesQuery
{
    /// <summary>
    /// 配置済みのコンポーネント群を検索します。
    /// </summary>
    /// <param name="installtionUid">設置予定のコンポーネントのUID(GUIDを含む)</param>
    /// <returns>検索結果</returns>
    IReadOnlyCollection<PlotInstanceDto> GetPlotInstances(string installtionUid);

    /// <summary>
    /// 配置予定のコンポーネントをすべて検索します。
    /// </summary>
    IReadOnlyCollection<PlotInstanceDto> GetPlotInstances();
}
