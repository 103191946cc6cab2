/*
 * Tracks the current state of each object key and keeps undo and redo stacks of earlier and later
 * states. Register records a new state. The first state for a key only becomes current. A later,
 * different state pushes the previous one onto the undo stack and clears the redo stack. Undo and
 * Redo pop a state from one stack, push the key's current state onto the other and make the popped
 * state current. They do this under SyncObj with IsRestoreing set, so registrations made meanwhile
 * are ignored. The transaction variants keep popping while the next entry carries the same
 * Transaction.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

using log4net;

using MethodBase = System.Reflection.MethodBase;
using System.Transactions;

namespace AlriDex.Common
{
    public class HistoryManager
    {
        #region Event
        // 履歴に登録されると発火するイベント
        public event EventHandler<HistoryEventArgs> AddedUndo;
        /// <summary>
        /// Raised for every push made by Undo or Redo, since both pass isRestore true. AddedUndo is
        /// raised only for the push made by Register.
        /// </summary>
        public event EventHandler<HistoryEventArgs> AddedRedo;
        // 実行カウンタ数を更新後発火するイベント
        public event EventHandler<HistoryEventArgs> UpdatedCurrentHistories;
        #endregion

        #region Property
        // 履歴に登録可能かを示すフラグ
        public bool CanRegister { get { return !IsRestoreing && !IsSuspendedRegister; } }
        // 操作を取り消しまたはやり直し実行中を示すフラグ
        public bool IsExecutingUndoOrRedo { get { return IsRestoreing; } }
        public bool CanUndo { get { return UndoBuffer.Count != 0; } }
        public bool CanRedo { get { return RedoBuffer.Count != 0; } }
        public bool IsSuspendedRegister { get; set; } = false;
        /// <summary>
        /// True only while Register pushes onto the undo stack, and reset in its finally block, so
        /// handlers of AddedUndo and UpdatedCurrentHistories raised from that push see it as true.
        /// </summary>
        public bool IsUpdateHistories { get; set; } = false;
        /// <summary>
        /// When a push makes a stack longer than BufferCapacity, the stack is cut back to this many
        /// newest entries. With both at 1000, the 1001st push drops the single oldest entry.
        /// </summary>
        public int UndoLimit { get; set; } = 1000;
        public int BufferCapacity { get; set; } = 1000;
        // 取り消し用のデータ
        public ConcurrentStack<HistoryContainer> UndoBuffer { get; set; } = new ConcurrentStack<HistoryContainer>();
        // やり直し用のデータ
        public ConcurrentStack<HistoryContainer> RedoBuffer { get; set; } = new ConcurrentStack<HistoryContainer>();
        // 取り消しバッファのコレクションロック（非公開）
        protected object SyncObj { get; set; } = new object();
        // 現在保持しているオブジェクトの稼働状態
        public ConcurrentDictionary<object, HistoryContainer> CurrentHistories { get; set; } = new ConcurrentDictionary<object, HistoryContainer>();
        // 取り消し／やり直し実行中を示すフラグ
        protected bool IsRestoreing { get; set; } = false;

        private static ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        #endregion

        #region Method
        // 登録されているオプションをクリア
        public virtual void ClearHistory()
        {
            // Takes the same lock as Register and the pop path, so a clear cannot interleave with
            // a push or pop made under that lock.
            lock (SyncObj)
            {
                this.CurrentHistories.Clear();
                this.UndoBuffer.Clear();
                this.RedoBuffer.Clear();
            }
        }

        /// <summary>
        /// Returns the popped state for the caller to apply, or null when the undo stack is empty
        /// or the pop failed. The state it replaces goes onto the redo stack.
        /// </summary>
        public virtual HistoryContainer Undo()
        {
            return PopAndUpdateCurrentHistories(this.UndoBuffer, this.RedoBuffer);
        }

        /// <summary>
        /// トランザクションとして処理した操作を取り消し用バッファから取り消しオプションを取り出して処理を実行する。
        /// </summary>
        public virtual List<HistoryContainer> UndoTransaction()
        {
            return PopAndUpdateCurrentHistoriesTransaction(this.UndoBuffer, this.RedoBuffer);
        }

        /// <summary>
        /// Same as Undo with the stacks swapped: the popped redo state becomes current and the
        /// replaced state goes back onto the undo stack.
        /// </summary>
        public virtual HistoryContainer Redo()
        {
            return PopAndUpdateCurrentHistories(this.RedoBuffer, this.UndoBuffer);
        }

        /// <summary>
        /// トランザクションとして処理した操作をやり直し用バッファからやり直しオプションを取り出して処理を実行する。
        /// </summary>
        public virtual List<HistoryContainer> RedoTransaction()
        {
            return PopAndUpdateCurrentHistoriesTransaction(this.RedoBuffer, this.UndoBuffer);
        }

        // オブジェクトの現在の状態として登録をおこなう
        public virtual void Register(HistoryContainer latest)
        {
            // CanRegister is checked before locking and IsRestoreing again inside the lock, since
            // a pop running on another thread may have set it meanwhile.
            if (latest == null || !CanRegister) return;
            lock (SyncObj)
            {
                if (IsRestoreing) return;
                try
                {
                    // A key seen for the first time only becomes current, and no undo entry is
                    // made because there is no earlier state to return to.
                    if (CurrentHistories.TryGetValue(latest.Key, out HistoryContainer beforeHC))
                    {
                        // Compares with ==, so registering the same container again adds no
                        // history.
                        if (beforeHC == latest) return;
                        IsUpdateHistories = true;
                        PushAndUpdateCurrentHistories(UndoBuffer, beforeHC, latest);
                        // Redo entries no longer lead on from the new state, so they are dropped.
                        RedoBuffer.Clear();
                    }
                    else
                    {
                        UpdateCurrentHistories(latest);
                    }
                }
                catch (Exception ex)
                {
                    ExceptionUtility.ProcessException(ex, "登録に失敗しました。", false);
                }
                finally { IsUpdateHistories = false; }
            }
        }
        #endregion

        #region protected,private

        protected virtual void UpdateCurrentHistories(HistoryContainer latest)
        {
            this.CurrentHistories[latest?.Key] = latest;
            // The event carries no previous state, only the new current one.
            UpdatedCurrentHistories?.Invoke(this, new HistoryEventArgs(this, null, latest));
        }

        protected virtual HistoryContainer PopAndUpdateCurrentHistories(ConcurrentStack<HistoryContainer> source, ConcurrentStack<HistoryContainer> target)
        {
            if (source == null || source.Count == 0) return null;
            try
            {
                lock (SyncObj)
                {
                    // Set inside the lock so that Register, which rechecks it under the same lock,
                    // ignores states registered while the popped state is being made current.
                    this.IsRestoreing = true;
                    // The popped entry is the state to restore. The key's present state is pushed
                    // onto the opposite stack so the step can be reversed again.
                    if (source.TryPop(out HistoryContainer latest))
                        PushAndUpdateCurrentHistories(target, this.CurrentHistories[latest.Key], latest, true);
                    return latest;
                }
            }
            catch (Exception ex)
            {
                ExceptionUtility.ProcessException(ex, "復元に失敗しました。", false);
                return null;
            }
            finally
            {
                // Cleared in finally, so an exception from the push or from an event handler does
                // not leave registration blocked.
                this.IsRestoreing = false;
                logger.DebugFormat("UndoBuffer.Count {0}, RedoBuffer.Count {1}, currentHistories.Count() {2}"
                                            , UndoBuffer.Count,  RedoBuffer.Count, this.CurrentHistories.Count());
            }
        }

        /// <summary>
        /// 対象の履歴の<see cref="HistoryContainer.Transaction"/>が同じだった場合は連続して履歴を出し戻す。
        /// <see cref="HistoryContainer.Transaction"/>がnullの場合はメソッドの結果と同じだけ出し戻す。
        /// </summary>
        protected virtual List<HistoryContainer> PopAndUpdateCurrentHistoriesTransaction(System.Collections.Concurrent.ConcurrentStack<HistoryContainer> source, System.Collections.Concurrent.ConcurrentStack<HistoryContainer> target)
        {
            var output = new List<HistoryContainer>();
            if (source == null) return output;
            try
            {
                // The first pop decides the group. An empty source gives a list holding a single
                // null element.
                var hc = PopAndUpdateCurrentHistories(source, target);
                output.Add(hc);
                if (hc == null || hc.Transaction == null)
                    return output;

                HistoryContainer next = null;
                // Takes only a run of adjacent entries whose Transaction equals the first one's by
                // ==, and stops at the first different entry or an empty stack. With a stack of
                // T1, T1, T2 from the top, two entries are returned.
                while (source.TryPeek(out next) && next.Transaction == hc.Transaction)
                    output.Add(PopAndUpdateCurrentHistories(source, target));
            }
            catch (Exception ex)
            {
                ExceptionUtility.DebugException(ex);
            }
            return output;
        }

        protected virtual void PushAndUpdateCurrentHistories(ConcurrentStack<HistoryContainer> buffer, HistoryContainer pushHC, HistoryContainer nextCurrentHC, bool isRestore = false)
        {
            // When CanAddBuffer is false or an argument is null, nothing is pushed, yet the new
            // state still becomes current below.
            if (buffer != null && pushHC != null && nextCurrentHC != null && pushHC.CanAddBuffer)
            {
                // The pushed old state takes the new state's Transaction, so every entry pushed by
                // one transactional change carries the same tag that the transaction pop loop
                // groups by.
                pushHC.Transaction = nextCurrentHC.Transaction;
                buffer.Push(pushHC);
                if (isRestore)
                    AddedRedo?.Invoke(this, new HistoryEventArgs(this, pushHC, nextCurrentHC));
                else
                    AddedUndo?.Invoke(this, new HistoryEventArgs(this, pushHC, nextCurrentHC));


                if (buffer.Count > BufferCapacity)
                {
                    // A ConcurrentStack enumerates from the top, so Take keeps the newest
                    // UndoLimit entries. Reversing them makes PushRange push the oldest first,
                    // which leaves the newest on top again.
                    var kept = buffer.Take(UndoLimit).Reverse().ToArray();
                    buffer.Clear();
                    buffer.PushRange(kept);
                }

            }
            UpdateCurrentHistories(nextCurrentHC);
        }

        #endregion
    }
}
