/*
 * Loads the teaching toolbar definition from an XML resource into DicTeachingToolBar, picks a pen
 * colour that contrasts with a page's background, finds the screen under the toolbar, and manages
 * two brush pickers, texture and shape. Each picker holds built-in images, then user images copied
 * under DocumentUserPath\TextureImage\<kind>, then a single add-button entry. The user images'
 * relative paths are persisted in isolated storage under the keys "Texture" and "Image" as a
 * '|'-joined string. Each picker collection is built once by its Loaded method and must exist
 * before the Changed, Checked and Append methods run. Choosing the add button opens a file dialog
 * through UserEditTextureOrImage, the Checked methods rewrite the stored list after every change,
 * and the selection handlers remember the last confirmed item so that a cancelled add can restore
 * it.
 */
using GalaSoft.MvvmLight.Messaging;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using BribeRex.Common;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Web;
using System.Windows;
using System.Windows.Media;
using System.Xml.Linq;
using TalmeRen.Enumerates;
using TalmeRen.Entity;
using TalmeRen.Entity.ToolBar;
using TalmeRen.Entity.Pages;
using TalmeRen.Utilities;
using GlobalVariables = TalmeRen.Entity.GlobalVariables;

namespace BribeRex.ViewModels.Core
{
    /// <summary>
    /// 工具栏ViewModel
    /// </summary>
    public partial class ToolBarVM : NotificationObject
    {
        #region func

        /// <summary>
        /// 获取工具栏
        /// </summary>
        public void GetTeachingToolBar()
        {
            // Any failure while reading the resource or parsing values is shown in an error box.
            // Toolbars added before the failure stay in DicTeachingToolBar.
            try
            {
                // TeachingToolBarMainPath is resolved as a relative URI to an application
                // resource. The stream is disposed when parsing ends.
                using (var stream = Application.GetResourceStream(new Uri(TeachingToolBarMainPath, UriKind.Relative)).Stream)
                {
                    // A null document is skipped without a message, leaving DicTeachingToolBar
                    // unchanged.
                    XDocument xDoc = XmlHelper.Instance.Load(stream);
                    if (xDoc != null)
                    {
                        // Expected shape: a TeachingToolBar root holding HeadTitle elements, each
                        // with a Title and any number of ToolBar elements. Every ToolBar becomes
                        // its own TeachingToolBar entry that carries its group's HeadTitle.
                        IEnumerable<XElement> xeHeadTitle = XmlHelper.Instance.ReadXDocument(xDoc, "TeachingToolBar").Elements("HeadTitle");
                        foreach (var itemHeadTitle in xeHeadTitle)
                        {
                            IEnumerable<XElement> xeToolBar = itemHeadTitle.Elements("ToolBar");
                            foreach (var itemToolBar in xeToolBar)
                            {
                                TeachingToolBar tToolBarHeadTitle = new TeachingToolBar();
                                tToolBarHeadTitle.HeadTitle = XmlHelper.Instance.XElementToString(itemHeadTitle, "Title");
                                tToolBarHeadTitle.Id = XmlHelper.Instance.XElementToString(itemToolBar, "Id").ToInt32();
                                tToolBarHeadTitle.Title = XmlHelper.Instance.XElementToString(itemToolBar, "Title");
                                tToolBarHeadTitle.GadgetType = XmlHelper.Instance.XElementToString(itemToolBar, "GadgetType");
                                tToolBarHeadTitle.Icon = XmlHelper.Instance.XElementToString(itemToolBar, "Icon");
                                tToolBarHeadTitle.CurrentImage = XmlHelper.Instance.XElementToString(itemToolBar, "CurrentImage");
                                tToolBarHeadTitle.MouseOverImage = XmlHelper.Instance.XElementToString(itemToolBar, "MouseOverImage");
                                tToolBarHeadTitle.PressedImage = XmlHelper.Instance.XElementToString(itemToolBar, "PressedImage");
                                tToolBarHeadTitle.DisableImage = XmlHelper.Instance.XElementToString(itemToolBar, "DisableImage");
                                tToolBarHeadTitle.Command = XmlHelper.Instance.XElementToString(itemToolBar, "Command");

                                tToolBarHeadTitle.IsRadio = XmlHelper.Instance.XElementToString(itemToolBar, "IsRadio").ToBool();

                                tToolBarHeadTitle.ObjParameter = XmlHelper.Instance.XElementToString(itemToolBar, "ObjParameter");
                                tToolBarHeadTitle.StrSubjectName = XmlHelper.Instance.XElementToString(itemToolBar, "StrSubjectName");

                                // Only non-radio toolbars read ChildToolBar elements. A radio
                                // toolbar's children in the XML are ignored, leaving its
                                // DicChildToolBar as the TeachingToolBar constructor created it.
                                if (tToolBarHeadTitle.IsRadio == false)
                                {
                                    IEnumerable<XElement> xeChildToolBar = itemToolBar.Elements("ChildToolBar");
                                    foreach (var itemChildToolBar in xeChildToolBar)
                                    {
                                        TeachingToolBarBase tToolBarBase = new TeachingToolBarBase();
                                        tToolBarBase.Id = XmlHelper.Instance.XElementToString(itemChildToolBar, "Id").ToInt32();
                                        tToolBarBase.Title = XmlHelper.Instance.XElementToString(itemChildToolBar, "Title");
                                        tToolBarBase.Icon = XmlHelper.Instance.XElementToString(itemChildToolBar, "Icon");
                                        tToolBarBase.CurrentImage = XmlHelper.Instance.XElementToString(itemChildToolBar, "CurrentImage");
                                        tToolBarBase.MouseOverImage = XmlHelper.Instance.XElementToString(itemChildToolBar, "MouseOverImage");
                                        tToolBarBase.PressedImage = XmlHelper.Instance.XElementToString(itemChildToolBar, "PressedImage");
                                        tToolBarBase.DisableImage = XmlHelper.Instance.XElementToString(itemChildToolBar, "DisableImage");
                                        tToolBarBase.Command = XmlHelper.Instance.XElementToString(itemChildToolBar, "Command");
                                        tToolBarBase.ControlType = XmlHelper.Instance.XElementToString(itemChildToolBar, "ControlType");

                                        tToolBarBase.ObjParameter = XmlHelper.Instance.XElementToString(itemChildToolBar, "ObjParameter");
                                        tToolBarBase.StrSubjectName = XmlHelper.Instance.XElementToString(itemChildToolBar, "StrSubjectName");

                                        // A null parameter becomes "" so the path building below
                                        // never concatenates null.
                                        string strObjParameter = tToolBarBase.ObjParameter == null ? "" : tToolBarBase.ObjParameter.ToString();
                                        // For the group titled "星球", IsLoaded records whether the
                                        // child's picture files exist under StarPicPath. Example:
                                        // ObjParameter "abc" checks "abc/hd_abc.jpg" and
                                        // "abc/thumbnail_abc.jpg", and both must exist for
                                        // IsLoaded to become true.
                                        if (tToolBarHeadTitle.Title == "星球")
                                        {
                                            string strSourcePath = strObjParameter + "/hd_" + strObjParameter + ".jpg";
                                            string strThumbnailPath = strObjParameter + "/thumbnail_" + strObjParameter + ".jpg";
                                            string sourcePath = IOHelper.Instance.CombinePath(GlobalVariables.SWAppPath.StarPicPath, strSourcePath);
                                            string thumbnailPath = IOHelper.Instance.CombinePath(GlobalVariables.SWAppPath.StarPicPath, strThumbnailPath);
                                            if (IOHelper.Instance.ExistsFile(sourcePath) && IOHelper.Instance.ExistsFile(thumbnailPath))
                                            {
                                                tToolBarBase.IsLoaded = true;
                                            }

                                            // The child titled "土星" also needs the pair
                                            // "abc/hd_ring.png" and "abc/thumbnail_ring.png". If
                                            // either is missing, IsLoaded is forced back to false
                                            // even when the jpg pair exists.
                                            if (tToolBarBase.Title == "土星")
                                            {
                                                string strRingSourcePath = strObjParameter + "/hd_ring.png";
                                                string strRingThumbnailPath = strObjParameter + "/thumbnail_ring.png";
                                                string csSourcePath = IOHelper.Instance.CombinePath(GlobalVariables.SWAppPath.StarPicPath, strRingSourcePath);
                                                string csThumbnailPath = IOHelper.Instance.CombinePath(GlobalVariables.SWAppPath.StarPicPath, strRingThumbnailPath);
                                                if (!IOHelper.Instance.ExistsFile(csSourcePath) || !IOHelper.Instance.ExistsFile(csThumbnailPath))
                                                {
                                                    tToolBarBase.IsLoaded = false;
                                                }
                                            }
                                        }

                                        // Children are keyed by Id, so a later ChildToolBar with a
                                        // repeated Id replaces the earlier one instead of making
                                        // Add throw.
                                        if (tToolBarHeadTitle.DicChildToolBar.ContainsKey(tToolBarBase.Id))
                                        {
                                            tToolBarHeadTitle.DicChildToolBar[tToolBarBase.Id] = tToolBarBase;
                                        }
                                        else
                                        {
                                            tToolBarHeadTitle.DicChildToolBar.Add(tToolBarBase.Id, tToolBarBase);
                                        }
                                    }
                                }
                                tToolBarHeadTitle.ControlType = XmlHelper.Instance.XElementToString(itemToolBar, "ControlType");
                                // The same rule holds for toolbars, and Ids are shared across all
                                // HeadTitle groups. A repeated Id anywhere in the file keeps only
                                // the last toolbar read with it.
                                if (DicTeachingToolBar.ContainsKey(tToolBarHeadTitle.Id))
                                {
                                    DicTeachingToolBar[tToolBarHeadTitle.Id] = tToolBarHeadTitle;
                                }
                                else
                                {
                                    DicTeachingToolBar.Add(tToolBarHeadTitle.Id, tToolBarHeadTitle);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The full exception text, including the stack trace, is shown to the user.
                TalmeRen.ExMessageBox.ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }

        /// <summary>
        /// 根据背景色返回画笔色值
        /// </summary>
        /// <param name="page"></param>
        /// <returns></returns>
        public Color? GetPenColorByPageBackground(SWPage page, bool isSettingColor = true)
        {
            try
            {
                // The flag is cleared on every call, before any branch, including calls that end
                // up returning null.
                this.IsAISelPenColor = false;
                // Outside WinTeachingNormal mode nothing is computed and null is returned.
                if (StartupManager.Instance.Mode == AppStartupMode.WinTeachingNormal)
                {
                    // With isSettingColor true, a colour is returned only when
                    // ColorHelper.CompareColor judges the current pen colour to match the solid
                    // background. It then returns the reversed background colour; otherwise it
                    // returns null, which leaves the pen as it is.
                    if (isSettingColor)
                    {
                        if (page.SwBackground.SwBackgroundType == SWBackgroundType.Color)
                        {
                            // For colour backgrounds StrSourceOrKey holds the colour string. An
                            // unparsable string throws, is shown as an error, and yields null.
                            Color bakColor = (Color)ColorConverter.ConvertFromString(page.SwBackground.StrSourceOrKey);
                            if (ColorHelper.CompareColor(bakColor, ServiceRegistry.DocumentVM.ToolBarVM.PenColor))
                            {
                                return ColorHelper.GetReverseColor(bakColor);
                            }
                        }
                    }
                    else
                    {
                        // With isSettingColor false, every solid background gets the reverse of
                        // its own colour, whatever the current pen colour is.
                        if (page.SwBackground.SwBackgroundType == SWBackgroundType.Color)
                        {
                            Color result = ColorHelper.GetReverseColor(((Color)ColorConverter.ConvertFromString(page.SwBackground.StrSourceOrKey)));
                            // A reversed colour equal to black is replaced by the C2_Color
                            // application resource. FindResource throws if that key is missing,
                            // which lands in the catch and returns null.
                            if (Color.Equals(System.Windows.Media.Colors.Black, result))
                            {
                                result = (Color)Application.Current.FindResource("C2_Color");
                            }
                            return result;
                        }
                        else if (page.SwBackground.SwBackgroundType == SWBackgroundType.Image && string.Equals("WinTeachingNormal", page.SwBackground.StrSourceOrKey, StringComparison.CurrentCultureIgnoreCase))
                        {
                            // An image background whose key equals "WinTeachingNormal", compared
                            // case-insensitively, gets white. Any other image background or
                            // background type falls through to null.
                            return Colors.White;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                TalmeRen.ExMessageBox.ShowMessageBox.ShowError(ex.Message, ex);
            }
            return null;
        }

        /// <summary>
        /// 尝试切换到钢笔
        /// </summary>
        public void TryToSwitchToPathSelectionMode()
        {
            // Outside teaching mode the call does nothing.
            if (StartupManager.Instance.IsTeaching)
            {
                PathSelectionExecuted();
            }
        }

        /// <summary>
        /// 返回工具栏当前屏幕
        /// </summary>
        /// <param name="w"></param>
        public System.Windows.Rect GetToolbarScreen(System.Windows.Window w)
        {
            // Screen bounds come in device pixels while WPF uses device-independent units, so each
            // bound is divided by the window's DPI ratio. Example: a ratio of 1.5 and a 1920×1080
            // screen at X 1920 give Rect(1280, 0, 1280, 720).
            double Ratio = ScreenHelper.GetDpiRatio(w);

            // The toolbar's left, top, width and height are truncated to int. Screen.FromRectangle
            // picks the screen with the largest overlap, or the closest one when none overlaps.
            var screen = System.Windows.Forms.Screen.FromRectangle(new System.Drawing.Rectangle((int)left, (int)top, (int)width, (int)height));
            return new System.Windows.Rect(screen.Bounds.X / Ratio, screen.Bounds.Y / Ratio, screen.Bounds.Width / Ratio, screen.Bounds.Height / Ratio);
        }

        /// <summary>
        /// 返回工具栏当前屏幕
        /// </summary>
        public System.Windows.Rect GetToolbarScreen()
        {
            // Unlike the overload above, bounds are returned unscaled in device pixels, which
            // equal WPF units only at 100% scaling.
            var screen = System.Windows.Forms.Screen.FromRectangle(new System.Drawing.Rectangle((int)left, (int)top, (int)width, (int)height));
            return new System.Windows.Rect(screen.Bounds.X, screen.Bounds.Y, screen.Bounds.Width, screen.Bounds.Height);
        }

        /// <summary>
        /// 返回工具栏当前屏幕
        /// </summary>
        public System.Windows.Forms.Screen GetScreen()
        {
            // Uses the same rectangle as the GetToolbarScreen overloads but returns the WinForms
            // Screen itself, so callers can read more than its bounds.
            return System.Windows.Forms.Screen.FromRectangle(new System.Drawing.Rectangle((int)left, (int)top, (int)width, (int)height));
        }

        /// <summary>
        /// 改变纹理笔刷
        /// </summary>
        private void ChangedTextureSelectionExecuted()
        {
            if (this.TextureSelectionItem != null)
            {
                ImagePenToolBarBase selectionTemp = this.TextureSelectionItem;
                // The add-button entry isn't a brush. Picking it opens a file dialog, and on
                // success UserEditTextureOrImage turns that same entry into the new custom
                // texture.
                if (selectionTemp.IsAddButton)
                {                    
                    if (UserEditTextureOrImage(selectionTemp, "Texture") == false)
                    {
                        // On cancel or failure the selection goes back to the last confirmed
                        // texture, if there is one, and the pen mode stays as it was.
                        if (this.TextureSelectionTemp != null)
                        {
                            this.TextureSelectionItem = this.TextureSelectionTemp;
                        }
                        return;
                    }
                    else
                    {
                        // The former add button is now a normal entry, so this appends a fresh add
                        // button and saves the custom list, now including the new image.
                        CheckedTextureData();
                    }
                }

                // Runs for both ordinary picks and successful adds. TextureSelectionTemp remembers
                // this item as the one to restore after a later cancelled add.
                this.TexturePenFile = selectionTemp.Path;
                ServiceRegistry.DesignerMode.SetOperationType(SWOperationType.PenwithTexture);
                this.TextureSelectionTemp = selectionTemp;                
            }
        }

        /// <summary>
        /// 改变形状笔刷
        /// </summary>
        private void ChangedObjectSelectionExecuted()
        {
            // Mirrors the texture handler for shape brushes, using the "Image" storage key,
            // ImagePenFile and PenwithImage.
            if (this.ObjectSelectionItem != null)
            {
                ImagePenToolBarBase selectionTemp = this.ObjectSelectionItem;
                if (selectionTemp.IsAddButton)
                {                    
                    if (UserEditTextureOrImage(selectionTemp, "Image") == false)
                    {
                        if (this.ObjectSelectionTemp != null)
                        {
                            this.ObjectSelectionItem = this.ObjectSelectionTemp;
                        }
                        return;
                    }
                    else
                    {
                        CheckedObjectData();
                    }
                }

                this.ImagePenFile = selectionTemp.Path;
                ServiceRegistry.DesignerMode.SetOperationType(SWOperationType.PenwithImage);
                this.ObjectSelectionTemp = selectionTemp;                
            }
        }

        /// <summary>
        /// 加载纹理笔刷
        /// </summary>
        private void LoadedTextureSelectionExecuted()
        {
            // The list is built only on the first load. Later calls keep the existing entries and
            // don't read storage again.
            if (this.TextureSelectionItems == null)
            {
                // The nine built-ins have CanEdit false, so CheckedTextureData never writes them
                // to storage.
                this.TextureSelectionItems = new ObservableCollection<ImagePenToolBarBase>()
                {
                    new ImagePenToolBarBase() { CanEdit = false, ImagePath = "\\Images\\Texture\\Texture (1).png", IsAddButton = false, IsHide = false },
                    new ImagePenToolBarBase() { CanEdit = false, ImagePath = "\\Images\\Texture\\Texture (2).png", IsAddButton = false, IsHide = false },
                    new ImagePenToolBarBase() { CanEdit = false, ImagePath = "\\Images\\Texture\\Texture (3).png", IsAddButton = false, IsHide = false },
                    new ImagePenToolBarBase() { CanEdit = false, ImagePath = "\\Images\\Texture\\Texture (4).png", IsAddButton = false, IsHide = false },
                    new ImagePenToolBarBase() { CanEdit = false, ImagePath = "\\Images\\Texture\\Texture (5).png", IsAddButton = false, IsHide = false },
                    new ImagePenToolBarBase() { CanEdit = false, ImagePath = "\\Images\\Texture\\Texture (6).png", IsAddButton = false, IsHide = false },
                    new ImagePenToolBarBase() { CanEdit = false, ImagePath = "\\Images\\Texture\\Texture (7).png", IsAddButton = false, IsHide = false },
                    new ImagePenToolBarBase() { CanEdit = false, ImagePath = "\\Images\\Texture\\Texture (8).png", IsAddButton = false, IsHide = false },
                    new ImagePenToolBarBase() { CanEdit = false, ImagePath = "\\Images\\Texture\\Texture (9).png", IsAddButton = false, IsHide = false },
                };

                // Custom textures are stored as one '|'-joined string of relative paths. Empty
                // pieces from doubled or trailing separators are dropped.
                string strJson = IOHelper.Instance.GetIsolatedStorageFileByKey("Texture");
                if (!string.IsNullOrWhiteSpace(strJson))
                {
                    string[] array = strJson.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string item in array)
                    {
                        ImagePenToolBarBase selection = new ImagePenToolBarBase() { CanEdit = true, ImagePath = item, IsAddButton = false, IsHide = false };
                        // Entries whose file is gone are skipped here. Because CheckedTextureData
                        // then rewrites storage from the list, they also disappear from storage.
                        // Example: stored "A|B" with B's file missing leaves only "A" after the
                        // load.
                        if (File.Exists(selection.Path))
                        {
                            this.TextureSelectionItems.Add(selection);
                        }

                    }
                }

                // Appends the add button after the custom entries, so it ends up last in the list.
                CheckedTextureData();
            }
        }

        /// <summary>
        /// Adds an add-button entry only when the list has none, so there is at most one. It then
        /// overwrites the "Texture" key with the ImagePath of every CanEdit entry joined by '|';
        /// with no custom entries an empty string is written. TextureSelectionItems must already be
        /// built.
        /// </summary>
        public void CheckedTextureData()
        {
            if (!this.TextureSelectionItems.Any(s => { return s.IsAddButton; }))
            {
                this.TextureSelectionItems.Add(new ImagePenToolBarBase() { CanEdit = false, ImagePath = this.ObjectdeleteButtomImageUrl ?? "", IsAddButton = true, IsHide = false });
            }

            // FileMode.Truncate replaces the previously stored value rather than appending to it.
            IOHelper.Instance.SetIsolatedStorageFileByKey("Texture",
            string.Join("|", this.TextureSelectionItems.Where(s => { return s.CanEdit; }).Select(s => { return s.ImagePath; })), FileMode.Truncate);
        }

        /// <summary>
        /// 加载形状笔刷
        /// </summary>
        private void LoadedObjectSelectionExecuted()
        {
            // Follows the same pattern as the texture list: nine built-ins, then custom shapes
            // from the "Image" key whose files still exist, then the add button.
            if (this.ObjectSelectionItems == null)
            {
                this.ObjectSelectionItems = new ObservableCollection<ImagePenToolBarBase>()
                {
                    new ImagePenToolBarBase() { CanEdit = false, ImagePath = "\\Images\\Texture\\icon_wlxingxing.png", IsAddButton = false, IsHide = false }, new ImagePenToolBarBase() { CanEdit = false, ImagePath = "\\Images\\Texture\\icon_wlqizhi.png", IsAddButton = false, IsHide = false },
                    new ImagePenToolBarBase() { CanEdit = false, ImagePath = "\\Images\\Texture\\icon_aixin.png", IsAddButton = false, IsHide = false }, new ImagePenToolBarBase() { CanEdit = false, ImagePath = "\\Images\\Texture\\icon_yingyuetub.png", IsAddButton = false, IsHide = false },
                    new ImagePenToolBarBase() { CanEdit = false, ImagePath = "\\Images\\Texture\\icon_xiaolian.png", IsAddButton = false, IsHide = false }, new ImagePenToolBarBase() { CanEdit = false, ImagePath = "\\Images\\Texture\\icon_wljiangz.png", IsAddButton = false, IsHide = false },
                    new ImagePenToolBarBase() { CanEdit = false, ImagePath = "\\Images\\Texture\\icon_wldianz.png", IsAddButton = false, IsHide = false }, new ImagePenToolBarBase() { CanEdit = false, ImagePath = "\\Images\\Texture\\icon_wlxiaohongh.png", IsAddButton = false, IsHide = false },
                    new ImagePenToolBarBase() { CanEdit = false, ImagePath = "\\Images\\Texture\\icon_wljiaodai.png", IsAddButton = false, IsHide = false }
                };

                string strJson = IOHelper.Instance.GetIsolatedStorageFileByKey("Image");
                if (!string.IsNullOrWhiteSpace(strJson))
                {
                    string[] array = strJson.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string item in array)
                    {
                        ImagePenToolBarBase selection = new ImagePenToolBarBase() { CanEdit = true, ImagePath = item, IsAddButton = false, IsHide = false };
                        if (File.Exists(selection.Path))
                        {
                            this.ObjectSelectionItems.Add(selection);
                        }
                    }
                }

                CheckedObjectData();
            }
        }

        /// <summary>
        /// Shape counterpart of CheckedTextureData, with the same at-most-one add-button rule,
        /// writing to the "Image" key.
        /// </summary>
        public void CheckedObjectData()
        {
            if (!this.ObjectSelectionItems.Any(s => { return s.IsAddButton; }))
            {
                this.ObjectSelectionItems.Add(new ImagePenToolBarBase() { CanEdit = false, ImagePath = this.ObjectdeleteButtomImageUrl ?? "", IsAddButton = true, IsHide = false });
            }

            IOHelper.Instance.SetIsolatedStorageFileByKey("Image",
            string.Join("|", this.ObjectSelectionItems.Where(s => { return s.CanEdit; }).Select(s => { return s.ImagePath; })), FileMode.Truncate);
        }

        /// <summary>
        /// 返回绝对路径是否在“\TextureImage”目录下
        /// </summary>
        /// <param name="paramPath"></param>
        /// <returns></returns>
        public bool GetIsCanEditTextureAndImageData(string paramPath)
        {
            // Returns true when the path contains "\TextureImage" anywhere, matched
            // case-sensitively; null, empty or blank input gives false. Example:
            // "D:\data\TextureImage\Image\a.png" gives true, while "\Images\Texture\Texture
            // (1).png" gives false.
            return (string.IsNullOrWhiteSpace(paramPath) ? -1 : paramPath.LastIndexOf("\\TextureImage")) > -1;
        }

        /// <summary>
        /// 返回绝对路径
        /// </summary>
        /// <param name="paramPath"></param>
        /// <returns></returns>
        public string GetTextureAndImageDataAbsPath(string paramPath)
        {
            // Stays "" when neither marker is found in the path.
            string strPath = string.Empty;
            // The tail from the last "\TextureImage" is rebased onto DocumentUserPath, and
            // whatever came before the marker is discarded. Example:
            // "X:\old\TextureImage\Texture\g.png" becomes DocumentUserPath +
            // "\TextureImage\Texture\g.png".
            int index = (string.IsNullOrWhiteSpace(paramPath) ? -1 : paramPath.LastIndexOf("\\TextureImage"));
            if (index > -1)
            {
                string strTexturePath = paramPath.Substring(index);
                strPath = GlobalVariables.SWAppPath.DocumentUserPath + strTexturePath;
            }
            if (string.IsNullOrWhiteSpace(strPath))
            {
                // Built-in brushes fall back to the tail from "\Images\Texture" under
                // Environment.CurrentDirectory, so the result depends on the process working
                // directory. Example: "\Images\Texture\icon_aixin.png" becomes CurrentDirectory +
                // that same string.
                index = (string.IsNullOrWhiteSpace(paramPath) ? -1 : paramPath.LastIndexOf("\\Images\\Texture"));
                if (index > -1)
                {
                    string strTexturePath = paramPath.Substring(index);
                    strPath = Environment.CurrentDirectory + strTexturePath;
                }
            }
            return strPath;
        }

        /// <summary>
        /// 追加纹理和图形到工具栏
        /// </summary>
        /// <param name="paramPath"></param>
        public void AppendTextureAndImageData(string paramPath)
        {
            // Only paths containing "\TextureImage" are handled, and any other path is ignored.
            // The tail from its last occurrence is the relative form the pickers store.
            int index = (string.IsNullOrWhiteSpace(paramPath) ? -1 : paramPath.LastIndexOf("\\TextureImage"));
            if (index > -1)
            {
                string strTexturePath = paramPath.Substring(index);
                // The tail's prefix picks the list: "\TextureImage\Texture" goes to textures and
                // "\TextureImage\Image" goes to shapes.
                if (strTexturePath.StartsWith("\\TextureImage\\Texture"))
                {
                    string strJson = IOHelper.Instance.GetIsolatedStorageFileByKey("Texture");
                    // The duplicate check compares case-insensitively against the stored string,
                    // not against the in-memory list.
                    if (!string.IsNullOrWhiteSpace(strJson) && !new List<string>(strJson.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries)).Any(s => { return string.Equals(s, strTexturePath, StringComparison.CurrentCultureIgnoreCase); }))
                    {
                        // New entries go just before the add button so it stays last.
                        // TextureSelectionItems must already be built by
                        // LoadedTextureSelectionExecuted, since this method has no catch.
                        ImagePenToolBarBase selectionTemp = this.TextureSelectionItems.FirstOrDefault(s => { return s.IsAddButton; });
                        if (selectionTemp != null)
                        {
                            this.TextureSelectionItems.Insert(this.TextureSelectionItems.IndexOf(selectionTemp), new ImagePenToolBarBase() { CanEdit = true, ImagePath = strTexturePath, IsAddButton = false, IsHide = false });
                        }
                        else
                        {
                            this.TextureSelectionItems.Add(new ImagePenToolBarBase() { CanEdit = true, ImagePath = strTexturePath, IsAddButton = false, IsHide = false });
                        }
                        // Saves the new custom entry under the "Texture" key.
                        CheckedTextureData();
                        return;
                    }
                }
                else if (strTexturePath.StartsWith("\\TextureImage\\Image"))
                {
                    string strJson = IOHelper.Instance.GetIsolatedStorageFileByKey("Image");
                    if (!string.IsNullOrWhiteSpace(strJson) && !new List<string>(strJson.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries)).Any(s => { return string.Equals(s, strTexturePath, StringComparison.CurrentCultureIgnoreCase); }))
                    {
                        // Shape counterpart: the entry is placed before the add button in
                        // ObjectSelectionItems and saved under "Image".
                        ImagePenToolBarBase selectionTemp = this.ObjectSelectionItems.FirstOrDefault(s => { return s.IsAddButton; });
                        if (selectionTemp != null)
                        {
                            this.ObjectSelectionItems.Insert(this.ObjectSelectionItems.IndexOf(selectionTemp), new ImagePenToolBarBase() { CanEdit = true, ImagePath = strTexturePath, IsAddButton = false, IsHide = false });
                        }
                        else
                        {
                            this.ObjectSelectionItems.Add(new ImagePenToolBarBase() { CanEdit = true, ImagePath = strTexturePath, IsAddButton = false, IsHide = false });
                        }
                        CheckedObjectData();
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// 用户编辑纹理笔刷或者形状笔刷
        /// </summary>
        /// <param name="selection"></param>
        /// <param name="paramKeyOfType"></param>
        /// <returns></returns>
        private bool UserEditTextureOrImage(ImagePenToolBarBase selection, string paramKeyOfType)
        {
            // Returns true only after the chosen file is copied and the entry is rewritten. A
            // cancel or any exception returns false.
            bool result = false;
            try
            {
                // Open popups are closed before the modal dialog is shown.
                ServiceRegistry.WinBase.CloseAllPopup();
                // The dialog's second argument is false in WinTeachingChildEdu mode and true in
                // every other mode.
                var model = StartupManager.Instance.Mode == AppStartupMode.WinTeachingChildEdu ? 0 : 1;
                TalmeRen.FileExplorer.FileExploreWnd wnd = new TalmeRen.FileExplorer.FileExploreWnd("*.jpg|*.jpeg|*.png|*.bmp", model == 1) { Owner = ServiceRegistry.WinBase };
                // A null dialog result counts as a cancel.
                if (!wnd.ShowDialog().GetValueOrDefault())
                {
                    result = false;
                    return result;
                }
                else
                {                    
                    // Only the first chosen file is used.
                    string strTempDocumentTextureImagePath = wnd.ArrayChosedFiles[0];
                    int lastIndex = strTempDocumentTextureImagePath.LastIndexOf('.');
                    // The extension is everything from the last '.', or ".png" when there is no
                    // dot. Example: "a.b.JPG" gives ".JPG".
                    string strExtensions = strTempDocumentTextureImagePath.Length > lastIndex && lastIndex > -1 ? strTempDocumentTextureImagePath.Substring(lastIndex) : ".png";
                    
                    // A fresh GUID names the copy, so adding the same file twice gives two
                    // distinct copies. Example for "Texture": "\TextureImage\Texture\<guid>.JPG",
                    // stored relative and later resolved against DocumentUserPath.
                    string strSmartConfigPath = string.Format("{0}\\{1}\\{2}{3}", "\\TextureImage", paramKeyOfType, Guid.NewGuid(), strExtensions);
                    // The per-kind folder is created on first use.
                    if (!Directory.Exists(GlobalVariables.SWAppPath.DocumentUserPath + "\\TextureImage\\" + paramKeyOfType))
                    {
                        Directory.CreateDirectory(GlobalVariables.SWAppPath.DocumentUserPath + "\\TextureImage\\" + paramKeyOfType);
                    }
                    IOHelper.Instance.CopyFile(strTempDocumentTextureImagePath, GlobalVariables.SWAppPath.DocumentUserPath + strSmartConfigPath);

                    // The entry changes only after the copy succeeds, so a failed copy leaves the
                    // add button as it was. Afterwards it is an editable custom brush pointing at
                    // the copy, which is why callers then add a new add button.
                    selection.IsAddButton = false;
                    selection.CanEdit = true;
                    selection.ImagePath = strSmartConfigPath;

                    new TalmeRen.ExMessageBox.WinShowMessageTip().ShowTip("操作成功!");
                    result = true;
                }
            }
            catch (Exception ex)
            {
                // Errors are shown with full details, and result stays false.
                TalmeRen.ExMessageBox.ShowMessageBox.ShowError(ex.ToString(), ex);
            }
            return result;
        }
        #endregion

        #region 云课件
        /// <summary>
        /// 打开本地云课件
        /// </summary>
        public DelegateCommand OpenCLoudCoursewareCommand { get; set; }

        /// <summary>
        /// 发布
        /// </summary>
        public DelegateCommand UploadCommand { get; set; }

        /// <summary>
        /// 重发
        /// </summary>
        public DelegateCommand UploadCommand_Rename { get; set; }

        /// <summary>
        /// 二维码分享
        /// </summary>
        public DelegateCommand QrCodeShareCommand { get; set; }

        /// <summary>
        /// 上传作业文件
        /// </summary>
        public DelegateCommand<Dictionary<string, string>> UploadFilesForEvaluationCommand { get; set; }

        /// <summary>
        /// 上传作业文件以展示设置项
        /// </summary>
        public DelegateCommand UploadFilesForEvaluationShowOptionsCommand { get; set; }
        #endregion
    }
}
