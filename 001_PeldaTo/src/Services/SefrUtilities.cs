/*
 * Maps a unit Uid from the master data to its UnitTypeKeys value through the master's
 * UnitTypeCollection.
 */
using AlriDex.Common;
using PeldaTo.Entities;
using System;
using log4net;
using System.Reflection;
using PeldaTo.Logics.Helpers;
using PeldaTo.Logics.Constants;

namespace PeldaTo.Services
{
    /// <summary>
    /// SefRファイルの形式変換等にかかわる処理をまとめたクラス
    /// </summary>
    public static class SefrUtilities
    {
        /// <summary>
        /// 単位Uidに対応する単位種別を返す
        /// </summary>
        /// <param name="master">SefRのマスタ情報</param>
        /// <param name="unitUid">単位Uid</param>
        /// <returns>単位種別</returns>
        public static UnitTypeKeys ToUnitTypeKey(BlfrMaster master, Guid unitUid)
        {
            return master.UnitTypeCollection.TryItem(unitUid).Key;
        }

        /// <summary>
        /// The logger is named after the declaring class, found through reflection.
        /// </summary>
        private static ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
