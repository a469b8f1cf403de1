/*
 * Shows the options for a music-list element and lets the user reorder its tracks by dragging.
 * InitData reads the music list from the first selected designer item and hands it to the view
 * model. PreviewMouseMove starts a drag carrying the selected track. Drop finds the track under
 * the pointer and passes both tracks to the view model's ReplaceMusicElement. The view model is
 * the DataContext, so it must be set before InitData runs or a drop happens.
 */
using BribeRex.Designer.DesignerItems;
using BribeRex.ViewModels.Core;
using TalmeRen.Entity.Elements.Media;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using TalmeRen.UserControls.OptionViews.Interface;

namespace TalmeRen.UserControls.OptionViews.Children
{
    /// <summary>
    /// UcMusicOption.xaml 的交互逻辑
    /// </summary>
	public partial class UcMusicOption : UserControl, IOptionViewMethod
    {
        private DesignerVM DesignerVM
        {
            // Yields null when the DataContext is not a DesignerVM, and callers use it without
            // checking.
            get { return this.DataContext as DesignerVM; }
        }

        public UcMusicOption()
        {
            InitializeComponent();
        }

        public void InitData(List<ISelectable> lstSelection)
        {
            // Only the first selection is read, so an empty list throws; a non-DesignerItem entry
            // throws a NullReferenceException here.
            var music = (lstSelection[0] as DesignerItem).SwElement as SWMusicList;
            DesignerVM.SetMusicListOptionElement(music);
        }

        private void lbMusicList_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    Point position = e.GetPosition(lbMusicList);
                    HitTestResult result = VisualTreeHelper.HitTest(lbMusicList, position);
                    if (result == null) return;
                    ListBoxItem lbtem = FindVisualParent<ListBoxItem>(result.VisualHit);
                    // A drag starts only from the row that is already selected, so pressing on
                    // another row just selects it first.
                    if (lbtem == null || lbtem.Content != lbMusicList.SelectedItem) return;
                    // The payload is stored under the SWMusic type, which is the key the Drop
                    // handler reads it back with.
                    DataObject data = new DataObject(lbtem.Content as SWMusic);
                    DragDrop.DoDragDrop(lbMusicList, data, DragDropEffects.Move);
                }
            }
            catch (Exception ex)
            {
                TalmeRen.ExMessageBox.ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }

        private void lbMusicList_Drop(object sender, DragEventArgs e)
        {
            Point position = e.GetPosition(lbMusicList);
            HitTestResult result = VisualTreeHelper.HitTest(lbMusicList, position);
            if (result == null) return;

            SWMusic oldMusic = (SWMusic) e.Data.GetData(typeof(SWMusic));
            // Drops whose data holds no SWMusic come back null and are ignored.
            if (oldMusic == null) return;

            ListBoxItem lbtem = FindVisualParent<ListBoxItem>(result.VisualHit);
            if (lbtem == null) return;

            SWMusic newMusic = lbtem.Content as SWMusic;
            // Dropping a track onto itself changes nothing.
            if (newMusic == oldMusic) return;


            DesignerVM.ReplaceMusicElement(newMusic, oldMusic);
        }

        /// <summary>
        /// Walks up from the hit element, for example a text block inside a row, and returns the
        /// first ancestor of type T, or null at the root.
        /// </summary>
        public static T FindVisualParent<T>(DependencyObject obj) where T : class
        {
            while (obj != null)
            {
                if (obj is T) return obj as T;

                obj = VisualTreeHelper.GetParent(obj);
            }
            return default(T);
        }

        #region Implementation of IOptionViewMethod

        /// <summary>
        /// These interface hooks do nothing for this panel.
        /// </summary>
        public void SetDefaultValue()
        {
        }

        public void AddValueChangeEvent()
        {
        }

        public void RemoveValueChangeEvent()
        {
        }

        public void AddHistoryChangeEvent()
        {
        }

        #endregion
    }
}
