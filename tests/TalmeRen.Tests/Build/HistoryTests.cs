/*
 * Exercises the undo history. HistoryManager moves records between its undo and redo sides and
 * passes each moved record to its handlers. An Add empties the redo side, a capacity drops the
 * oldest record, and a step with nothing to move reports null. ObjHistoryManager raises its enable
 * events only when availability changes.
 */
using System.Collections.Generic;
using TalmeRen.History;
using TalmeRen.History.Model;
using Xunit;

namespace TalmeRen.Tests.Build
{
    public class HistoryTests
    {
        [Fact]
        public void UndoRedoMoveRecordsAndAddClearsRedo()
        {
            var manager = new HistoryManager();
            var undone = new List<OperationRecord>();
            var redone = new List<OperationRecord>();
            manager.UndoOperationHandler += undone.Add;
            manager.RedoOperationHandler += redone.Add;
            OperationRecord first = new OperationRecord(), second = new OperationRecord();
            manager.Add(first);
            manager.Add(second);

            // Two undos hand back second and then first, and the redo replays first, the record
            // undone last.
            manager.Undo();
            manager.Undo();
            manager.Redo();
            Assert.Equal(new[] { second, first }, undone);
            Assert.Same(first, redone[0]);

            manager.Add(new OperationRecord());
            // The Add cleared the redo side, so this Redo finds nothing and passes null.
            manager.Redo();
            Assert.Null(redone[1]);
        }

        [Fact]
        public void OldestRecordDropsAtTheCap()
        {
            var manager = new HistoryManager(2);
            var undone = new List<OperationRecord>();
            manager.UndoOperationHandler += undone.Add;
            OperationRecord a = new OperationRecord(), b = new OperationRecord(), c = new OperationRecord();
            manager.Add(a);
            manager.Add(b);
            // With capacity 2, adding c pushes a out, so the third Undo has nothing left and
            // reports null.
            manager.Add(c);

            manager.Undo();
            manager.Undo();
            manager.Undo();
            Assert.Equal(new[] { c, b, null }, undone);
        }

        [Fact]
        public void EnableEventsFireOnChangeOnly()
        {
            var manager = new ObjHistoryManager();
            var undoEnable = new List<bool>();
            var redoEnable = new List<bool>();
            manager.UndoEventEnable += undoEnable.Add;
            manager.RedoEventEnable += redoEnable.Add;
            manager.Add("one");
            manager.Add("two");
            object undone = null;
            manager.UndoOperationHandler += r => undone = r;
            manager.Undo();
            manager.Undo();

            Assert.Equal("one", undone);
            // Undo turns available on the first Add, the second Add raises nothing, and the last
            // Undo turns it off. Redo turns on at the first Undo and stays on.
            Assert.Equal(new[] { true, false }, undoEnable);
            Assert.Equal(new[] { true }, redoEnable);
        }

        [Fact]
        public void PushOnAZeroCapacityStackKeepsNothing()
        {
            var stack = new MaxStack<string>(0);
            stack.Push("one");
            // At capacity zero, a Push leaves the stack empty rather than failing.
            Assert.Equal(0, stack.Count);
        }
    }
}
