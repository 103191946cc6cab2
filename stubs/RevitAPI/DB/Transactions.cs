// Part of the plain stand-in for the Revit API (the host program's assemblies), not the real API.
// Transactions and transaction groups keep their status; RollBack undoes what the document recorded
// since Start (element adds/deletes, parameter writes, bindings).
using System;

namespace Autodesk.Revit.DB
{
    public partial class Transaction : IDisposable
    {
        private readonly Document _document;
        private TransactionStatus _status = TransactionStatus.Uninitialized;
        private int _mark;

        public Transaction(Document document) : this(document, string.Empty) { }

        public Transaction(Document document, string name)
        {
            _document = document ?? throw new Autodesk.Revit.Exceptions.ArgumentNullException("document");
            Name = name ?? string.Empty;
        }

        public string Name { get; private set; }

        public TransactionStatus Start(string name)
        {
            Name = name ?? Name;
            return Start();
        }

        /// <summary>Opens the transaction; only one may be open on a document at a time.</summary>
        public TransactionStatus Start()
        {
            if (_status == TransactionStatus.Started)
                throw new Autodesk.Revit.Exceptions.InvalidOperationException("The transaction has already been started.");
            if (_document.OpenTransactions > 0)
                throw new Autodesk.Revit.Exceptions.InvalidOperationException("Another transaction is already open on the document.");
            if (!_document.IsValidObject)
                throw new Autodesk.Revit.Exceptions.InvalidOperationException("The document is closed.");
            _document.OpenTransactions++;
            _mark = _document.UndoMark;
            _status = TransactionStatus.Started;
            return _status;
        }

        public TransactionStatus Commit()
        {
            EnsureStarted();
            _document.OpenTransactions--;
            _status = TransactionStatus.Committed;
            _document.ForgetUndoIfIdle();
            return _status;
        }

        public TransactionStatus RollBack()
        {
            EnsureStarted();
            _document.OpenTransactions--;
            _document.UndoTo(_mark);
            _status = TransactionStatus.RolledBack;
            _document.ForgetUndoIfIdle();
            return _status;
        }

        private void EnsureStarted()
        {
            if (_status != TransactionStatus.Started)
                throw new Autodesk.Revit.Exceptions.InvalidOperationException("The transaction has not been started.");
        }

        /// <summary>A transaction still open when disposed is rolled back.</summary>
        public void Dispose()
        {
            if (_status == TransactionStatus.Started) RollBack();
        }
    }

    /// <summary>Groups transactions: Commit and Assimilate keep what they did, RollBack undoes all of it.</summary>
    public partial class TransactionGroup : IDisposable
    {
        private readonly Document _document;
        private TransactionStatus _status = TransactionStatus.Uninitialized;
        private int _mark;

        public TransactionGroup(Document document) : this(document, string.Empty) { }

        public TransactionGroup(Document document, string name)
        {
            _document = document ?? throw new Autodesk.Revit.Exceptions.ArgumentNullException("document");
            Name = name ?? string.Empty;
        }

        public string Name { get; private set; }

        public TransactionStatus Start(string name)
        {
            Name = name ?? Name;
            return Start();
        }

        public TransactionStatus Start()
        {
            if (_status == TransactionStatus.Started)
                throw new Autodesk.Revit.Exceptions.InvalidOperationException("The transaction group has already been started.");
            if (_document.OpenTransactions > 0)
                throw new Autodesk.Revit.Exceptions.InvalidOperationException("A transaction group cannot start inside an open transaction.");
            _document.OpenGroups++;
            _mark = _document.UndoMark;
            return _status = TransactionStatus.Started;
        }

        public TransactionStatus Commit() => End(TransactionStatus.Committed);
        public TransactionStatus Assimilate() => End(TransactionStatus.Committed);

        public TransactionStatus RollBack()
        {
            EnsureCanEnd();
            _document.OpenGroups--;
            _document.UndoTo(_mark);
            _status = TransactionStatus.RolledBack;
            _document.ForgetUndoIfIdle();
            return _status;
        }

        private TransactionStatus End(TransactionStatus status)
        {
            EnsureCanEnd();
            _document.OpenGroups--;
            _status = status;
            _document.ForgetUndoIfIdle();
            return _status;
        }

        private void EnsureCanEnd()
        {
            if (_status != TransactionStatus.Started)
                throw new Autodesk.Revit.Exceptions.InvalidOperationException("The transaction group has not been started.");
            if (_document.OpenTransactions > 0)
                throw new Autodesk.Revit.Exceptions.InvalidOperationException("A transaction is still open inside the group.");
        }

        /// <summary>A group still open when disposed is rolled back.</summary>
        public void Dispose()
        {
            if (_status == TransactionStatus.Started && _document.OpenTransactions == 0) RollBack();
        }
    }
}
