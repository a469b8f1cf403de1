/*
 * Keeps a bounded undo/redo history of OperationRecord objects in two MaxStacks and tells
 * listeners when an undo or redo happens and when either action becomes available. Add pushes onto
 * the undo stack and empties the redo stack. Undo and Redo move the top record from one stack to
 * the other and raise their event with it. Each of them then calls CheckEnable, which raises the
 * enable events only when a stack goes between empty and non-empty.
 */
using TalmeRen.History.Model;
using TalmeRen.Enumerates;

namespace TalmeRen.History
{
    public class HistoryManager
    {
        public delegate void UndoEventHandler(OperationRecord record);

        public delegate void RedoEventHandler(OperationRecord record);

        public delegate void UndoEnableHandler(bool enable);

        public delegate void RedoEnableHandler(bool enable);

        public event UndoEventHandler UndoOperationHandler;

        public event RedoEventHandler RedoOperationHandler;

        public event RedoEnableHandler RedoEventEnable;

        public event UndoEnableHandler UndoEventEnable;

        /// <summary>
        /// Last availability reported through the enable events; CheckEnable compares the stack
        /// counts against these flags so events fire only on a change.
        /// </summary>
        private bool undoEnable;
        private bool redoEnable;

        private MaxStack<OperationRecord> UndoOperationRecords { get; set; }

        private MaxStack<OperationRecord> RedoOperationRecords { get; set; }

        /// <summary>
        /// maxCount of zero or less gives zero-capacity stacks, so every Push is dropped and
        /// nothing can be undone.
        /// </summary>
        public HistoryManager(int maxCount = 50)
        {
            undoEnable = false;
            redoEnable = false;
            UndoOperationRecords = new MaxStack<OperationRecord>(maxCount);
            RedoOperationRecords = new MaxStack<OperationRecord>(maxCount);
        }


        /// <summary>
        /// A new operation starts a fresh branch, so any redo records are discarded; if the undo
        /// stack is full, MaxStack.Push drops its oldest record.
        /// </summary>
        public void Add(OperationRecord record)
        {
            UndoOperationRecords.Push(record);
            if (RedoOperationRecords.Count > 0)
            {
                RedoOperationRecords.Clear();
            }
            CheckEnable();
        }

        public void Clear()
        {
            UndoOperationRecords.Clear();
            RedoOperationRecords.Clear();
            CheckEnable();
        }

        /// <summary>
        /// The handler runs even when nothing can be undone and then receives null; otherwise it
        /// gets the record already moved onto the redo stack.
        /// </summary>
        public void Undo()
        {
            OperationRecord tempItem = null;
            if (UndoOperationRecords.Count > 0)
            {
                  tempItem = UndoOperationRecords.Pop();
                  RedoOperationRecords.Push(tempItem);
            }
            if(UndoOperationHandler!=null)
            UndoOperationHandler(tempItem);
            CheckEnable();            
        }

        public void Redo()
        {
            OperationRecord tempItem = null;
            if (RedoOperationRecords.Count > 0)
            {
                tempItem = RedoOperationRecords.Pop();
                UndoOperationRecords.Push(tempItem);
            }
            if(RedoOperationHandler!=null)
            RedoOperationHandler(tempItem);
            CheckEnable();
        }

        /// <summary>
        /// Example: with one record on the undo stack and undoEnable false, UndoEventEnable(true)
        /// fires once; a later Add leaves the count above zero, so no event repeats.
        /// </summary>
        private void CheckEnable()
        {
            bool undoEnableChanged = false;
            if (UndoOperationRecords.Count == 0 && undoEnable)
            {
                undoEnable = false;
                undoEnableChanged = true;
            }
            if (UndoOperationRecords.Count > 0 && !undoEnable)
            {
                undoEnable = true;
                undoEnableChanged = true;
            }
            if (UndoEventEnable != null & undoEnableChanged)
            {
                UndoEventEnable(undoEnable);
            }

            bool redoEnableChanged = false;
            if (RedoOperationRecords.Count == 0 && redoEnable)
            {
                redoEnable = false;
                redoEnableChanged = true;
            }
            if (RedoOperationRecords.Count > 0 && !redoEnable)
            {
                redoEnable = true;
                redoEnableChanged = true;
            }
            if (RedoEventEnable != null & redoEnableChanged)
            {
                RedoEventEnable(redoEnable);
            }
        }
    }
}
