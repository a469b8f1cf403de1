/*
 * A WrapPanel that splits every run's text into single-character StrokeableLabel children, so
 * spacing can be set per character. Runs are kept in a list in the order added. Adding runs,
 * clearing them, or changing CharSpace, LineSpace or TextOrientation rebuilds all children through
 * Refresh. The panel's Orientation follows TextOrientation, and the two spacings go into each
 * character's margin.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace BribeRex.Controls.SpecialLabel
{
    /// <summary>
    /// 具有调整每一个字体的控件
    /// </summary>
    public class SpecialLabel : WrapPanel
    {
        public SpecialLabel() { }

        public double CharSpace
        {
            get { return (double)GetValue(CharSpaceProperty); }
            set { SetValue(CharSpaceProperty, value); }
        }

        /// <summary>
        /// Defaults to 4. Any change rebuilds the children, because margins are only set when a
        /// character is created.
        /// </summary>
        public static readonly DependencyProperty CharSpaceProperty =
            DependencyProperty.Register("CharSpace", typeof(double), typeof(SpecialLabel), new PropertyMetadata(4d,PropertyChangedCallback));

        public double LineSpace
        {
            get { return (double)GetValue(LineSpaceProperty); }
            set { SetValue(LineSpaceProperty, value); }
        }

        /// <summary>
        /// Defaults to 40. It is used as the gap between wrapped lines, in the margin set by
        /// AddChar.
        /// </summary>
        public static readonly DependencyProperty LineSpaceProperty =
            DependencyProperty.Register("LineSpace", typeof(double), typeof(SpecialLabel), new PropertyMetadata(40d, PropertyChangedCallback));

        /// <summary>
        /// Shared static metadata with a default of Horizontal. Its callback copies the new value
        /// into the WrapPanel's own Orientation and then rebuilds the children.
        /// </summary>
        public static PropertyMetadata orientationMeta = new PropertyMetadata(Orientation.Horizontal, (d, e) =>
        {
            (d as SpecialLabel).Orientation = (Orientation)e.NewValue;
            (d as SpecialLabel).Refresh();
        });

        /// <summary>
        /// 文案的方向
        /// </summary>
        public Orientation TextOrientation
        {
            get { return (Orientation)GetValue(TextOrientationProperty); }
            set { SetValue(TextOrientationProperty, value); }
        }
        public static readonly DependencyProperty TextOrientationProperty =
            DependencyProperty.Register("TextOrientation", typeof(Orientation), typeof(SpecialLabel), orientationMeta);
           

        private static void PropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as SpecialLabel).Refresh();
        }


        /// <summary>
        /// Refresh never empties this list; only Clear does. Every rebuild therefore redraws all
        /// runs added so far.
        /// </summary>
        private List<RunData> _allRunDatas = new List<RunData>();

        /// <summary>
        /// Appends the runs after the existing ones and rebuilds once for the whole batch.
        /// </summary>
        public void AddRuns(List<RunData> runDatas)
        {
            _allRunDatas.AddRange(runDatas);
            Refresh();
        }

        public void AddRun(RunData runData)
        {
            _allRunDatas.Add(runData);
            Refresh();
        }

        public void Clear()
        {
            _allRunDatas.Clear();
            Refresh();
        }

        public void Refresh()
        {
            // Old children are always removed first, so an empty run list leaves the panel empty.
            Children.Clear();
            if (!_allRunDatas.Any())
                return;
            // Orientation is synced before any character is added, so AddChar picks the margin
            // layout that matches the flow direction.
            Orientation = TextOrientation;
            for (int r = 0; r < _allRunDatas.Count; r++)
            {
                var runData = _allRunDatas[r];
                // Runs with null or empty Text add no children.
                if (!string.IsNullOrEmpty(runData.Text))
                {
                    for (int i = 0; i < runData.Text.Length; i++)
                    {
                        // The flag is false here, so every character, including a run's last one,
                        // gets the CharSpace margin.
                        bool ignoreCharSpace =  false;
                        
                        AddChar(runData.Text[i], runData, ignoreCharSpace);
                    }
                }
            }
        }

        private void AddChar(char c, RunData runData,bool ignoreCharSpace)
        {
            var sl = new StrokeableLabel();
            sl.Text = c.ToString();
            sl.Fill = runData.Fill;
            sl.Stroke = runData.BorderBrush;
            sl.StrokeThickness = runData.BorderThickness;
            sl.FontSize = runData.FontSize;
            sl.FontFamily = runData.FontFamily;            
            sl.FontStyle = runData.FontStyle;
            sl.FontWeight = runData.FontWeight;
            sl.FontStretch = runData.FontStretch;
            sl.ShowUnderline = runData.ShowUnderLine;
            sl.CharSpace = CharSpace;

            // With CharSpace 4 and LineSpace 40, a horizontal label gets margin (0,0,4,40): 4
            // after each character and 40 below it. A vertical label gets (0,0,40,4) instead.
            if (Orientation == Orientation.Horizontal)
                sl.Margin = new Thickness(0, 0, ignoreCharSpace ? 0 : CharSpace, LineSpace);
            else if (Orientation == Orientation.Vertical)
                sl.Margin = new Thickness(0, 0, LineSpace, ignoreCharSpace ? 0 : CharSpace);
            sl.VerticalAlignment = VerticalAlignment.Center;
            sl.HorizontalAlignment = HorizontalAlignment.Left;
            Children.Add(sl);
        }

    }
}
