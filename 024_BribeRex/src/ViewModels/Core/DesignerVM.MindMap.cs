/*
 * Lets the designer change the style of selected mind-map trees and nodes, attach media, remarks,
 * relation lines and summary nodes to the first selected node, and edit the music list, recording
 * undo history for these changes. Style edits come in Started/Change/End steps that share the
 * lstMapTreeOperaterParam field: a Started handler snapshots the old values, the Change handler
 * applies the new value to every selected tree, and the End handler reads the values back and
 * hands only the changed entries to HistoryHelper. The End handlers read whatever list the last
 * Started call built, so each edit needs its Started call first. Music list edits keep IntIndex as
 * a 1-based position through ReFreshMusicIndex, and each edit records a MusicSourceOperaterParam
 * history entry.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using BribeRex.Common;
using BribeRex.Designer.DesignerItems;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.HistoryCenter.OperaterParameter.Tree;
using TalmeRen.Entity;
using TalmeRen.Entity.Elements.Media;
using TalmeRen.Enumerates;
using TalmeRen.ExMessageBox;
using TalmeRen.FileExplorer;
using TalmeRen.Utilities;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using GlobalVariables = TalmeRen.Entity.GlobalVariables;

namespace BribeRex.ViewModels.Core
{
    /// <summary>
    /// 主容器
    /// </summary>
    public partial class DesignerVM : NotificationObject
    {
        #region SkyElement
        /// <summary>
        /// Completes a tree-style edit. Each entry in lstMapTreeOperaterParam must be a
        /// MapTreeStyleOperaterParam whose OldStyle is already filled. The method reads each tree's
        /// current SwMapTreeStyle into NewStyle and then keeps only the trees whose style changed.
        /// </summary>
        private void MapTreeStyleEndExecuted()
        {
            //设置样式
            foreach (OperaterParamBase temp in lstMapTreeOperaterParam)
            {
                DesignerItem designerItem = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(temp.ID);
                (temp as MapTreeStyleOperaterParam).NewStyle = (designerItem.SwElement as TalmeRen.Entity.Elements.NodeTree.SWMapTree).SwMapTreeStyle;
            }
            // Pairs each entry with its typed cast, so the filter can compare styles while the
            // result list keeps the base-typed entries that AddHistory receives.
            List<OperaterParamBase> lstTempOperaterParam = lstMapTreeOperaterParam.Select((OperaterParamBase operaterParamBase) =>
            {
                return new { operaterParamBase = operaterParamBase, temp = operaterParamBase as MapTreeStyleOperaterParam };
            }).Where(a => a.temp.OldStyle != a.temp.NewStyle).Select(a => a.operaterParamBase).ToList();
            //保存历史
            if (lstTempOperaterParam.Count > 0)
            {
                // All changed trees go into one AddHistory call, so a style change applied to
                // several trees is stored as a single history step.
                ServiceRegistry.HistoryHelper.AddHistory(lstTempOperaterParam);
            }
        }


        /// <summary>
        /// 节点内容（字体、形状）样式修改完成事件
        /// </summary>
        private void ContentStyleChangeExecuted(object obj)
        {
            // The argument is expected as "name=value": part 0 names the content style to set and
            // part 1 is its value, and both are passed to every selected tree.
            string[] strParamArrays = obj.ToString().Split('=');
            //修改样式
            foreach (TreeBaseItem treebaseitem in ServiceRegistry.Selection.OfType<TreeBaseItem>())
            {
                treebaseitem.TreeBase.SetContentStyle(strParamArrays[0], strParamArrays[1]);
            }
        }
        /// <summary>
        /// 记录修改思维导图节点颜色属性的数据
        /// </summary>
        private void NodeContentStyleStartedExecuted()
        {
            // Replaces any earlier snapshot. The End handler compares against this list, so it
            // must be built before the colours change.
            lstMapTreeOperaterParam = new List<OperaterParamBase>();
            //保存开始的节点信息
            foreach (TreeBaseItem treebaseitem in ServiceRegistry.Selection.OfType<TreeBaseItem>())
            {
                // One entry per selected node, not per tree. Each entry keeps the owning tree ID
                // and the node ID so the End handler can find the node again.
                foreach (TalmeRen.Tree.NodeBase item in treebaseitem.Selection)
                {
                    NodeContentStyleOperaterParam mapTreeParam = new NodeContentStyleOperaterParam()
                    {
                        ID = treebaseitem.SwElement.ID,
                        NodeID = item.SwMapTreeNode.ID,
                        Direction = item.SwMapTreeNode.SwDirection,
                        OldFillColor = item.SwMapTreeNode.StrFillColor,
                        OldStrokeColor = item.SwMapTreeNode.StrStrokeColor
                    };
                    lstMapTreeOperaterParam.Add(mapTreeParam);
                }
            }
        }
        /// <summary>
        /// 节点内容（字体、形状）样式修改完成事件
        /// </summary>
        private void NodeContentStyleEndExecuted()
        {
            // Tree IDs already handled. A tree with several selected nodes has several entries,
            // and without this set its selection would be walked once per entry.
            List<Guid> lstID = new List<Guid>();

            foreach (var item in lstMapTreeOperaterParam)
            {
                if (!lstID.Contains(item.ID))
                {
                    lstID.Add(item.ID);
                    // Reads the current selection of the tree at End time. A snapshot node that is
                    // no longer selected keeps null New colours, which then differ from its old
                    // colours.
                    foreach (var nodeItem in (ServiceRegistry.DesignerCanvas.GetDesignerItemByID(item.ID) as TreeBaseItem).Selection)
                    {
                        // Finds the matching snapshot entry by node ID across all trees. A node
                        // that was not selected at Started has no entry and is skipped by the null
                        // check.
                        NodeContentStyleOperaterParam mapTreeParam = lstMapTreeOperaterParam.OfType<NodeContentStyleOperaterParam>().FirstOrDefault(o => o.NodeID == nodeItem.SwMapTreeNode.ID);
                        if (mapTreeParam != null)
                        {
                            mapTreeParam.NewFillColor = nodeItem.SwMapTreeNode.StrFillColor;
                            mapTreeParam.NewStrokeColor = nodeItem.SwMapTreeNode.StrStrokeColor;
                        }
                    }
                }
            }
            // Keeps an entry when either its fill colour or its stroke colour differs from the
            // snapshot, so a change to one colour alone is still recorded.
            List<OperaterParamBase> lstTempOperaterParam = lstMapTreeOperaterParam.Select((OperaterParamBase operaterParamBase) =>
            {
                return new { operaterParamBase = operaterParamBase, temp = operaterParamBase as NodeContentStyleOperaterParam };
            }).Where(a => a.temp.NewFillColor != a.temp.OldFillColor || a.temp.NewStrokeColor != a.temp.OldStrokeColor).Select(a => a.operaterParamBase).ToList();
            //保存历史
            if (lstTempOperaterParam.Count > 0)
            {
                ServiceRegistry.HistoryHelper.AddHistory(lstTempOperaterParam);
            }
        }


        /// <summary>
        /// 设置布局样式
        /// </summary>
        private void BranchStyleChangeExecuted(object obj)
        {
            // The argument must be the name of an SWBranchStyle member; Enum.Parse turns that name
            // into the value applied to every selected tree.
            SWBranchStyle style = (SWBranchStyle)Enum.Parse(typeof(SWBranchStyle), obj.ToString());
            foreach (TreeBaseItem item in ServiceRegistry.Selection.OfType<TreeBaseItem>())
            {
                item.TreeBase.SetBranchStyle(style);
            }
        }
        /// <summary>
        /// 记录修改思维导图Branch属性的数据
        /// </summary>
        private void BranchStyleStartedExecuted()
        {
            // Snapshots the current SwBranchStyle of each selected tree, one entry per tree, for
            // BranchStyleEndExecuted to compare against.
            lstMapTreeOperaterParam = new List<OperaterParamBase>();
            //保存开始的节点信息
            foreach (TreeBaseItem item in ServiceRegistry.Selection.OfType<TreeBaseItem>())
            {
                BranchStyleOperaterParam mapTreeParam = new BranchStyleOperaterParam()
                {
                    ID = item.SwElement.ID,
                    OldStyle = ((item.SwElement as TalmeRen.Entity.Elements.NodeTree.SWMapTree).SwBranchStyle),
                };
                lstMapTreeOperaterParam.Add(mapTreeParam);
            }
        }
        /// <summary>
        /// Completes a branch-style edit in the same way as the tree-style handler. It fills
        /// NewStyle from each tree's current SwBranchStyle and records only the trees whose style
        /// differs from OldStyle.
        /// </summary>
        private void BranchStyleEndExecuted()
        {
            //设置样式
            foreach (OperaterParamBase temp in lstMapTreeOperaterParam)
            {
                DesignerItem designerItem = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(temp.ID);
                (temp as BranchStyleOperaterParam).NewStyle = (designerItem.SwElement as TalmeRen.Entity.Elements.NodeTree.SWMapTree).SwBranchStyle;
            }
            List<OperaterParamBase> lstTempOperaterParam = lstMapTreeOperaterParam.Select((OperaterParamBase operaterParamBase) =>
            {
                return new { operaterParamBase = operaterParamBase, temp = operaterParamBase as BranchStyleOperaterParam };
            }).Where(a => a.temp.OldStyle != a.temp.NewStyle).Select(a => a.operaterParamBase).ToList();
            //保存历史
            if (lstTempOperaterParam.Count > 0)
            {
                ServiceRegistry.HistoryHelper.AddHistory(lstTempOperaterParam);
            }
        }

        //添加节点媒体
        private async void AddNodeMediaExecuted()
        {
            // Only the first selected tree and its first selected node receive the media. Without
            // a tree, or with no node selected, the file dialog is not opened.
            var treeItem = ServiceRegistry.Selection.OfType<TreeBaseItem>().FirstOrDefault();
            if (treeItem == null || treeItem.Selection.Count == 0)
            {
                return;
            }

            var fileExplorer = new FileExploreWnd(SWFileType.AddMedia2Node)
            {
                Owner = ServiceRegistry.WinBase
            };

            // Several files can be picked. Each one that maps to a supported media type becomes
            // its own SWMedia.
            fileExplorer.BlIsMultiSelect = true;
            var showRslt = fileExplorer.ShowDialog();
            if (showRslt == false || fileExplorer.ArrayChosedFiles.Length == 0)
            {
                return;
            }

            List<SWMedia> lstMedia = new List<SWMedia>();
            // Copying runs off the calling thread, with a progress indicator around it. The await
            // returns here before the media are added to the node.
            await Task.Factory.StartNew(() =>
            {
                ServiceRegistry.WinBase.OnProgressStarted(this, new TalmeRen.Utilities.ExEventArgs.ProgressHandleEventArgs(AnimationType.AddMediaAsync, "正在导入文件"));
                try
                {
                    foreach (var f in fileExplorer.ArrayChosedFiles)
                    {
                        // Maps the file extension to an element type. Only Image, Video and Music
                        // create a media object; any other type leaves media null and the file is
                        // skipped.
                        SWElementType type = GlobalVariables.SWFileSuffix.ConvertToElementType(GlobalVariables.SWFileSuffix.CheckIfIsSupportImport(TalmeRen.Utilities.IOHelper.Instance.GetExtension(f)));
                        SWMedia media = null;
                        switch (type)
                        {
                            case SWElementType.Image:
                                media = new SWImage();
                                break;
                            case SWElementType.Video:
                                media = new SWVideo();
                                break;
                            case SWElementType.Music:
                                media = new SWMusic();
                                break;
                            default:
                                break;
                        }

                        if (media != null)
                        {
                            // Each imported media object is given a new ID before it is filled in.
                            media.SetANewID(true);
                            media.StrFileName = TalmeRen.Utilities.IOHelper.Instance.GetFileNameWithoutExtension(f);
                            string strExtension = TalmeRen.Utilities.IOHelper.Instance.GetExtension(f);
                            // The copy gets a new GUID as its name and keeps the original
                            // extension, so two chosen files with the same name do not overwrite
                            // each other in the document's imported folder.
                            string destFileFullName = TalmeRen.Utilities.IOHelper.Instance.CombinePath(GlobalVariables.SWAppPath.GetDocumentImportedFolder(ServiceRegistry.SwDocument.StrFolderName), Guid.NewGuid().ToString() + strExtension);

                            //复制文件
                            TalmeRen.Utilities.IOHelper.Instance.CopyFile(f, destFileFullName);
                            //目标文件路径
                            media.StrPath = destFileFullName;
                            // Media are collected in the order the files were chosen and added to
                            // the node together after the task ends.
                            lstMedia.Add(media);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The error is shown and the loop stops. Files copied before the error stay in
                    // lstMedia and are still added to the node.
                    ShowMessageBox.ShowError(ex.ToString(), ex);
                }
                finally
                {
                    // Ends the progress indicator whether the import succeeded or failed.
                    ServiceRegistry.WinBase.OnProgressEnd(this, null);
                }
            });
            if (lstMedia.Count > 0)
            {
                // The node is read from the selection captured before the dialog opened.
                treeItem.Selection[0].AddMedia(lstMedia);
            }
        }
        //为选中节点添加备注
        private void AddNodeRemarkExecuted()
        {
            var treeItem = ServiceRegistry.Selection.OfType<TreeBaseItem>().FirstOrDefault();
            if (treeItem == null || treeItem.Selection.Count == 0)
            {
                return;
            }

            // A remark is added only to the first selected node of the first selected tree.
            var nodeItem = treeItem.Selection[0];
            //如果创建成功
            if (nodeItem.CreateNodeRemark())
            {
                // Moves the new remark to the node's bottom position on the canvas. The position
                // is set only when CreateNodeRemark reports that a remark was created.
                var pt = nodeItem.GetBottomPosition(ServiceRegistry.DesignerCanvas);
                nodeItem.SwMapTreeNode.SwRemark.DblX = pt.X;
                nodeItem.SwMapTreeNode.SwRemark.DblY = pt.Y;
            }
        }

        //节点备注是否显示
        private void SetNodeRemarkStateExecuted(object obj)
        {
            obj.ToBool();
        }
        /// <summary>
        /// 添加关联线
        /// </summary>
        private void AddNodeRelationExecuted()
        {
            var treeItem = ServiceRegistry.Selection.OfType<TreeBaseItem>().FirstOrDefault();
            if (treeItem == null || treeItem.Selection.Count == 0)
            {
                return;
            }
            //选中节点
            var nodeItem = treeItem.Selection[0];
            // Hands the first selected node to the tree, which draws a relation line from it.
            treeItem.TreeBase.DrawNodeRelation(nodeItem);
        }


        /// <summary>
        /// 添加摘要节点
        /// </summary>
        private void AddSummaryNodeExecuted()
        {
            var treeItem = ServiceRegistry.Selection.OfType<TreeBaseItem>().FirstOrDefault();
            if (treeItem == null || treeItem.Selection.Count == 0)
            {
                return;
            }
            // The precondition is checked here, but AddSummaryNode itself decides which nodes the
            // summary covers.
            treeItem.TreeBase.AddSummaryNode();
        }


        /// <summary>
        /// 逐步显示
        /// </summary>
        void ShowNodeStepByStepExecuted()
        {
            foreach (TreeBaseItem item in ServiceRegistry.Selection.OfType<TreeBaseItem>())
            {
                // The mode is set on every selected tree, not just the first.
                item.TreeBase.SwMapTree.SwExpandMode = SWExpandMode.ShowStepByStep;
            }
        }
        /// <summary>
        /// 一路显示
        /// </summary>
        void ShowNodeOneByOneExecuted()
        {

            foreach (TreeBaseItem item in ServiceRegistry.Selection.OfType<TreeBaseItem>())
            {
                item.TreeBase.SwMapTree.SwExpandMode = SWExpandMode.ShowOneByOne;
            }
        }
        /// <summary>
        /// 节点上移
        /// </summary>
        void NodeMoveUpExecuted()
        {
            var treeItem = ServiceRegistry.Selection.OfType<TreeBaseItem>().FirstOrDefault();
            // Does nothing when no tree is selected; only the first selected tree is moved.
            treeItem?.TreeBase.NodeMoveUp();
        }
        /// <summary>
        /// 节点下移
        /// </summary>
        void NodeMoveDownExecuted()
        {
            var treeItem = ServiceRegistry.Selection.OfType<TreeBaseItem>().FirstOrDefault();
            treeItem?.TreeBase.NodeMoveDown();
        }


        /// <summary>
        /// 添加音乐来源
        /// </summary>
        public DelegateCommand AddMusicSourceCommand { get; set; }
        /// <summary>
        /// 删除音乐
        /// </summary>
        public DelegateCommand<object> DeleteMusicCommand { get; set; }
        /// <summary>
        /// 音乐列表配置元素
        /// </summary>
        public SWMusicList MusicListSwElement
        {
            // Backing field for the music list shown on the options tab.
            get { return musiclistSwElement; }
            // Raising the change notification lets the bound tab pick up a new list element.
            set
            {
                musiclistSwElement = value;
                RaisePropertyChanged("MusicListSwElement");
            }
        }

        /// <summary>
        /// 设置音乐列表配置选项卡元素
        /// </summary>
        /// <param name="swElement"></param>
        public void SetMusicListOptionElement(SWMusicList swElement)
        {
            MusicListSwElement = swElement;
        }
        /// <summary>
        /// 替换musicListElement.Music中的元素
        /// </summary>
        /// <param name="target">替换元素位置处</param>
        /// <param name="source">替换元素内容</param>
        public void ReplaceMusicElement(SWMusic target, SWMusic source)
        {
            // Both indexes are read before the list changes. They drive the move and are also
            // stored in the history entry.
            var sourceIndex = musiclistSwElement.LstSwMusic.IndexOf(source);
            var targetIndex = musiclistSwElement.LstSwMusic.IndexOf(target);

            // Moves source to the position target held. With [A,B,C,D], source B (1) and target D
            // (3): insert at 4 gives [A,B,C,D,B], and removing the first B gives [A,C,D,B], so B
            // ends at index 3. With source D and target B (1): remove D, then insert at 1, giving
            // [A,D,B,C]. When moving forward the insert comes first because the insert index is
            // counted before the removal.
            if (sourceIndex < targetIndex)
            {
                MusicListSwElement.LstSwMusic.Insert(targetIndex + 1, source);
                MusicListSwElement.LstSwMusic.Remove(source);
            }
            else
            {
                MusicListSwElement.LstSwMusic.Remove(source);
                MusicListSwElement.LstSwMusic.Insert(targetIndex, source);
            }

            // The move shifts positions, so every IntIndex is renumbered from 1.
            ReFreshMusicIndex();
            //记录历史-替换音乐
            MusicSourceOperaterParam musicSourceHistory = new MusicSourceOperaterParam()
            {
                ID = musiclistSwElement.ID,
                Type = SWElementType.Music,
                Action = SWOperationAction.ContentEditing,
                oldName = source.StrFileName,
                oldLocation = sourceIndex,
                oldPath = source.StrPath,
                newLocation = targetIndex,
                newPath = target.StrPath
            };
            // The entry records the old name, path and position of the moved file, and target's
            // path with the new position.
            ServiceRegistry.HistoryHelper.AddHistory(musicSourceHistory);
        }

        /// <summary>
        /// Removes one music file from the list. If it is the file currently selected, playback is
        /// stopped and the selection cleared first, then a history entry is recorded and the list
        /// renumbered.
        /// </summary>
        private void DeleteMusicExecuted(object obj)
        {
            // Matching is by file name, so a different entry with the same file name as the
            // selected one also stops playback.
            var music = obj as SWMusic;
            //删除音乐
            if (MusicListSwElement.SelectedSwMusic != null && MusicListSwElement.SelectedSwMusic.StrFileName == music.StrFileName)
            {
                //停止当前音乐
                var optionMusicList = ServiceRegistry.Selection.OfType<MusicListItem>().FirstOrDefault();
                if (optionMusicList != null)
                {
                    optionMusicList.StopMedia();
                    MusicListSwElement.SelectedSwMusic = null;
                }
            }
            //记录历史-删除音乐
            var locationIndex = MusicListSwElement.LstSwMusic.IndexOf(music);

            MusicSourceOperaterParam delMusicSourceHistory = new MusicSourceOperaterParam()
            {
                ID = musiclistSwElement.ID,
                Type = SWElementType.Music,
                Action = SWOperationAction.ContentEditing,
                oldName = music.StrFileName,
                oldLocation = locationIndex,
                oldPath = music.StrPath
            };
            ServiceRegistry.HistoryHelper.AddHistory(delMusicSourceHistory);
            MusicListSwElement.LstSwMusic.Remove(music);
            ReFreshMusicIndex();
        }
      
        /// <summary>
        /// Opens a multi-select music file dialog and appends each chosen file to the list. The
        /// dialog's second argument is false in Student startup mode and true otherwise.
        /// </summary>
        private void AddMusicSourceExecuted()
        {
            //播放音乐单个
            FileExploreWnd wnd = new FileExploreWnd(SWFileType.Music, StartupManager.Instance.Mode == AppStartupMode.Student ? false : true)
            {
                Owner = ServiceRegistry.WinBase,
                BlIsMultiSelect = true
            };
            var showRslt = wnd.ShowDialog();
            // Cancelling the dialog or choosing no file leaves the list unchanged.
            if (showRslt == false || wnd.ArrayChosedFiles.Length == 0) return;
            // Every chosen file is added, in the order it was chosen.
            foreach (string url in wnd.ArrayChosedFiles)
            {
                SWMusic musicElement = new SWMusic();
                musicElement.StrPath = url;
                musicElement.StrFileName = TalmeRen.Utilities.IOHelper.Instance.GetFileName(url);
                musicElement.LstLocation = new ObservableCollection<double>();
                // IntIndex is the 1-based position the file will take. With 3 files already listed
                // the new one gets 4 and is added at index 3.
                musicElement.IntIndex = MusicListSwElement.LstSwMusic.Count + 1;
                MusicListSwElement.LstSwMusic.Add(musicElement);
                //记录历史-添加音乐
                var locationIndex = MusicListSwElement.LstSwMusic.IndexOf(musicElement);

                // Each added file gets its own history entry holding its name, path and position.
                MusicSourceOperaterParam addMusicSourceHistory = new MusicSourceOperaterParam()
                {
                    ID = musiclistSwElement.ID,
                    Type = SWElementType.Music,
                    Action = SWOperationAction.ContentEditing,
                    newName = musicElement.StrFileName,
                    newLocation = locationIndex,
                    newPath = url
                };
                ServiceRegistry.HistoryHelper.AddHistory(addMusicSourceHistory);
            }
        }
        /// <summary>
        /// Renumbers every music entry by its list position, starting at 1. After the second of
        /// three files is removed, the remaining two become 1 and 2.
        /// </summary>
        private void ReFreshMusicIndex()
        {
            for (int i = 0; i < MusicListSwElement.LstSwMusic.Count; i++)
            {
                MusicListSwElement.LstSwMusic[i].IntIndex = i + 1;
            }
        }
        #endregion
    }
}
