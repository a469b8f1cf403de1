/*
 * Hosts a grid of launchable startup tiles read from an XML config, plus fixed buttons for a
 * whiteboard, a camera app, a recorder and group comments. LoadCustomStartupInfo reads
 * CustomStartupData and adds a tile for each existing file to StartupItems. AddItem adds a
 * user-chosen file to both StartupItems and CustomData.Items. StartupItems drives the grid: its
 * CollectionChanged handler mirrors adds and removes into uniformGrid and re-evaluates the add
 * button. Leaving edit mode writes CustomData back to the config file, as does removing a tile
 * whose launch failed.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Linq;
using TalmeRen.CustomStartupItems.XmlConfigData;
using Microsoft.Win32;
using System.IO;
using TalmeRen.ExMessageBox;
using TalmeRen.Cloud;
using BribeRex;
using TalmeRen.Utilities;
using TalmeRen.Enumerates;
using System.Threading.Tasks;
using System.Collections.Specialized;

namespace TalmeRen.CustomStartupItems.Startup
{
    /// <summary>
    /// 自定义启动项
    /// </summary>
    public partial class CustomStartupControl : UserControl
    {
        /// <summary>
        /// 是否是编辑模式
        /// </summary>
        public bool IsInEditMode
        {
            get { return (bool)GetValue(IsInEditModeProperty); }
            set { SetValue(IsInEditModeProperty, value); }
        }

        public static readonly DependencyProperty IsInEditModeProperty =
            DependencyProperty.Register("IsInEditMode", typeof(bool), typeof(CustomStartupControl), new PropertyMetadata(false));


        /// <summary>
        /// The default collection in the metadata is shared, so the constructor gives each
        /// instance its own.
        /// </summary>
        private ObservableCollection<CustomStartupItemControl> StartupItems
        {
            get { return (ObservableCollection<CustomStartupItemControl>)GetValue(StartupItemsProperty); }
            set { SetValue(StartupItemsProperty, value); }
        }
        /// <summary>
        /// Upper limit on tiles. LoadCustomStartupInfo overwrites it with the config's MaxCount;
        /// otherwise it stays at the metadata default of 4.
        /// </summary>
        public int MaxItems
        {
            get { return (int)GetValue(MaxItemsProperty); }
            set { SetValue(MaxItemsProperty, value); }
        }

        public static readonly DependencyProperty StartupItemsProperty =
            DependencyProperty.Register("StartupItems", typeof(ObservableCollection<CustomStartupItemControl>), typeof(CustomStartupControl), new PropertyMetadata(new ObservableCollection<CustomStartupItemControl>()));

        public static readonly DependencyProperty MaxItemsProperty =
            DependencyProperty.Register("MaxItems", typeof(int), typeof(CustomStartupControl), new PropertyMetadata(4));

        /// <summary>
        /// 自定义配置数据
        /// </summary>
        public CustomStartupData CustomData { get; set; }
        /// <summary>
        /// 打开视频白板
        /// </summary>
        public Action OpenEasyBoardAction;
        public Action OpenGroupCommentAction;

        public CustomStartupControl()
        {
            this.InitializeComponent();
            this.StartupItems = new ObservableCollection<CustomStartupItemControl>();
            // The handler is removed before it is added so that the collection does not
            // call it twice for this instance.
            this.StartupItems.CollectionChanged -= StartupItems_CollectionChanged;
            this.StartupItems.CollectionChanged += StartupItems_CollectionChanged;
            // CustomData starts empty so AddItem can append before any config is loaded; it has no
            // file path yet, so saving returns false until LoadCustomStartupInfo sets one.
            CustomData = new CustomStartupData();
            CustomData.Items = new List<CustomStartupItemData>();
        }

        private void StartupItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // A null NewItems is handled as a removal, which is what Remove in ReMoveItemAction
            // raises; tiles are matched by ItemFilePath before the instance is taken off the grid.
            if (e.NewItems == null)
            {
                foreach (var item in e.OldItems)
                {
                    if (this.uniformGrid.Children.Cast<CustomStartupItemControl>().Any(p => p.ItemFilePath.Equals((item as CustomStartupItemControl).ItemFilePath)))
                    {
                        this.uniformGrid.Children.Remove(item as CustomStartupItemControl);
                        this.uniformGrid.UpdateLayout();
                    }
                }
            }
            else
            {
                foreach (var item in e.NewItems)
                {
                    if (!this.uniformGrid.Children.Cast<CustomStartupItemControl>().Any(p => p.ItemFilePath.Equals((item as CustomStartupItemControl).ItemFilePath)))
                    {
                        // Inserting at index 0 puts the newest tile first; a path already in the
                        // grid is not shown a second time.
                        this.uniformGrid.Children.Insert(0, item as CustomStartupItemControl);
                        this.uniformGrid.UpdateLayout();
                    }
                }
            }
            ShowHideAddButton();
        }

        /// <summary>
        /// 加载配置文件
        /// </summary>
        public void LoadCustomStartupInfo(string CustomDataFilePath)
        {
            // With no config file, a fresh one with MaxCount 7 is written to the given path and
            // nothing is loaded; MaxItems is not updated on this path and keeps its current value.
            if (!File.Exists(CustomDataFilePath))
            {
                CustomData = new CustomStartupData() { MaxCount = 7, CustomStartupDataFilePath = CustomDataFilePath };
                CustomData.SaveCustomStartupDataAsFile("");
                return;
            }
            var customData = CustomStartupData.LoadCustomStartupData(CustomDataFilePath);
            // An unreadable file leaves the previous CustomData and tiles as they were.
            if (customData == null) return;
            this.CustomData = customData;

            this.MaxItems = customData.MaxCount;
            var invalidFilePath = new List<string>();
            foreach (var d in customData.Items)
            {
                // Entries whose file no longer exists get no tile and are collected for removal
                // from CustomData after the loop.
                if (!File.Exists(d.ItemPath))
                {
                    invalidFilePath.Add(d.ItemPath);
                    continue;
                };
                // Once StartupItems holds MaxItems tiles the method returns at once, so later
                // entries and the removal step after the loop are skipped; with MaxItems 4 and six
                // valid entries, only the first four get tiles.
                if (this.MaxItems <= this.StartupItems.Count) return;
                var imageItem = new CustomStartupItemControl()
                {
                    Height = 86,
                    Width = 115
                };
                imageItem.LoadData(d);
                imageItem.OnRemoveItemCallback = ReMoveItemAction;
                imageItem.ReMoveInvalidItem = RemoveInvalidItemAction;
                if (!this.uniformGrid.Children.Cast<CustomStartupItemControl>().Any(p => p.ItemFilePath.Equals(imageItem.ItemFilePath)))
                {
                    this.StartupItems.Add(imageItem);
                }
            }
            invalidFilePath.ForEach(p =>
            {
                // Each missing path removes only its first matching entry, and only in memory; the
                // file changes on the next save.
                this.CustomData.Items.Remove(this.CustomData.Items.FirstOrDefault(q => string.Equals(q.ItemPath, p)));
            });
        }

        private void AddCustomStartupItem(object sender, RoutedEventArgs e)
        {
            this.AddItem();
        }

        private void AddItem()
        {
            var dialog = new OpenFileDialog();
            dialog.Filter = "应用程序|*.lnk;*.exe";
            dialog.Multiselect = false;
            // DereferenceLinks false keeps the .lnk path itself rather than its target, so the
            // tile stores and launches the shortcut.
            dialog.DereferenceLinks = false;
            dialog.ShowDialog();
            // The ShowDialog result is not checked; a cancelled dialog leaves FileName empty,
            // which ends the method here.
            if (string.IsNullOrEmpty(dialog.FileName)) return;
            var fullName = dialog.FileName;
            var name = GetName(fullName);
            if (string.IsNullOrEmpty(name) || !File.Exists(fullName)) return;
            // Duplicates are found by ordinal, case-sensitive comparison of the full path.
            if (this.uniformGrid.Children.Cast<CustomStartupItemControl>().Any(p => p.ItemFilePath.Equals(fullName)))
            {
                ShowMessageBox.Show("此应用已经存在于当前列表，请勿重复添加！" + fullName);
                return;
            }
            var Data = new CustomStartupItemData();
            Data.IsApp = true;
            Data.IsFixed = false;
            // ItemIndex is the count before adding: with two tiles the new entry gets 2. Indexes
            // are not renumbered when tiles are removed.
            Data.ItemIndex = this.StartupItems.Count;
            Data.ItemName = name;
            Data.ItemPath = fullName;
            var imageItem = new CustomStartupItemControl()
            {
                Height = 86,
                Width = 115
            };
            imageItem.LoadData(Data);
            // A tile added during editing starts in edit mode to match the tiles already shown.
            imageItem.IsInEditMode = this.IsInEditMode;
            imageItem.OnRemoveItemCallback = ReMoveItemAction;
            imageItem.ReMoveInvalidItem = RemoveInvalidItemAction;
            this.StartupItems.Add(imageItem);
            // The entry exists only in memory until EditComplete or an invalid-item removal saves
            // CustomData.
            this.CustomData.Items.Add(Data);
        }

        private string GetName(string filePath)
        {
            // Takes the text after the last backslash and cuts it to five characters plus "..."
            // when it is longer than six: "C:\Tools\Notepad.lnk" gives "Notepad.lnk", 11
            // characters, so "Notep..."; "ab.exe", six characters, is kept whole.
            var segments = filePath.Split('\\');
            if (segments.Length > 0)
            {
                var name = segments[segments.Length - 1];
                if (name.Length <= 6) return name;
                return name.Substring(0, 5) + "...";
            }
            return string.Empty;
        }

        private void ReMoveItemAction(CustomStartupItemControl item)
        {
            // The break is required, because continuing a foreach after removing from its list
            // would throw; only the first entry with the same path is removed.
            foreach (var d in this.CustomData.Items)
            {
                if (string.Equals(d.ItemPath, item.ItemFilePath))
                {
                    this.CustomData.Items.Remove(d);
                    break;
                }
            }
            // Removing from StartupItems fires CollectionChanged, which takes the tile off the
            // grid and updates the add button.
            StartupItems.Remove(item);
        }

        private void RemoveInvalidItemAction(CustomStartupItemControl item)
        {
            this.ReMoveItemAction(item);
            // Saved at once because this call comes from a failed launch, which only happens
            // outside edit mode, so EditComplete will not run to persist the removal.
            if (!this.CustomData.SaveCustomStartupDataAsFile("")) { ShowMessageBox.Show("保存失败"); }
        }

        private void EditCustomStartupItem(object sender, RoutedEventArgs e)
        {
            // The control's own flag is set before ShowHideAddButton, so that method sees edit
            // mode and can show the add button.
            this.StartupItems.ToList().ForEach(p => p.IsInEditMode = true);
            IsInEditMode = true;
            editButton.Visibility = Visibility.Collapsed;
            editComplete.Visibility = Visibility.Visible;
            ShowHideAddButton();
        }

        /// <summary>
        /// 当中心启动项达不到最大值时
        /// 显示添加按钮
        /// </summary>
        private void ShowHideAddButton()
        {
            // Outside edit mode and below the limit nothing changes. With MaxItems 4, three tiles
            // in edit mode show the button and narrow the grid to column 1; adding a fourth makes
            // Count 4, not below 4, so the button hides and the grid spans both columns again.
            if (this.StartupItems.Count < this.MaxItems)
            {
                if (this.IsInEditMode)
                {
                    if (this.addButton.Visibility == Visibility.Collapsed)
                    {
                        Grid.SetColumn(this.uniformGrid, 1);
                        Grid.SetColumnSpan(this.uniformGrid, 1);
                        this.addButton.Visibility = Visibility.Visible;
                    }
                }
            }
            else
            {
                this.addButton.Visibility = Visibility.Collapsed;
                Grid.SetColumn(this.uniformGrid, 0);
                Grid.SetColumnSpan(this.uniformGrid, 2);
            }
        }

        private void EditComplete(object sender, RoutedEventArgs e)
        {
            this.StartupItems.ToList().ForEach(p => p.IsInEditMode = false);
            IsInEditMode = false;
            // The add button is hidden and the grid restored to both columns regardless of count,
            // since the button is only offered in edit mode.
            addButton.Visibility = Visibility.Collapsed;
            editButton.Visibility = Visibility.Visible;
            editComplete.Visibility = Visibility.Collapsed;
            Grid.SetColumn(this.uniformGrid, 0);
            Grid.SetColumnSpan(this.uniformGrid, 2);
            // An empty argument saves to CustomStartupDataFilePath; a false result, such as when
            // no path was ever set, shows a message, but edit mode stays closed.
            if (!this.CustomData.SaveCustomStartupDataAsFile("")) { ShowMessageBox.Show("保存失败"); }
        }

        private void easyBoardButton_Click(object sender, RoutedEventArgs e)
        {
            this.OpenEasyBoardAction?.Invoke();
            // The usage record takes phone, grade and subject from the current user; with no user
            // signed in, each is passed as null.
            CentralizedControlHelper.AddEnd(OperationInteractiveType.启动视频白板, CloudCenter.Instance.SwUserInfo?.StrPhone, CloudCenter.Instance.SwUserInfo?.GradeNames, CloudCenter.Instance.SwUserInfo?.SubjectNames);
        }

        private void cameraButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ProcessHelper.Instance.Start(StartupManager.AppConfig.BrilaTo, "");
                StartupManager.AddApps("BrilaTo", "视频展台", StartupManager.AppConfig.BrilaTo);
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
            }
            finally
            {
                // Placed in finally, so the operation is recorded whether or not the launch threw.
                CentralizedControlHelper.AddEnd(OperationInteractiveType.启动化学展台, CloudCenter.Instance.SwUserInfo?.StrPhone, CloudCenter.Instance.SwUserInfo?.GradeNames, CloudCenter.Instance.SwUserInfo?.SubjectNames);
            }
        }

        private void recorderButton_Click(object sender, RoutedEventArgs e)
        {
            // The lifted ! with ?? false launches only when DictApps exists and has no
            // "BrasatorRecorder" key; a null DictApps does nothing, and a recorder still
            // registered is not started again.
            if (!StartupManager.DictApps?.ContainsKey("BrasatorRecorder") ?? false)
            {
                try
                {
                    // Arguments are the literal "null", the user's ticket and the user id, joined
                    // by two spaces.
                    var process= ProcessHelper.Instance.Start(StartupManager.AppConfig.BrasatorRecorder, "null" + "  " + CloudCenter.Instance.SwUserInfo?.StrTicket + "  " + CloudCenter.Instance.SwUserInfo?.IntId);
                    StartupManager.AddApps("BrasatorRecorder", "录播", StartupManager.AppConfig.BrasatorRecorder);
                    // A background task waits for the recorder to exit and then drops its key, so
                    // this button can start it again.
                    new Task(()=> {

                        process.WaitForExit();
                        if (StartupManager.DictApps?.ContainsKey("BrasatorRecorder") ?? false)
                        { 
                            StartupManager.DictApps?.Remove("BrasatorRecorder");
                        }

                    }).Start();
                         
                }
                catch (Exception ex)
                {
                    ShowMessageBox.ShowError(ex.Message, ex);
                }
                finally
                {
                    CentralizedControlHelper.AddEnd(OperationInteractiveType.启动录播, CloudCenter.Instance.SwUserInfo?.StrPhone, CloudCenter.Instance.SwUserInfo?.GradeNames, CloudCenter.Instance.SwUserInfo?.SubjectNames);
                }
            }
        }

        private void GroupCommentButton_Click(object sender, RoutedEventArgs e)
        {
            this.OpenGroupCommentAction?.Invoke();
        }
    }
}
