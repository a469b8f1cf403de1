/*
 * Declares two events with their own delegate types, one carrying the old and new drag points and
 * one carrying old bounds and a new point. Each is raised through a virtual On method that calls
 * subscribers only when any are attached.
 */
using System.Windows;
using System.Windows.Controls;

namespace TalmeRen.WritingPaper.UserControls
{
    /// <summary>
    /// UcCurtain.xaml 的交互逻辑
    /// </summary>
    public partial class UcCurtain : UserControl
    {
        #region Event
        public event DragCompletedEventHandler DragCompletedEvent;
        public delegate void DragCompletedEventHandler(object sender, Point oldPoint, Point newPoint);
        /// <summary>
        /// Virtual, so a subclass can change when the event is raised or what it passes before or
        /// instead of raising it.
        /// </summary>
        public virtual void OnDragCompleted(Point oldPoint, Point newPoint)
        {
            DragCompletedEvent?.Invoke(this, oldPoint, newPoint);
        }

        public event BoundsChangedEventHandler BoundsChangedEvent;
        public delegate void BoundsChangedEventHandler(object sender, Rect oldBounds, Point newBounds);
        public virtual void OnBoundsChanged(Rect oldBounds, Point newBounds)
        {
            BoundsChangedEvent?.Invoke(this, oldBounds, newBounds);
        }
        #endregion

        public UcCurtain()
        {
            InitializeComponent();
        }
    }
}
