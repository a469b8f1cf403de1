/*
 * Keeps the designer's in-memory clipboard: either one copied page or a list of copied element
 * data, plus each element's original position, a per-page paste counter and the copied elements'
 * animations. Copy clears all of that state and then either clones the selected page, when page
 * shortcuts are enabled, or passes the copyable selected items to the tree-node copier or to
 * ElementData.Copy. Cut runs Copy and then deletes what was copied. Paste tries the system
 * clipboard first and uses the in-memory data only when nothing there was handled. The data
 * classes' paste paths build new designer items and hand them back to CreateItem, which adds them
 * to the page, re-links parents, clones animations and records the history in one batch.
 */
using BribeRex.Common.Clipboard.Data;
using BribeRex.Common.Helpers;
using BribeRex.Designer;
using BribeRex.Designer.DesignerItems;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.HistoryCenter.OperaterParameter.Animations;
using BribeRex.ViewModels.Page;
using TalmeRen.Animation.Entity;
using TalmeRen.Entity;
using TalmeRen.Entity.Elements;
using TalmeRen.Entity.Elements.Media;
using TalmeRen.Entity.Elements.NodeTree;
using TalmeRen.Enumerates;
using TalmeRen.ExMessageBox;
using TalmeRen.Interface.Clipboard;
using TalmeRen.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Interop;
using Point = System.Windows.Point;
using GlobalVariables = TalmeRen.Entity.GlobalVariables;

namespace BribeRex.Common.Clipboard
{
    public class ClipboardService : IClipboard
    {
        /// <summary>
        /// Position (DblX, DblY) of each copied element, keyed by the element's ID at copy time;
        /// PasteItem looks it up by that original ID to place the pasted copy.
        /// </summary>
        public Dictionary<Guid, Point> DictOriginalPoint { set; get; }

        /// <summary>
        /// Paste count per page Guid, multiplied by Offset to shift each offset paste.
        /// ElementData.Copy seeds the copy page with 1, so the first paste there is already
        /// shifted; any other page starts at 0 when Paste first meets it.
        /// </summary>
        public Dictionary<Guid, int> DictClipboardIndex { set; get; }

        /// <summary>
        /// The first entry decides how Paste treats the whole list: a page, tree node data, map
        /// tree data, or plain elements.
        /// </summary>
        public List<ClipboardData> LstClipboardData { set; get; }

        /// <summary>
        /// Animations of the copied items keyed by element ID, filled only for items that had at
        /// least one animation; CloneItemAnimation reads it at paste time.
        /// </summary>
        public Dictionary<Guid, List<ItemAnimation>> DictAnimation { set; get; }

        /// <summary>
        /// When set, PasteItem centres the pasted group on this point and CreateItem does not
        /// advance the paste counter.
        /// </summary>
        public Point? PastePoint { get; set; }

        public List<DesignerItem> LstCloneData { get; set; }//复制的数据

        /// <summary>
        /// Centre of the copied selection's bounding rectangle, used with PastePoint to keep each
        /// item's offset from the group centre.
        /// </summary>
        public Point CopyCenter;
        /// <summary>
        /// Shift per offset paste step on both axes: a paste with index 2 moves every item by 40
        /// right and 40 down from where it was copied.
        /// </summary>
        public readonly double Offset = 20;

        public ClipboardService()
        {
            DictOriginalPoint = new Dictionary<Guid, Point>();
            DictClipboardIndex = new Dictionary<Guid, int>();
            LstClipboardData = new List<ClipboardData>();
            DictAnimation = new Dictionary<Guid, List<ItemAnimation>>();
        }

        /// <summary>
        /// 复制
        /// </summary>
        public void Copy()
        {
            try
            {
                if (ServiceRegistry.DocumentVM.PageControllerVM.ShortcutEnable)
                {
                    // Copying clears the system clipboard as well, so the next Paste does not pick
                    // up older outside content instead of this copy.
                    SystemClipboardHelper.Instance.ClearClipboard();

                    // Page mode replaces all element clipboard state, so a later element paste
                    // cannot mix with the page.
                    LstClipboardData.Clear();
                    DictOriginalPoint.Clear();
                    DictClipboardIndex.Clear();
                    DictAnimation.Clear();

                    var pageVM = ServiceRegistry.DocumentVM.PageControllerVM.SelectedPageVM;

                    var clipboardData = new ClipboardData();
                    clipboardData.Data = pageVM.CloneVM();

                    LstClipboardData.Add(clipboardData);

                    // Returning here skips element copying, even if items are also selected.
                    return;
                }

                // When no selected item allows copying, nothing is cleared and the previous
                // clipboard contents stay available.
                var lstItem = ServiceRegistry.Selection.OfType<DesignerItem>().Where(i => i.CanCopy).ToList();

                if (lstItem.Count > 0)
                {
                    SystemClipboardHelper.Instance.ClearClipboard();

                    LstClipboardData.Clear();
                    DictOriginalPoint.Clear();
                    DictClipboardIndex.Clear();
                    DictAnimation.Clear();

                    var tempRect = ServiceRegistry.DesignerCanvas.GetBoundingRectangle(lstItem);
                    // For example, a bounding rectangle at (100, 50) of size 200 × 100 gives a
                    // copy centre of (200, 100).
                    CopyCenter = new Point(tempRect.X + tempRect.Width / 2, tempRect.Y + tempRect.Height / 2);

                    // A single tree item is offered to TreeNodeData first; when that returns
                    // false, it is copied as a plain element below.
                    if (lstItem.Count() == 1 && lstItem[0] is TreeBaseItem)//树形
                    {
                        if (TreeNodeData.Copy(lstItem))
                            return;
                    }

                    ElementData.Copy(lstItem);
                }
            }
            catch (Exception ex)
            {
                // Any failure during copy is shown to the user and not rethrown, so the clipboard
                // may be left partly filled.
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }

        /// <summary>
        /// 剪切
        /// </summary>
        public void Cut()
        {
            Copy();

            // Copy keeps stale data when nothing copyable is selected, so the selection is checked
            // again; this stops Cut from deleting after a copy that did not happen.
            if (LstClipboardData.Count > 0 && (ServiceRegistry.DocumentVM.PageControllerVM.ShortcutEnable || ServiceRegistry.Selection.OfType<DesignerItem>().Any(i => i.CanCopy)))
            {
                if (ServiceRegistry.DocumentVM.PageControllerVM.ShortcutEnable)//页
                {
                    ServiceRegistry.DocumentVM.PageControllerVM.DeleteCommand.Execute();
                }
                else//设计图
                {
                    // Inside a tree, when the selected nodes are not the root and some are
                    // selected, only those nodes are removed instead of the whole tree item.
                    if (ServiceRegistry.Selection.Count == 1 && ServiceRegistry.Selection[0] is TreeBaseItem && LstClipboardData[0] is TreeNodeData)
                    {
                        var parentItem = ServiceRegistry.Selection[0] as TreeBaseItem;

                        if (!parentItem.IsSelectedRootNode() && parentItem.AllSelection.Count > 0)
                        {
                            parentItem.TreeBase.RemoveSelection();

                            return;
                        }
                    }

                    ServiceRegistry.DesignerVM.DeleteCommand.Execute();
                }
            }
        }

        /// <summary>
        /// 粘贴
        /// </summary>
        public void Paste()
        {
            try
            {
                // Outside content on the system clipboard takes priority; in-memory data is used
                // only when PasteSystemClipboard returns false.
                if (PasteSystemClipboard())
                    return;

                if (LstClipboardData.Count > 0)
                {
                    // A copied page is pasted only while page shortcuts are enabled; otherwise
                    // Paste does nothing.
                    if (LstClipboardData[0].Data is PageVM)//剪贴页
                    {
                        if (ServiceRegistry.DocumentVM.PageControllerVM.ShortcutEnable)
                        {
                            var pageVM = (LstClipboardData[0].Data as PageVM).CloneVM();//把剪贴板的页复制到整个剪贴板中-因为是内存中转

                            ServiceRegistry.DocumentVM.PageControllerVM.AddPageVM(pageVM, true);
                        }
                    }
                    else
                    {
                        // The first paste on a page that has no counter yet starts at index 0, so
                        // it lands exactly on the original positions.
                        if (!DictClipboardIndex.ContainsKey(ServiceRegistry.DesignerPage.SwPage.Guid))
                            DictClipboardIndex.Add(ServiceRegistry.DesignerPage.SwPage.Guid, 0);

                        int pasteIndex = DictClipboardIndex[ServiceRegistry.DesignerPage.SwPage.Guid];

                        if (LstClipboardData[0] is TreeNodeData)
                        {
                            TreeNodeData.Paste(pasteIndex);
                        }
                        else if (LstClipboardData[0] is MapTreeData)
                        {
                            MapTreeData.Paste(pasteIndex);
                        }
                        else
                        {
                            // Music lists are imported as files and removed from the clipboard, so
                            // they are imported only once and ElementData.Paste, which reads every
                            // remaining entry's Data as an SWElement, sees only element data.
                            var musicList = ServiceRegistry.Clipboard.LstClipboardData.FirstOrDefault(p => p.Data is SWMusicList);
                            if (musicList != null)
                            {
                                ImportFileHelper.ImportFiles((musicList.Data as SWMusicList).LstSwMusic.Select(p => p.StrOriginalPath).ToArray());
                                ServiceRegistry.Clipboard.LstClipboardData.Remove(musicList);
                            }

                            // Music parts are recreated on the page and then removed for the same
                            // reason, even when the part list is empty.
                            var musicPart = ServiceRegistry.Clipboard.LstClipboardData.FirstOrDefault(p => p.Data is SWMusicPartList);
                            if (musicPart != null)
                            {
                                var swMusicPartList = musicPart.Data as SWMusicPartList;

                                if (swMusicPartList != null && swMusicPartList.LstSwMusicPart.Count > 0)
                                {
                                    ServiceRegistry.DesignerPage.CreateMusicSelPart(swMusicPartList.LstSwMusicPart.ToList());
                                }
                                ServiceRegistry.Clipboard.LstClipboardData.Remove(musicPart);
                            }

                            ElementData.Paste(pasteIndex);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are shown with the message only and swallowed, as in Copy.
                ShowMessageBox.ShowError(ex.Message, ex);
            }
        }

        /// <summary>
        /// 粘贴系统剪贴板
        /// </summary>
        public bool PasteSystemClipboard()
        {
            try
            {
                // Returns true only when the system clipboard content was consumed; an empty
                // string or an empty file array falls through and returns false.
                var dataObj = SystemClipboardHelper.Instance.GetClipboard();
                if (dataObj != null)
                {
                    if (dataObj is string) //文本
                    {
                        string text = dataObj.ToString();

                        if (text.Length > 0)
                        {
                            ServiceRegistry.DesignerPage.CreateTextItemByText(text);
                            return true;
                        }
                    }
                    else if (dataObj is InteropBitmap) //图片
                    {
                        var source = dataObj as InteropBitmap;

                        // The bitmap is written to a new temporary .jpg path and then loaded as an
                        // image item from that file; its creation is recorded as one history
                        // entry.
                        string filePath = IOHelper.Instance.CreateFilePathByDirectory(GlobalVariables.SWAppPath.TempFilesPath, ".jpg");
                        var bitmap = ImageHelper.Instance.BitmapSourceToBitmap(source, 0);

                        bitmap.Save(filePath);

                        var diItem = ServiceRegistry.DesignerPage.CreateImageItem(filePath);
                        ServiceRegistry.HistoryHelper.AddHistory(new CreateDeleteItemOperaterParam
                        {
                            ID = diItem.ID,
                            PageID = ServiceRegistry.DesignerPage.SwPage.Guid,
                            Type = diItem.SwElement.SwElementType,
                            SWElementOld = null,
                            SWElementNew = diItem.SwElement.Clone(true),
                        });
                        return true;
                    }
                    else //文件
                    {
                        // Accepted file extensions; each file's extension is lower-cased before it
                        // is compared with these dotted entries.
                        List<string> lstZP = new List<string>
                        {
                            ".jpg",
                            ".png",
                            ".gif",
                            ".mp3",
                            ".mp4",
                            ".wmv",
                            ".avi",
                            ".flv",
                            ".txt",
                            ".swf",
                            ".wma",
                            ".wav",
                            ".ogg",
                            ".aac",
                        };
                        var datArray = dataObj as string[];
                        var lstFiles = new List<string>();
                        var errList = new HashSet<string>();
                        if (datArray != null && datArray.Length > 0)
                        {
                            foreach (string file in datArray)
                            {
                                string ext = IOHelper.Instance.GetExtension(file);
                                // A file with an extension not in the list is skipped and its
                                // lower-cased extension is collected once in errList for the error
                                // message.
                                if (!lstZP.Contains(ext.ToLower()))
                                {
                                    errList.Add(ext.ToLower());
                                    continue;
                                }

                                lstFiles.Add(file);
                            }

                            if (lstFiles.Count > 0)
                            {
                                // The import runs on a background task, so this method returns
                                // before the files are loaded.
                                System.Threading.Tasks.Task.Factory.StartNew(() => { ImportFileHelper.ImportFiles(lstFiles.ToArray()); });

                                // When exactly one media wall is selected, the method returns
                                // without switching to selector mode, leaving the wall selected.
                                if (ServiceRegistry.Selection.Count == 1 &&
                                    (ServiceRegistry.Selection[0] as DesignerItem).SwElement.SwElementType == SWElementType.MediaWall)//如果有墙就替换墙的素材
                                    return true;

                                DesignerMode.ExecuteSelector();
                            }

                            // The method still returns true when every file was rejected, so the
                            // in-memory clipboard is not pasted instead.
                            if (errList.Count > 0)
                            {
                                ShowMessageBox.Show($"此类文件不支持导入({string.Join(",", errList.ToArray())})，建议通过超链接打开文件", ExMessageBoxButton.OK, ExMessageBoxImage.Error);
                            }
                            return true;
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
            }

            // Reached when there is no data, the text is empty, the object is neither text, bitmap
            // nor a non-empty string array, or an exception occurred.
            return false;
        }

        /// <summary>
        /// 生成粘贴节点
        /// </summary>
        /// <param name="dictReplaceID"></param>
        public void CreateItem(Dictionary<Guid, DesignerItem> dictReplaceID)
        {
            // All creations and cloned animations from one paste go into a single history list, so
            // one undo reverses the whole paste.
            List<OperaterParamBase> lstHistoryParam = new List<OperaterParamBase>();

            foreach (var item in dictReplaceID)
            {
                var originalDIItemID = item.Key;
                var diItem = item.Value;

                // Keys are the original element IDs and every clone already has its new ID, so a
                // child whose parent was pasted as well is re-pointed to the parent's copy,
                // whatever the order of the loop.
                if (dictReplaceID.ContainsKey(diItem.SwElement.ParentID))//子节点
                {
                    diItem.SwElement.ParentID = dictReplaceID[diItem.SwElement.ParentID].SwElement.ID;
                }

                ServiceRegistry.DesignerPage.AddDesignerItem(diItem);

                //添加歷史记录-创建图元
                lstHistoryParam.Add(new CreateDeleteItemOperaterParam
                {
                    ID = diItem.SwElement.ID,
                    PageID = ServiceRegistry.DesignerPage.SwPage.Guid,
                    Type = diItem.SwElement.SwElementType,
                    SWElementOld = null,
                    SWElementNew = diItem.SwElement.Clone(false),
                });

                // Animations are looked up by the original element ID and reassigned to the new
                // designer item's ID.
                var lstChangedAnimationHistoryParam = CloneItemAnimation(originalDIItemID, diItem.ID);//复制动画
                if (lstChangedAnimationHistoryParam.Count > 0)
                {
                    lstHistoryParam.AddRange(lstChangedAnimationHistoryParam);
                }

                diItem.OnMoveEnd();
            }

            // Only offset pastes advance the counter; for example the counter goes 1 → 2, so the
            // next paste is shifted by 40 instead of 20.
            if (!ServiceRegistry.Clipboard.PastePoint.HasValue)
            {
                DictClipboardIndex[ServiceRegistry.DesignerPage.SwPage.Guid]++;
            }

            // Layout is updated before the selector decorator is set so that it uses the new
            // items' measured bounds.
            ServiceRegistry.DesignerCanvas.UpdateLayout();
            ServiceRegistry.DesignerCanvas.SetSelectorDecorator(true);

            if (lstHistoryParam.Count > 0)
            {
                ServiceRegistry.HistoryHelper.AddHistory(lstHistoryParam);
            }
        }

        /// <summary>
        /// 复制动画
        /// </summary>
        /// <param name="originalDIItemID"></param>
        /// <param name="newDIID"></param>
        private List<ChangedAnimationOperaterParam> CloneItemAnimation(Guid originalDIItemID, Guid newDIID)
        {
            // Each stored animation is cloned, given the new owner and registered; the history
            // entry holds only the new animation, as an addition.
            List<ChangedAnimationOperaterParam> lstHistoryParam = new List<ChangedAnimationOperaterParam>();

            if (ServiceRegistry.Clipboard.DictAnimation.Keys.Contains(originalDIItemID))
            {
                ServiceRegistry.Clipboard.DictAnimation[originalDIItemID].ForEach(item =>
                {
                    var newItem = item.Clone(true) as ItemAnimation;
                    newItem.OwnerID = newDIID;

                    ServiceRegistry.Animation.AddItemAnimation(newItem);


                    lstHistoryParam.Add(new ChangedAnimationOperaterParam
                    {
                        AnimationNew = newItem.Clone(false) as ItemAnimation,
                    });
                });
            }

            return lstHistoryParam;
        }

        /// <summary>
        ///clone的时候创建
        /// </summary>
        /// <param name="dictReplaceID"></param>
        public void CreateItemByClone(Dictionary<Guid, DesignerItem> dictReplaceID)
        {
            // Each call replaces the previous list. Unlike CreateItem, this path records no
            // history, copies no animations and leaves the paste counter unchanged.
            ServiceRegistry.Clipboard.LstCloneData = new List<DesignerItem>();
            foreach (var item in dictReplaceID)
            {
                var originalDIItemID = item.Key;
                var diItem = item.Value;

                // Same parent re-linking as in CreateItem.
                if (dictReplaceID.ContainsKey(diItem.SwElement.ParentID))//子节点
                {
                    diItem.SwElement.ParentID = dictReplaceID[diItem.SwElement.ParentID].SwElement.ID;
                }

                ServiceRegistry.DesignerPage.AddDesignerItem(diItem);
                ServiceRegistry.Clipboard.LstCloneData.Add(diItem);
            }
        }


    }
}
