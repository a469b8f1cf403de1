using System;
using System.Windows.Documents;
using System.Windows.Input;

namespace TalmeRen.FormulaEditor.Bizlogic
{
    /// <summary>
    /// 输入助手：把键盘的编辑命令（退格、删除、左右移动）接到公式编辑器容器上。
    /// The keypad's BackspaceCommand calls OnBackspace directly, with no sender or arguments.
    /// </summary>
    public class InputHelper
    {
        private readonly FormulaEditorContainer editArea;

        public InputHelper(FormulaEditorContainer container)
        {
            if (container == null)
            {
                throw new ArgumentNullException();
            }

            this.editArea = container;
            // The commands' own key gestures (Back, Delete, Left, Right) reach these bindings while
            // the container has keyboard focus.
            this.editArea.CommandBindings.Add(new CommandBinding(EditingCommands.Backspace, OnBackspace));
            this.editArea.CommandBindings.Add(new CommandBinding(EditingCommands.Delete, OnDelete));
            this.editArea.CommandBindings.Add(new CommandBinding(EditingCommands.MoveLeftByCharacter, OnMoveLeft));
            this.editArea.CommandBindings.Add(new CommandBinding(EditingCommands.MoveRightByCharacter, OnMoveRight));
        }

        /// <summary>
        /// 退格：删除光标左侧的符号；光标在一行开头时只向左移出这一行。
        /// </summary>
        public void OnBackspace(object sender, ExecutedRoutedEventArgs e)
        {
            if (!editArea.FormulaView.Context.IsEditable)
                return;
            if (editArea.FormulaCursor.Position.CurrentMath == null)
            {
                editArea.FormulaCursor.MoveLeft();
            }
            else
            {
                editArea.DeleteSymbol(LogicalDirection.Backward);
            }
        }

        /// <summary>
        /// 删除：删除光标右侧的符号；光标在一行末尾时只向右移出这一行。
        /// </summary>
        public void OnDelete(object sender, ExecutedRoutedEventArgs e)
        {
            if (!editArea.FormulaView.Context.IsEditable)
                return;
            var position = editArea.FormulaCursor.Position;
            if (position.CurrentIndex + 1 >= position.CurrentMathRow.Contents.Count)
            {
                editArea.FormulaCursor.MoveRight();
            }
            else
            {
                editArea.DeleteSymbol(LogicalDirection.Forward);
            }
        }

        public void OnMoveLeft(object sender, ExecutedRoutedEventArgs e)
        {
            editArea.FormulaCursor.MoveLeft();
        }

        public void OnMoveRight(object sender, ExecutedRoutedEventArgs e)
        {
            editArea.FormulaCursor.MoveRight();
        }
    }
}
