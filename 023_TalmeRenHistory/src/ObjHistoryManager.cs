/*
 * Keeps the same bounded undo/redo history as HistoryManager, but for untyped objects that callers
 * pass in. Add pushes onto the undo stack and empties the redo stack. Undo and Redo move the top
 * item across and raise their event with it. CheckEnable reports availability only when a stack
 * goes between empty and non-empty.
 */
using TalmeRen.History.Model;
using TalmeRen.Enumerates;

namespace TalmeRen.History
{
    public class ObjHistoryManager
    {
        public delegate void UndoEventHandler(object record);

        public delegate void RedoEventHandler(object record);

        public delegate void UndoEnableHandler(bool enable);

        public delegate void RedoEnableHandler(bool enable);

        public event UndoEventHandler UndoOperationHandler;

        public event RedoEventHandler RedoOperationHandler;

        public event RedoEnableHandler RedoEventEnable;

        public event UndoEnableHandler UndoEventEnable;

        /// <summary>
        /// Availability last reported to listeners; both flags stay false until a first change is
        /// signalled.
        /// </summary>
        private bool undoEnable;
        private bool redoEnable;

        private MaxStack<object> UndoOperationStack { get; set; }

        private MaxStack<object> RedoOperationStack { get; set; }

        /// <summary>
        /// Both stacks get the same capacity; with maxCount 2 and three Adds, only the last two can
        /// be undone.
        /// </summary>
        public ObjHistoryManager(int maxCount = 50)
        {
            undoEnable = false;
            redoEnable = false;
            UndoOperationStack = new MaxStack<object>(maxCount);
            RedoOperationStack = new MaxStack<object>(maxCount);
        }


        public void Add(object record)
        {
            UndoOperationStack.Push(record);
            if (RedoOperationStack.Count > 0)
            {
                RedoOperationStack.Clear();
            }
            CheckEnable();
        }

        public void Clear()
        {
            UndoOperationStack.Clear();
            RedoOperationStack.Clear();
            CheckEnable();
        }

        /// <summary>
        /// The item moves to the redo stack before the handler runs and before CheckEnable; with an
        /// empty undo stack the handler gets null.
        /// </summary>
        public void Undo()
        {
            object tempItem = null;
            if (UndoOperationStack.Count > 0)
            {
                  tempItem = UndoOperationStack.Pop();
                  RedoOperationStack.Push(tempItem);
            }
            if(UndoOperationHandler!=null)
            UndoOperationHandler(tempItem);
            CheckEnable();            
        }

        /// <summary>
        /// Redoing onto a full undo stack drops that stack's oldest item.
        /// </summary>
        public void Redo()
        {
            object tempItem = null;
            if (RedoOperationStack.Count > 0)
            {
                tempItem = RedoOperationStack.Pop();
                UndoOperationStack.Push(tempItem);
            }
            if(RedoOperationHandler!=null)
            RedoOperationHandler(tempItem);
            CheckEnable();
        }

        /// <summary>
        /// The &amp; operator evaluates both operands, but an event fires only when a listener
        /// exists and the flag changed.
        /// </summary>
        private void CheckEnable()
        {
            bool undoEnableChanged = false;
            if (UndoOperationStack.Count == 0 && undoEnable)
            {
                undoEnable = false;
                undoEnableChanged = true;
            }
            if (UndoOperationStack.Count > 0 && !undoEnable)
            {
                undoEnable = true;
                undoEnableChanged = true;
            }
            if (UndoEventEnable != null & undoEnableChanged)
            {
                UndoEventEnable(undoEnable);
            }

            bool redoEnableChanged = false;
            if (RedoOperationStack.Count == 0 && redoEnable)
            {
                redoEnable = false;
                redoEnableChanged = true;
            }
            if (RedoOperationStack.Count > 0 && !redoEnable)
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
