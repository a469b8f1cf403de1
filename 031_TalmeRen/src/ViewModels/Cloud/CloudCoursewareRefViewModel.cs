/*
 * A WPF view model built on Prism's NotificationObject that lets a user browse a flat courseware
 * list as nested folders. Cache holds every item, and FileItems holds only the items now shown.
 * Navigation replaces FileItems with a new collection, so its setter raises a change notification
 * and the bound grid reloads. The other commands receive DataGrid visuals as their command
 * parameters and act on them directly. Cache must be assigned before DownloadCommand runs, because
 * the navigation queries it.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TalmeRen.Utilities;
using TalmeRen.UI.BrasatorCloud;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Net.Http;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace TalmeRen.ViewModels.Cloud
{
    public partial class CloudCoursewareRefViewModel : NotificationObject
    {
        private string json;
        #region 属性
        IList<FileItem> fileItems = new ObservableCollection<FileItem>();
        /// <summary>
        /// The reference is weak, so holding the view model does not keep the window alive.
        /// </summary>
        WeakReference<WinCloudCourseware> wrMainWindow = new WeakReference<WinCloudCourseware>(null);
        #endregion

        #region 构造函数

        public CloudCoursewareRefViewModel()
        {
            // Only the XAML designer gets sample data. At runtime this constructor leaves Cache
            // null and creates no commands.
            if (DesignerProperties.GetIsInDesignMode(new DependencyObject()))
            {
                InitData();
            }
        }

        public CloudCoursewareRefViewModel(WinCloudCourseware w)
        {
            WRMainWindow = w;
            this.DownloadCommand = new DelegateCommand<FileItem>(this.DownloadCommandExecuted);
            this.DoubleDownloadCommand = new DelegateCommand<object>(this.DoubleDownloadCommandExecuted);
            this.EditCoursewareNameCommand = new DelegateCommand<object>(this.EditCoursewareNameCommandExecuted);
            this.DeleteSelectCoursewareCommand = new DelegateCommand<IList>(this.DeleteSelectCoursewareCommandExecuted);
            this.DataGridPreviewKeyDown = new DelegateCommand<object>(this.DataGridPreviewKeyDownExecuted);
            this.ShareCoursewareCommand = new DelegateCommand<object>(this.ShareCoursewareCommandExecuted);
        }

       

        private void ShareCoursewareCommandExecuted(object obj)
        {
            MessageBox.Show("ShareCoursewareCommandExecuted");
        }

        private void DataGridPreviewKeyDownExecuted(object obj)
        {
            MessageBox.Show("PreviewKeyDown");
        }

        private void DeleteSelectCoursewareCommandExecuted(IList obj)
        {
            MessageBox.Show("deleteItems");
        }

        private void EditCoursewareNameCommandExecuted(object obj)
        {
            if (obj == null)
                return;
            // The parameter is expected to be a row's cells presenter. Its first cell is focused
            // so that it becomes the grid's current cell, because DataGrid.BeginEdit edits the
            // current cell.
            DataGridCell cell = (obj as DataGridCellsPresenter).ItemContainerGenerator.ContainerFromIndex(0) as DataGridCell;
            cell.Focus();
            cell.GetAncestor<DataGrid>().BeginEdit();

        }

        private void DoubleDownloadCommandExecuted(object obj)
        {
            if (obj is DataGrid)
            {
                (obj as DataGrid).CancelEdit();

                DataGrid dgrid = obj as DataGrid;
                // The hit test at the mouse position finds what was double-clicked. A hit inside a
                // button whose content is a Path shape returns early, so double-clicking that
                // button does not also run the download action.
                HitTestResult h = VisualTreeHelper.HitTest(dgrid, Mouse.GetPosition(dgrid));
                if (h != null)
                {
                    Button button = h.VisualHit.GetAncestor<Button>();
                    if (button != null && button.Content is System.Windows.Shapes.Path)
                    {
                        return;
                    }
                }
                MessageBox.Show("DoubleDownloadCommandExcuted");
            }
        }
        #endregion

        /// <summary>
        /// Designer sample data: json, when set, holds a courseware list; every item goes into
        /// Cache and the root items are shown.
        /// </summary>
        private void InitData()
        {
            Cache = string.IsNullOrEmpty(json) ? new List<FileItem>() : JsonConvert.DeserializeObject<List<FileItem>>(json);
            // Only items whose ParentId equals the root marker appear at first.
            this.FileItems = new ObservableCollection<FileItem>(Cache.Where(x => x.ParentId == "00000000000000000000"));
        }

        public DataGridCell GetCell(DataGrid grid, DataGridRow row, int column)
        {
            if (row != null)
            {
                DataGridCellsPresenter dcsp = row.FindVisualChild<DataGridCellsPresenter>();

                // A missing presenter usually means the row has not been generated under
                // virtualization. Scrolling the row and column into view generates it before the
                // second lookup.
                if (dcsp == null)
                {
                    grid.ScrollIntoView(row, grid.Columns[column]);
                    dcsp = row.FindVisualChild<DataGridCellsPresenter>();
                }

                return (DataGridCell)dcsp.ItemContainerGenerator.ContainerFromIndex(column);
            }

            return null;
        }

        private void DownloadCommandExecuted(FileItem obj)
        {
            IEnumerable<FileItem> items = null;
            // Example: clicking folder A, whose ParentId is R, shows a "..." entry followed by A's
            // children. That entry has Id R, and its ParentId is R's own parent, or null when R is
            // not in Cache. Clicking "..." then lists R's children in the same way.
            string currentFolderId = obj.Id;
            string parentId = obj.ParentId;
            if (string.IsNullOrEmpty(currentFolderId))
            {
                // An item with no Id, such as a "..." entry built from a null parent, returns the
                // view to the root list.
                items = Cache.Where(x => x.ParentId == "00000000000000000000");

            }
            else
            {
                FileItem parentItem = Cache.FirstOrDefault(x => x.Id == parentId);
                // Repeat with a count of one makes a single-item sequence, so the up-link always
                // comes first after the Concat.
                IEnumerable<FileItem> upDirectory = Enumerable.Repeat(new FileItem() { CoursewareName = "...", Id = parentId, ParentId = parentItem == null ? null : parentItem.ParentId }, 1);
                IEnumerable<FileItem> currDirectItems = Cache.Where(x => x.ParentId == currentFolderId);
                items = upDirectory.Concat<FileItem>(currDirectItems);
            }

            this.FileItems = new ObservableCollection<FileItem>(items);
        }

        /// <summary>
        /// This plain auto-property raises no change notification, so setting it does not refresh
        /// the view. Only assigning FileItems does.
        /// </summary>
        public IList<FileItem> Cache
        {
            get;
            set;
        }

        public IList<FileItem> FileItems
        {
            get { return fileItems; }
            set
            {
                fileItems = value;
                this.RaisePropertyChanged("FileItems");
            }
        }


    }
}
