/*
 * Bundles the parameter master and the unit-type collection so callers get both from one object;
 * Load builds them from resources, while the constructor accepts parts already built.
 */
namespace PeldaTo.Entities;

/// <summary>
/// IZUmiのRevitプロジェクトBloopファイル
/// </summary>
public class BlfrMaster
{
    /// <summary>
    /// IZUMIのパラメータマスタ
    /// </summary>
    public ParameterMaster ParameterMaster { get; }
    /// <summary>
    /// IZUMIのパラメータユニットタイプ
    /// </summary>
    public UnitTypeCollection UnitTypeCollection { get; }

    public BlfrMaster(ParameterMaster parameterMaster, UnitTypeCollection unitTypeCollection)
    {
        ParameterMaster = parameterMaster;
        UnitTypeCollection = unitTypeCollection;
    }

    /// <summary>
    /// The two loaders don't depend on each other, and nothing here catches an exception from
    /// either one, so a failed load propagates out of Load.
    /// </summary>
    public static BlfrMaster Load()
    {
        ParameterMaster parameterMaster = ParameterMaster.TryLoad();
        UnitTypeCollection types = UnitTypeCollection.Load();

        return new BlfrMaster(parameterMaster, types);
    }
}
