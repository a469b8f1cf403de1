/*
 * Selects one table row or column from a header grid. The control places itself by Index and
 * reports clicks and drag starts to its owner through callbacks. A press on the control sets
 * hasMouseDown. A release then raises ClickAction(Index), while movement with the button still
 * held raises DropStartAction once CanDrop is on. SetIsSelected and SetCanDropable let the owner
 * switch selection and dragging, and deselecting also turns dragging off.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TalmeRen.Table.Controls
{
    public class SelectButton : Control
    {
        public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.Register("IsSelected", typeof(bool), typeof(SelectButton), new PropertyMetadata(false));

        public static readonly DependencyProperty IndexProperty = DependencyProperty.Register("Index", typeof(int), typeof(SelectButton), new PropertyMetadata(-1,OnIndexChanged));

        public static readonly DependencyProperty IsSelectColumnProperty = DependencyProperty.Register("IsSelectColumn", typeof(bool), typeof(SelectButton), new PropertyMetadata(false));

        static SelectButton()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(SelectButton), new FrameworkPropertyMetadata(typeof(SelectButton)));
        }

        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }

            set { SetValue(IsSelectedProperty, value); }
        }

        public int Index
        {
            get { return (int)GetValue(IndexProperty); }
            set { SetValue(IndexProperty, value); }
        }

        /// <summary>
        /// A column button goes to column Index of row 1, and a row button to row Index of column
        /// 1. IsSelectColumn must therefore be set before Index for the right axis; for example,
        /// column mode with Index 3 gives column 3, row 1.
        /// </summary>
        public static void OnIndexChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            var monkey = o as SelectButton;

            if (monkey == null)
            {
                return;
            }

            if (monkey.IsSelectColumn)
            {
                Grid.SetColumn(monkey, (int)e.NewValue);
                Grid.SetRow(monkey, 1);
            }
            else
            {
                Grid.SetColumn(monkey, 1);
                Grid.SetRow(monkey, (int)e.NewValue);
            }
        }

        public bool IsSelectColumn
        {
            get { return (bool)GetValue(IsSelectColumnProperty); }
            set { SetValue(IsSelectColumnProperty, value); }
        }

        public Action<int> ClickAction { get; set; }

        public Action<MouseEventArgs> DropStartAction { get; set; }

        public bool CanDrop { get; set; }

        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonUp(e);

            // Release raises the click only after a press on this control, and the flag is cleared
            // either way.
            if (hasMouseDown)
            {
                ClickAction?.Invoke(Index);
            }

            hasMouseDown = false;
        }

        private bool hasMouseDown = false;

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonDown(e);
            hasMouseDown = true;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            // A drag start needs the left button still held, a press that began on this control,
            // and CanDrop. Each qualifying move raises the callback again.
            if (Mouse.LeftButton == MouseButtonState.Released)
            {
                return;
            }

            if (!hasMouseDown || !CanDrop)
            {
                return;
            }

            DropStartAction.Invoke(e);
        }

        public void SetIsSelected(bool isSelected)
        {
            IsSelected = isSelected;

            // Deselecting also disables dragging, while selecting leaves CanDrop unchanged.
            if (!isSelected)
            {
                CanDrop = false;
            }
        }

        public void SetCanDropable(bool canDrag)
        {

            CanDrop = canDrag;
        }
    }
}
