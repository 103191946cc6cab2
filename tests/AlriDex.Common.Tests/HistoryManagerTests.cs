/*
 * Checks the history manager through its public calls. Register records a state per key, Undo and
 * Redo move through the recorded states and return the restored container, and UndoTransaction and
 * RedoTransaction step over changes grouped by an ambient TransactionScope. BufferCapacity and
 * UndoLimit bound how many entries are kept. Each test builds its own manager, so no history
 * carries from one test to the next.
 */
using System.Linq;
using System.Transactions;
using Xunit;

namespace AlriDex.Common.Tests
{
    public class HistoryManagerTests
    {
        /// <summary>
        /// One key object, compared by reference, so every Register in a test that uses it updates
        /// the same tracked state.
        /// </summary>
        static readonly object key = new object();

        [Fact]
        public void UndoAndRedoRestoreEachStateAndANewEditDropsRedo()
        {
            var m = new HistoryManager();
            m.Register(new HistoryContainer(key, 1));
            Assert.False(m.CanUndo);                       // the first state alone cannot be undone
            m.Register(new HistoryContainer(key, 2));
            m.Register(new HistoryContainer(key, 3));

            // Trace: with states 1, 2 and 3 registered, Undo returns the container that becomes
            // current, first 2 and then 1. A third Undo returns null because 1 is the first state.
            Assert.Equal(2, m.Undo().Value);
            Assert.Equal(1, m.Undo().Value);
            Assert.Null(m.Undo());
            Assert.Equal(1, m.CurrentHistories[key].Value);
            Assert.Equal(2, m.Redo().Value);
            Assert.Equal(2, m.CurrentHistories[key].Value);

            // Registering 9 after undoing back to 2 drops the redo branch (3), so the next Undo
            // goes from 9 straight back to 2.
            m.Register(new HistoryContainer(key, 9));
            Assert.False(m.CanRedo);
            Assert.Equal(2, m.Undo().Value);
        }

        [Fact]
        public void AnEqualStateAndChangesRaisedDuringARestoreAreNotRecorded()
        {
            var m = new HistoryManager();
            m.Register(new HistoryContainer(key, 1));
            // A value equal to the current one (1 then 1) is not recorded, so there is still
            // nothing to undo.
            m.Register(new HistoryContainer(key, 1));
            Assert.False(m.CanUndo);

            m.Register(new HistoryContainer(key, 2));
            // The handler registers 99 while Undo restores a state. The asserts below show that
            // such changes are ignored: 99 never becomes current, and the redo entry survives.
            m.UpdatedCurrentHistories += (s, e) => m.Register(new HistoryContainer(key, 99));
            m.Undo();
            Assert.Equal(1, m.CurrentHistories[key].Value);
            Assert.False(m.CanUndo);
            Assert.True(m.CanRedo);
        }

        [Fact]
        public void UndoTransactionTakesBackEveryChangeOfOneTransaction()
        {
            object a = new object(), b = new object(), c = new object();
            var m = new HistoryManager();
            foreach (var k in new[] { a, b, c }) m.Register(new HistoryContainer(k, 0));
            m.Register(new HistoryContainer(a, 1));
            // Both registrations inside the scope form one group, which UndoTransaction takes back
            // in a single call.
            using (var scope = new TransactionScope())
            {
                m.Register(new HistoryContainer(b, 1));
                m.Register(new HistoryContainer(c, 1));
            }

            // Trace: all three keys start at 0, then a is set to 1 on its own, then b and c are
            // set to 1 inside the scope. The first UndoTransaction returns the two scoped
            // containers and leaves a=1, b=0, c=0.
            Assert.Equal(2, m.UndoTransaction().Count);
            Assert.Equal(new[] { 1, 0, 0 }, new[] { a, b, c }.Select(k => (int)m.CurrentHistories[k].Value));
            Assert.Single(m.UndoTransaction());            // the change outside the transaction goes alone
            Assert.Single(m.RedoTransaction());
            Assert.Equal(2, m.RedoTransaction().Count);
            Assert.Equal(new[] { 1, 1, 1 }, new[] { a, b, c }.Select(k => (int)m.CurrentHistories[k].Value));
        }

        [Fact]
        public void PastBufferCapacityOnlyTheNewestUndoLimitEntriesStayInOrder()
        {
            // Trace: states 0 to 4 are registered with BufferCapacity 3 and UndoLimit 2. The undo
            // buffer keeps only the two newest steps, newest first (3, then 2), so Undo returns 3.
            var m = new HistoryManager { BufferCapacity = 3, UndoLimit = 2 };
            for (int i = 0; i <= 4; i++) m.Register(new HistoryContainer(key, i));

            Assert.Equal(new[] { 3, 2 }, m.UndoBuffer.Select(h => (int)h.Value));
            Assert.Equal(3, m.Undo().Value);
        }
    }
}
