// Part of the plain stand-in for the Revit API (the host program's assemblies), not the real API.
// Transactions and transaction groups keep their status; RollBack undoes what the document recorded
// since Start (element adds/deletes, parameter writes, bindings).
using System;

namespace Autodesk.Revit.DB
{
    /// <summary>What a transaction and a transaction group share: the name, the status, and the document's
    /// undo mark taken at Start, to which RollBack returns.</summary>
    public abstract class UndoScope : IDisposable
    {
        private protected readonly Document _document;
        private int _mark;

        private protected UndoScope(Document document, string name)
        {
            _document = document ?? throw new Autodesk.Revit.Exceptions.ArgumentNullException("document");
            Name = name ?? string.Empty;
        }

        public string Name { get; private set; }
        private protected TransactionStatus Status { get; private set; } = TransactionStatus.Uninitialized;

        public TransactionStatus Start(string name)
        {
            Name = name ?? Name;
            return Start();
        }

        public abstract TransactionStatus Start();

        private protected TransactionStatus Open()
        {
            _mark = _document.UndoMark;
            return Status = TransactionStatus.Started;
        }

        /// <summary>Ends the scope after its open count was lowered; RolledBack undoes back to the mark.</summary>
        private protected TransactionStatus Close(TransactionStatus status)
        {
            if (status == TransactionStatus.RolledBack) _document.UndoTo(_mark);
            Status = status;
            _document.ForgetUndoIfIdle();
            return status;
        }

        public abstract void Dispose();
    }

    public partial class Transaction : UndoScope
    {
        public Transaction(Document document) : this(document, string.Empty) { }

        public Transaction(Document document, string name) : base(document, name) { }

        /// <summary>Opens the transaction; only one may be open on a document at a time.</summary>
        public override TransactionStatus Start()
        {
            if (Status == TransactionStatus.Started)
                throw new Autodesk.Revit.Exceptions.InvalidOperationException("The transaction has already been started.");
            if (_document.OpenTransactions > 0)
                throw new Autodesk.Revit.Exceptions.InvalidOperationException("Another transaction is already open on the document.");
            if (!_document.IsValidObject)
                throw new Autodesk.Revit.Exceptions.InvalidOperationException("The document is closed.");
            _document.OpenTransactions++;
            return Open();
        }

        public TransactionStatus Commit() => End(TransactionStatus.Committed);
        public TransactionStatus RollBack() => End(TransactionStatus.RolledBack);

        private TransactionStatus End(TransactionStatus status)
        {
            if (Status != TransactionStatus.Started)
                throw new Autodesk.Revit.Exceptions.InvalidOperationException("The transaction has not been started.");
            _document.OpenTransactions--;
            return Close(status);
        }

        /// <summary>A transaction still open when disposed is rolled back.</summary>
        public override void Dispose()
        {
            if (Status == TransactionStatus.Started) RollBack();
        }
    }

    /// <summary>Groups transactions: Assimilate keeps what they did, RollBack undoes all of it.</summary>
    public partial class TransactionGroup : UndoScope
    {
        public TransactionGroup(Document document, string name) : base(document, name) { }

        public override TransactionStatus Start()
        {
            if (Status == TransactionStatus.Started)
                throw new Autodesk.Revit.Exceptions.InvalidOperationException("The transaction group has already been started.");
            if (_document.OpenTransactions > 0)
                throw new Autodesk.Revit.Exceptions.InvalidOperationException("A transaction group cannot start inside an open transaction.");
            _document.OpenGroups++;
            return Open();
        }

        public TransactionStatus Assimilate() => End(TransactionStatus.Committed);
        public TransactionStatus RollBack() => End(TransactionStatus.RolledBack);

        private TransactionStatus End(TransactionStatus status)
        {
            if (Status != TransactionStatus.Started)
                throw new Autodesk.Revit.Exceptions.InvalidOperationException("The transaction group has not been started.");
            if (_document.OpenTransactions > 0)
                throw new Autodesk.Revit.Exceptions.InvalidOperationException("A transaction is still open inside the group.");
            _document.OpenGroups--;
            return Close(status);
        }

        /// <summary>A group still open when disposed is rolled back.</summary>
        public override void Dispose()
        {
            if (Status == TransactionStatus.Started && _document.OpenTransactions == 0) RollBack();
        }
    }
}
