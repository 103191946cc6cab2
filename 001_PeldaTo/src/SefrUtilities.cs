/*
 * Maps a unit Guid to its UnitTypeKeys value through the loaded master. Unknown Guids give
 * UnitTypeKeys.None, and BlfrMaster.TryLoad must have run first.
 */
using log4net;
using AlriDex.Common;
using AlriDex.WPF;
using System;
using System.Reflection;

namespace PeldaTo
{
    public static class SefrUtilities
    {
        private static ILog logger = LogManager.GetLogger( MethodBase.GetCurrentMethod().DeclaringType );

        public static UnitTypeKeys ToUnitTypeKey(Guid unitUid) {
            return BlfrMaster.Current.UnitTypeCollection.TryItem( unitUid ).Key;
        }
    }
}
