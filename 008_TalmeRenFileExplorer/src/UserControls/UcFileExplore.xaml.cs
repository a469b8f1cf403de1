/*
 * Code-behind for a file explorer control that builds a FileExplorerVM and sets it as its own data
 * context. Loading, filtering, selection mode and clearing are passed on to that view model, and
 * its open and close callbacks are relayed outward through OnOpenedFileEvent and
 * OnOpenedXbdxFileEvent. UI handlers turn clicks into view model commands: deleting a file, or
 * navigating to a disk or a folder. They also set the action button's label from the selected
 * files' suffixes, and close the host window with a false result on cancel.
 */
using TalmeRen.FileExplorer.ViewModel;
using TalmeRen.Utilities;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using MahApps.Metro.Controls;
using System.Windows.Controls.Primitives;
using TalmeRen.Entity;
using GlobalVariables = TalmeRen.Entity.GlobalVariables;

namespace TalmeRen.FileExplorer.UserControls
{
    /// <summary>
    /// UcFileExplore.xaml 的交互逻辑
    /// </summary>
    public partial class UcFileExplore : UserControl
    {
        /// <summary>
        /// Created once in the constructor; every public member reaches the view model through this
        /// field.
        /// </summary>
        FileExplorerVM FileExplorerVM;
        public event OpenedFileDelegate OnOpenedFileEvent;
        /// <summary>
        /// Invoked with a file path whenever the view model calls its CloseHandle; if nothing is
        /// attached, the call is skipped.
        /// </summary>
        public Action<string> OnOpenedXbdxFileEvent;

        /// <summary>
        /// Write-only; the value goes straight to the view model.
        /// </summary>
        public bool CanImportFile
        { set { FileExplorerVM.CanImportFile = value; } }

        public UcFileExplore()
        {
            InitializeComponent();
            // Ower gives the view model a reference back to this control.
            this.FileExplorerVM = new FileExplorerVM() { Ower = this };
            // Open requests from the view model pass through OnOpenfile, which filters them before
            // raising the public event.
            this.FileExplorerVM.OnOpenFile = new OpenedFileDelegate(OnOpenfile);
            this.DataContext = FileExplorerVM;
            this.FileExplorerVM.CloseHandle = (string filePath) =>
            {
                if (OnOpenedXbdxFileEvent != null)
                    this.OnOpenedXbdxFileEvent(filePath);
            };
        }

         

        private void OnOpenfile(string[] fileFullPaths)
        {
            // Raises the event only for a non-null, non-empty path array, so subscribers never
            // receive zero files.
            if (OnOpenedFileEvent != null && fileFullPaths!=null && fileFullPaths.Length>0)
                 this.OnOpenedFileEvent( fileFullPaths);
        }

        /// <summary>
        /// 指定文件过滤器
        /// </summary>
        /// <param name="fileType"></param>
        public void LoadDatas(Enumerates.SWFileType fileType = Enumerates.SWFileType.无)
        {
            FileExplorerVM.LoadDatas(fileType);
        }

        /// <summary>
        /// 指定通配符过滤
        /// </summary>
        /// <param name="strFilter"></param>
        public void LoadDatas(string strFilter)
        {
            FileExplorerVM.LoadDatas(strFilter);
        }

        public void SetSelectionMode(bool isMultiSelect)
        {
            FileExplorerVM.BlIsMultiSelectMode = isMultiSelect;
        }

        /// <summary>
        /// 清除数据
        /// </summary>
        public void ClearDatas()
        {
            FileExplorerVM.ClearDatas();
        }

        private void CancelInsert(object sender, RoutedEventArgs e)
        {
            Window window = Window.GetWindow(this);
            // Setting DialogResult requires the window to have been shown with ShowDialog; the
            // caller then receives false.
            window.DialogResult = false;
            window.Close();
        }

        private void UcFileExplore_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            // Marking the feedback as handled stops the whole window from shifting when a touch
            // pan reaches the end of a scrollable area.
            e.Handled = true;
        }

        private void SelectItemToShowButtomText(object sender, SelectionChangedEventArgs e)
        {
            // With nothing selected, the button shows the insert label.
            if (lstview.SelectedItems.Count == 0)
            {
                txtTypeBtn.Text = "插入";
                return;
            }
            // Stays true unless some selected file has a null suffix or a lower-cased suffix found
            // in any of the picture, video, audio, flash or text lists; one match is enough, so
            // the loop breaks.
            bool isOpen = true;
            foreach (var item in lstview.SelectedItems)
            {

                if (item is FileItemVM)
                {
                    var bindFileEntity = item as FileItemVM;

                    if (bindFileEntity != null)
                    {
                        if (bindFileEntity.StrSuffix == null
          || GlobalVariables.SWFileSuffix.ArrStrPictur.Contains(bindFileEntity.StrSuffix.ToLower())
          || GlobalVariables.SWFileSuffix.ArrStrVideo.Contains(bindFileEntity.StrSuffix.ToLower())
          || GlobalVariables.SWFileSuffix.ArrStrAudio.Contains(bindFileEntity.StrSuffix.ToLower())
          || GlobalVariables.SWFileSuffix.ArrStrFlash.Contains(bindFileEntity.StrSuffix.ToLower())
          || GlobalVariables.SWFileSuffix.ArrStrTxt.Contains(bindFileEntity.StrSuffix.ToLower()))
                        {
                            isOpen = false;
                            break;
                        }
                    }
                }
            }
            // The open label is used when no selected file matched, or whenever the file type
            // panel is not visible whatever the suffixes. For example, if b's suffix is in the
            // picture list and the panel is visible, selecting a and b gives the insert label.
            if (isOpen || FileExplorerVM.FileTypePanelVisibility != Visibility.Visible)
            {
                txtTypeBtn.Text = "打开";
                return;
            }

            txtTypeBtn.Text = "插入";

        }

        private void BtnClose_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            var border = sender as System.Windows.Controls.Border;
            if (border == null)
                return;
            var fileItemVM = border.DataContext as FileItemVM;
            if (fileItemVM == null)
                return;


            // Deletes by the path of the item bound to the clicked border.
            FileExplorerVM.DelSingleFileCommand.Execute(fileItemVM.StrPath);
        }

        /// <summary>
        /// A click on a drive opens it as a new root; a click on a folder of the path goes back to it.
        /// </summary>
        private void LsbNav_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var listBox = (ListBox)sender;
            // Resolves the clicked element, such as text or an icon inside the item, to its
            // ListBoxItem container, so clicks anywhere in the item count.
            var item = ItemsControl.ContainerFromElement(listBox, e.OriginalSource as DependencyObject) as ListBoxItem;
            if (item?.DataContext is NavigationItemVM navItem)
            {
                // Which list was clicked decides the command: the disk list opens a new root, and
                // any other list navigates to a folder.
                if (listBox == lsbNavDisk)
                    FileExplorerVM.NavigateDiskCommand.Execute(navItem);
                else
                    FileExplorerVM.NavigateFolderCommand.Execute(navItem);
            }
        }

        public void CloseHandle()
        {
            // Only sets a stop flag on the view model; this method does not wait for any running
            // work.
            this.FileExplorerVM.IsStopTask = true;
        }
    }
}
