/*
 * A single startup tile. LoadData copies a CustomStartupItemData's path, name and IsFixed flag
 * into dependency properties and resolves an icon for the path. The owning control supplies two
 * callbacks: RemoveCommand invokes OnRemoveItemCallback, and a failed launch that the user agrees
 * to drop invokes ReMoveInvalidItem. Clicking the tile launches its file on a background task
 * unless IsInEditMode is set, and the tile stays disabled until the attempt finishes.
 */
using Microsoft.Practices.Prism.Commands;
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using BribeRex;
using TalmeRen.CustomStartupItems.XmlConfigData;
using TalmeRen.ExMessageBox;
using TalmeRen.Utilities;
using System.Threading.Tasks;
using TalmeRen.Cloud;
using TalmeRen.Enumerates;

namespace TalmeRen.CustomStartupItems.Startup
{
    /// <summary>
    /// 自定义启动项
    /// </summary>
    public partial class CustomStartupItemControl : UserControl
    {
        public bool IsInEditMode
        {
            get { return (bool)GetValue(IsInEditModeProperty); }
            set { SetValue(IsInEditModeProperty, value); }
        }

        public static readonly DependencyProperty IsInEditModeProperty =
            DependencyProperty.Register("IsInEditMode", typeof(bool), typeof(CustomStartupItemControl), new PropertyMetadata(false));

        /// <summary>
        /// 是否能被编辑
        /// </summary>
        public bool IsEditable
        {
            get { return (bool)GetValue(IsEditableProperty); }
            set { SetValue(IsEditableProperty, value); }
        }

        public static readonly DependencyProperty IsEditableProperty =
            DependencyProperty.Register("IsEditable", typeof(bool), typeof(CustomStartupItemControl), new PropertyMetadata(true));



        public string ItemFilePath
        {
            get { return (string)GetValue(ItemFilePathProperty); }
            set { SetValue(ItemFilePathProperty, value); }
        }

        public static readonly DependencyProperty ItemFilePathProperty =
            DependencyProperty.Register("ItemFilePath", typeof(string), typeof(CustomStartupItemControl), new PropertyMetadata(string.Empty));

        /// <summary>
        /// 应用图标地址
        /// </summary>
        public ImageSource ItemIcon
        {
            get { return (ImageSource)GetValue(ItemIconProperty); }
            set { SetValue(ItemIconProperty, value); }
        }

        public static readonly DependencyProperty ItemIconProperty =
            DependencyProperty.Register("ItemIcon", typeof(ImageSource), typeof(CustomStartupItemControl), new PropertyMetadata(null));

        /// <summary>
        /// 应用标题
        /// </summary>
        public string ItemTitle
        {
            get { return (string)GetValue(ItemTitleProperty); }
            set { SetValue(ItemTitleProperty, value); }
        }

        public static readonly DependencyProperty ItemTitleProperty =
            DependencyProperty.Register("ItemTitle", typeof(string), typeof(CustomStartupItemControl), new PropertyMetadata(string.Empty));

        /// <summary>
        /// Created in the constructor; it passes this tile to OnRemoveItemCallback and does nothing
        /// while no callback is set.
        /// </summary>
        public ICommand RemoveCommand { get; set; }
        /// <summary>
        /// 移除当前应用回调
        /// </summary>
        public Action<CustomStartupItemControl> OnRemoveItemCallback { get; set; }
        /// <summary>
        /// 当启动应用无效时回调
        /// </summary>
        public Action<CustomStartupItemControl> ReMoveInvalidItem { get; set; }

        public CustomStartupItemControl()
        {
            this.InitializeComponent();
            RemoveCommand = new DelegateCommand(RemoveCommandExecuted);
        }

        private void RemoveCommandExecuted()
        {
            this.OnRemoveItemCallback?.Invoke(this);
        }

        /// <summary>
        /// 加载数据
        /// </summary>
        /// <param name="data"></param>
        public void LoadData(CustomStartupItemData data)
        {
            ItemFilePath = data.ItemPath;
            // IsEditable takes the stored IsFixed value as it is.
            IsEditable = data.IsFixed;
            ItemTitle = data.ItemName;
            // The icon is resolved after ItemFilePath is set, because GetIcon reads that property.
            ItemIcon = GetIcon();
        }

        /// <summary>
        /// 获取应用图标
        /// </summary>
        /// <returns></returns>
        private ImageSource GetIcon()
        {
            ImageSource imageSource = null;
            // The extension check ignores case, so ".LNK" is also treated as a shortcut; a
            // shortcut is opened through the Windows Script Host COM object to read its
            // TargetPath.
            if (string.Equals(".lnk", Path.GetExtension(ItemFilePath), StringComparison.CurrentCultureIgnoreCase))
            {
                //创建一个IWshShell对象
                IWshRuntimeLibrary.WshShell wshshell = (IWshRuntimeLibrary.WshShell)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("72C24DD5-D70A-438B-8A42-98424B88AFB8")));
                //指定一个快捷键的完整路径
                //创建快捷方式对象
                IWshRuntimeLibrary.IWshShortcut shortcut = (IWshRuntimeLibrary.IWshShortcut)wshshell.CreateShortcut(ItemFilePath);
                
                // A file target gives the target's associated icon. A folder target gives a
                // drawing resource: the drive one when the path ends in ":\", such as "D:\",
                // otherwise the folder one. A target that is neither falls back to the icon of the
                // .lnk itself.
                if (File.Exists(shortcut.TargetPath))
                {
                    imageSource = SystemIconHelper.ChangeBitmapToImageSource(System.Drawing.Icon.ExtractAssociatedIcon(shortcut.TargetPath).ToBitmap());
                }
                else
                {
                    if (Directory.Exists(shortcut.TargetPath))
                    {
                        if(shortcut.TargetPath.EndsWith(":\\"))
                        {
                            imageSource = this.FindResource("drawingImage_icon_bendicp") as DrawingImage;
                        }
                        else
                        {
                            imageSource = this.FindResource("drawingImage_icon_wenjj") as DrawingImage;
                        }
                        
                    }
                    else
                    {
                        imageSource = SystemIconHelper.ChangeBitmapToImageSource(System.Drawing.Icon.ExtractAssociatedIcon(ItemFilePath).ToBitmap());
                    }
                }

            }
            else
            {
                // Any other path, such as an .exe, uses its own associated icon.
                imageSource = SystemIconHelper.ChangeBitmapToImageSource(System.Drawing.Icon.ExtractAssociatedIcon(ItemFilePath).ToBitmap());
            }
            return imageSource;
            
        }

        private void StartUp(object sender, RoutedEventArgs e)
        {
            // In edit mode a click does not launch, so tiles can be removed without starting them.
            if (this.IsInEditMode) return;
            // The path is read here on the UI thread, because the dependency property cannot be
            // read from the task below.
            var filePath = this.ItemFilePath;
            // Disabling blocks repeated clicks while the launch runs; the finally re-enables the
            // tile through the dispatcher.
            IsEnabled = false;
            Task.Factory.StartNew(()=> {
            try
            {

                // The recorder gets the "null", ticket and user-id argument string and is
                // registered with StartupManager; every other path starts with no arguments.
                if (filePath == StartupManager.AppConfig.BrasatorRecorder)
                {
                    ProcessHelper.Instance.Start(filePath, "null" + "  " + CloudCenter.Instance.SwUserInfo.StrTicket + "  " + CloudCenter.Instance.SwUserInfo.IntId);
                    StartupManager.AddApps("BrasatorRecorder", "录播", filePath, true);
                }
                else
                {
                    ProcessHelper.Instance.Start(filePath, "");
                }
                 
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
                    // After the error is shown, a Confirm answer removes the tile and saves the
                    // config through ReMoveInvalidItem. That call is marshalled to the UI thread
                    // because it changes the grid.
                    if (ShowMessageBox.Show("程序已经被更改或者移动，因此该快捷方式无法正常使用。\r\n 是否删除该快捷方式", "快捷方式存在问题", ExMessageBoxButton.YesNo) == ExMessageBoxResult.Confirm)
                    {
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            this.ReMoveInvalidItem?.Invoke(this);
                        });
                    }
            }
                finally
                {
                    Application.Current.Dispatcher.Invoke(()=> IsEnabled = true);
                }
            });
        }
    }
}
