/*
 * Draws a frame around a selected table cell in that cell's adorner layer. It uses a brush from
 * application resources and a pen width tied to the table theme. The constructor binds Thickness
 * to the theme's BorderThickness, and the Thickness change callback invalidates the visual. A
 * theme change therefore redraws the frame without further calls.
 */
using System.Windows;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;
using TalmeRen.Entity.Elements.Tables;

namespace TalmeRen.Table.Adorners
{
    public class SelectedCellAdorner : Adorner
    {
        #region members
        internal TableCell TableCell;

        public double Thickness
        {
            get { return (double)GetValue(ThicknessProperty); }
            set { SetValue(ThicknessProperty, value); }
        }

        public static readonly DependencyProperty ThicknessProperty =
            DependencyProperty.Register("Thickness", typeof(double), typeof(SelectedCellAdorner), new PropertyMetadata(0d, (d, e) =>
            {
                (d as SelectedCellAdorner).InvalidateVisual();
            }));

        private Table table;
        private Brush strokeColor;

        #endregion
        #region constructor
        public SelectedCellAdorner(TableCell tableCell, Table table) : base(tableCell)
        {
            // Hit testing is off so mouse input passes through the frame to what lies beneath it.
            IsHitTestVisible = false;
            this.TableCell = tableCell;
            this.table = table;
            strokeColor = Application.Current.FindResource("C1_Brush") as SolidColorBrush;
            Binding binding = new Binding()
            {
                Source = (this.table.DataContext as SWTable).Theme,
                Path = new PropertyPath("BorderThickness")
            };
            BindingOperations.SetBinding(this, ThicknessProperty, binding);
        }
        #endregion

        #region methods

        protected override void OnRender(DrawingContext drawingContext)
        {
            // A cell with zero size has not been laid out yet. Its width or height minus 2 would
            // be negative, which Rect does not accept.
            if (TableCell.ActualWidth == 0d || TableCell.ActualHeight == 0d) return;
            drawingContext.DrawRectangle(
                Brushes.Transparent,
                new Pen(strokeColor, Thickness + 2),
                new Rect(new Point(1, 1), new Size(TableCell.ActualWidth - 2, TableCell.ActualHeight - 2))
            );
        }
        #endregion
    }
}
