/*
 * Adapts a Revit TransactionGroup to the domain ITransaction. Begin creates and starts the group,
 * and Commit, Rollback and Dispose act on that group, so Begin must come first.
 */
using Autodesk.Revit.DB;
using Belnedex.Revit.Domain.Services.UnitOfWork;

namespace Belnedex.Revit.Infrastructure.Revit.Services.UnitOfWork
{
    /// <summary>
    /// Revit のトランザクショングループで、各処理のトランザクションを 1 つにまとめます。
    /// </summary>
    public class RevitTransactionGroup : ITransaction
    {
        private readonly Document _document;
        private readonly string _name;
        private TransactionGroup _group;

        public RevitTransactionGroup(Document document, string name)
        {
            _document = document;
            _name = name;
        }

        /// <summary>
        /// 名前が空のときはコンストラクタで渡した名前
        /// </summary>
        public void Begin(string name = "")
        {
            _group = new TransactionGroup(_document, string.IsNullOrEmpty(name) ? _name : name);
            _group.Start();
        }

        /// <summary>
        /// Assimilate merges the transactions made inside the group into one undo step.
        /// </summary>
        public void Commit() => _group.Assimilate();

        public void Rollback() => _group.RollBack();

        public void Dispose() => _group?.Dispose();
    }
}
