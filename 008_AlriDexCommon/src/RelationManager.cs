/*
 * Keeps a process-wide registry of relation managers keyed by ID, each holding an ordered list of
 * RelationBase links, and pushes a target object through those links. Constructing a manager
 * registers it, and Get finds it again. UpdateDestination, UpdateSource and UpdateSync all go
 * through one loop that calls the matching method on each link in list order and records whether
 * each call succeeded.
 */
using AlriDex.Common;
using AlriDex.Common.Data;
using log4net;
using System.CodeDom.Compiler;
using System.Collections.Generic;

namespace AlriDex.Common
{
    public class RelationManager
    {
        #region [フィールド]
        enum updateType { Destination, Source, Sync, }
        static ILog logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public static Dictionary<string, RelationManager> RelationManagers = new();
        public string Id { get; protected set; }
        public bool IsSaved { get; set; }

        /// <summary>連動関係</summary>
        public IList<RelationBase> RelationItemContainer { get; } = new List<RelationBase>();
        #endregion

        #region [コンストラクタ]
        public RelationManager(string id = "")
        {
            Id = id;
            // Assignment through the indexer, not Add, means a later manager with the same ID
            // (empty by default) replaces the earlier one instead of throwing.
            RelationManagers[Id] = this;
        }
        #endregion

        #region [メソッド]
        public static RelationManager Get(string id = "")
        {
            // Returns null, not an exception, when no manager is registered under that ID.
            return RelationManagers.ContainsKey(id) ? RelationManagers[id] : null;
        }

        public Dictionary<object, bool> UpdateDestination(object target, bool onErrorResumeNextItem = false) => update(target, onErrorResumeNextItem, updateType.Destination);
        public Dictionary<object, bool> UpdateSource(object target, bool onErrorResumeNextItem = false) => update(target, onErrorResumeNextItem, updateType.Source);
        public Dictionary<object, bool> UpdateSync(object target, bool onErrorResumeNextItem = false) => update(target, onErrorResumeNextItem, updateType.Sync);

        /// <param name="onErrorResumeNextItem">True:Item単位の例外はスキップする</param>
        /// <returns>Itemごとの成否</returns>
        private Dictionary<object, bool> update(object target, bool onErrorResumeNextItem, updateType type)
        {
            logger.Info(LogUtility.GetStartLog("target:{0} - onErrorResumeNextItem:{1} - updateType:{2}", target, onErrorResumeNextItem, type));
            var ret = new Dictionary<object, bool>();
            foreach (var linked in RelationItemContainer)
            {
                // ok is the boolean that ExceptionUtility.Try returns for this link's call.
                var ok = ExceptionUtility.Try(() =>
                {
                    logger.Info("連携：" + linked.GetType());
                    if (type == updateType.Source) linked.UpdateSource(target);
                    else if (type == updateType.Destination) linked.UpdateDestination(target);
                    else if (type == updateType.Sync) linked.Sync(target);
                });

                // Results are keyed by the link object, and the failing link is stored before the
                // loop can stop. With links A, B and C where B fails and onErrorResumeNextItem is
                // false, the result is {A: true, B: false}, and C is never called.
                ret[linked] = ok;
                if (!ok && !onErrorResumeNextItem)
                {
                    break;
                }
            }
            logger.Info(LogUtility.GetEndLog("target:{0} - onErrorResumeNextItem:{1} - updateType:{2}", target, onErrorResumeNextItem, type));
            return ret;
        }
        #endregion
    }
}
