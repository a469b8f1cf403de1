/*
 * Places a small insert control on a gap between table rows or columns and turns mouse input into
 * two owner-supplied callbacks. Hovering with no button held raises PreviewInsertAction(true,
 * Index). Leaving, or finishing a click, raises it with false. A press followed by a release over
 * the control raises InsertAction(Index). The two flags carry state between these separate mouse
 * events.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TalmeRen.Table.Controls
{
    public class InsertButton : Control
    {
        /// <summary>
        /// The default of -1 means that assigning -1 does not run the change callback, so such a
        /// button keeps grid position 0 and whatever alignment it was given.
        /// </summary>
        public static readonly DependencyProperty IndexProperty = DependencyProperty.Register("Index", typeof(int), typeof(InsertButton), new PropertyMetadata(-1, OnIndexChanged));

        public static readonly DependencyProperty IsInserColumnProperty = DependencyProperty.Register("IsInserColumn", typeof(bool), typeof(InsertButton), new PropertyMetadata(false));

        static InsertButton()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(InsertButton), new FrameworkPropertyMetadata(typeof(InsertButton)));
        }

        public Action<bool, int> PreviewInsertAction { get; set; }
        public Action<int> InsertAction { get; set; }

        public int Index
        {
            get { return (int)GetValue(IndexProperty); }
            set { SetValue(IndexProperty, value); }
        }

        /// <summary>
        /// Reads IsInserColumn at the moment Index changes, so IsInserColumn must be set first;
        /// changing it later does not move the button. The alignment written here can still be
        /// replaced by a later assignment, as in an object initializer that sets
        /// HorizontalAlignment after Index.
        /// </summary>
        public static void OnIndexChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var monkey = d as InsertButton;

            if (monkey == null)
            {
                return;
            }

            if (monkey.IsInserColumn)
            {
                Grid.SetColumn(monkey, (int)e.NewValue);
                monkey.HorizontalAlignment = HorizontalAlignment.Center;
            }
            else
            {
                Grid.SetRow(monkey, (int)e.NewValue);
                monkey.VerticalAlignment = VerticalAlignment.Center;
            }
        }

        public bool IsInserColumn
        {
            get { return (bool)GetValue(IsInserColumnProperty); }
            set { SetValue(IsInserColumnProperty, value); }
        }

        private bool hasDown;
        private bool hasShowPreview;

        protected override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);
            // Entering while the left button is held, as during a drag, shows no preview.
            if (Mouse.LeftButton == MouseButtonState.Pressed)
            {
                return;
            }

            hasShowPreview = true;
            PreviewInsertAction?.Invoke(true, Index);
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);

            // Only a leave that follows a shown preview hides it and drops a pending press.
            if (!hasShowPreview)
            {
                return;
            }

            hasShowPreview = false;
            PreviewInsertAction?.Invoke(false, Index);
            hasDown = false;
        }

        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonUp(e);

            // Fires only if the press also happened on this control, and the preview is hidden
            // before the insert runs.
            if (hasDown)
            {
                hasShowPreview = false;
                PreviewInsertAction?.Invoke(false, Index);
                InsertAction?.Invoke(Index);
                hasDown = false;
            }
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            hasDown = true;
        }
    }
}
