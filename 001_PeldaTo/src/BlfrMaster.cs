/*
 * Holds one process-wide instance that carries the loaded parameter master and unit type
 * collection. Current stays null until TryLoad runs.
 */
using AlriDex.Common;


namespace PeldaTo
{
    public class BlfrMaster
    {
        #region コンストラクタ、ロード
        /// <summary>
        /// Private, so instances are only made by TryLoad.
        /// </summary>
        BlfrMaster() {
        }

        public static BlfrMaster Current { get; private set; }

        public ParameterMaster ParameterMaster { get; private set; }
        public UnitTypeCollection UnitTypeCollection { get; private set; }


        /// <summary>
        /// Each call replaces Current with a fresh instance and loads both collections again.
        /// </summary>
        public static void TryLoad() {
            Current = new BlfrMaster();

            Current.ParameterMaster = ParameterMaster.TryLoad();
            Current.UnitTypeCollection = UnitTypeCollection.Load();
        }

        #endregion
    }
}
