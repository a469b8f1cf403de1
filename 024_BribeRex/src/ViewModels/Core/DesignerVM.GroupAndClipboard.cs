/*
 * Handles grouping, ungrouping, locking, deleting, cloning, clipboard and image-export commands
 * for the items in ServiceRegistry.Selection. Handlers change items through
 * ServiceRegistry.DesignerPage and DesignerCanvas. Group, ungroup and lock also record undo data
 * through HistoryHelper, merged with the animation parameters that the Animation service returns.
 * The *_Enabled and *CanExecuted predicates decide when each command may run. RefreshCanExecute
 * makes bound buttons query those predicates again. Grouping packs the selected items into one run
 * of z-indices with a slot reserved for the new group; ungrouping records its history before the
 * group item is removed.
 */
using BribeRex.Common;
using BribeRex.Designer.DesignerItems;
using BribeRex.Designer.DesignerItems.Game;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.HistoryCenter.OperaterParameter.Animations;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using TalmeRen.Utilities;
using TalmeRen.ExMessageBox;
using TalmeRen.Enumerates;

namespace BribeRex.ViewModels.Core
{
	public partial class DesignerVM : NotificationObject
	{
		#region 组合与加解锁

		/// <summary>
		/// Raises CanExecuteChanged on the group, ungroup, lock, unlock and set-link commands so
		/// that their buttons check their predicates again; LockExecuted calls it after changing
		/// lock flags.
		/// </summary>
		public void RefreshCanExecute()
		{
			//Refresh Group Command
			this.RefreshGroupCommand();

			//Refresh Lock Command
			this.RefreshLockCommand();

			this.SetLinkCommand.RaiseCanExecuteChanged();
		}

		/// <summary>
		/// 刷新组合布局按钮
		/// </summary>
		private void RefreshGroupCommand()
		{
			this.GroupCommand.RaiseCanExecuteChanged();
			this.UngroupCommand.RaiseCanExecuteChanged();
		}

		/// <summary>
		/// 刷新加解锁命令
		/// </summary>
		private void RefreshLockCommand()
		{
			this.LockCommand.RaiseCanExecuteChanged();
			this.UnlockCommand.RaiseCanExecuteChanged();
		}
		#endregion
		#region 剪切复制粘贴克隆导出删除文本编辑器

		/// <summary>
		/// 导出
		/// </summary>
		/// <param name="isToDesktopOrMyCollection"></param>
		private void ExportUIToImage(bool isToDesktopOrMyCollection)
		{
			try
			{
				string basepath = "";
				if (isToDesktopOrMyCollection)
				{
					basepath = System.Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + "//白板导出//";
				}
				else
				{
					basepath = TalmeRen.Entity.GlobalVariables.SWAppPath.MyCollection + "//";
				}
				// The folder is created before any file is written; a failure here or in any save
				// falls through to the catch, which shows the exception text.
				IOHelper.Instance.CreateDir(basepath);
				int i = 0;
				foreach (DesignerItem item in ServiceRegistry.Selection)
				{
					int width = (int)item.ActualWidth;
					int height = (int)item.ActualHeight;
					// The name is the current time to the second (12-hour hour field) plus a
					// running counter, so items saved within the same second still differ, e.g.
					// "..._0.png" and "..._1.png".
					string filepath = basepath + DateTime.Now.ToString("yyyy_MM_dd hh_mm_ss_") + i++ + ".png";
					ImageHelper.Instance.SaveVisualToImage(item.Content as UIElement, width, height, filepath, ImageHelper.ImageFormat.PNG);
					// Sits inside the loop, so one message box appears for each exported item.
					ShowMessageBox.Show("图片导出成功!");
				}
			}
			catch (Exception ex)
			{
				ShowMessageBox.ShowError(ex.ToString(), ex);
			}
		}

		/// <summary>
		/// 剪切
		/// </summary>
		private void CutExecuted()
		{
			ServiceRegistry.Clipboard.Cut();
		}

		/// <summary>
		/// 复制
		/// </summary>
		private void CopyExecuted()
		{
			ServiceRegistry.Clipboard.Copy();
		}

		/// <summary>
		/// 粘贴
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062", Justification = "ApplicationCommands.Paste 的特殊处理")]
		private void PasteExecuted()
		{
			ServiceRegistry.Clipboard.Paste();
		}

		/// <summary>
		/// 用键盘发起的粘贴不以鼠标作参考点。
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062", Justification = "ApplicationCommands.Paste 的特殊处理")]
		private void PasteByKeyboardExecuted()
		{
			// Setting the point to null before Paste is the only difference from PasteExecuted,
			// which leaves PastePoint unchanged.
			ServiceRegistry.Clipboard.PastePoint = null;
			ServiceRegistry.Clipboard.Paste();            
		}

		/// <summary>
		/// 删除
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062", Justification = "ApplicationCommands.Delete 的特殊处理")]
		private void DeleteExecuted()
		{
			try
			{
				// Two single-selection cases delete only part of an item: a tree item with a
				// selected non-root subtree loses just that subtree, and a line segment with a
				// selected sub-line loses just that sub-line. Every other selection is deleted as
				// a whole.
				if (ServiceRegistry.Selection.Count == 1)
				{
					var item = ServiceRegistry.Selection[0] as TreeBaseItem;
					if (item != null)
					{
						if (!item.IsSelectedRootNode() && item.AllSelection.Count > 0)
						{
							//删除子节点子树
							item.TreeBase.RemoveSelection();
							// Returning here skips the whole-selection delete, but the finally
							// block below still runs.
							return;
						}
					}
					else
					{
						var line = ServiceRegistry.Selection[0] as LineSegmentItem;
						if (line != null && line.IsSelectSubLine)
						{
							line.DeleteSelectedSubLine();
							return;
						}
					}
				}
				ServiceRegistry.DesignerPage.DeleteCurrentSelection();
			}
			finally
			{
				// Runs on every path, including early returns and exceptions, so the selection is
				// always cleared and the selection-changed notification is raised.
				ServiceRegistry.SelectionService.ClearAndCallSelectionChanged();
			}
		}

		/// <summary>
		/// 克隆 - group类型元素递归克隆
		/// </summary>
		/// <param name="groupItem"></param>
		/// <param name="lstGroupContent"></param>
		private DesignerItem CloneGroup(DesignerItem groupItem, List<DesignerItem> lstGroupContent, double offset = 0)
		{
			// Adds the group's clone at the original rectangle shifted by offset, then clones each
			// child. Child groups recurse with their own canvas children in z-order and a fixed
			// offset of 15. A top-level call with offset 0 puts the outer clone exactly over the
			// original, while every item inside a nested group, at any depth, lands 15 units right
			// and down.
			var groupClone = groupItem.Clone();
			ServiceRegistry.DesignerPage.AddItemByRect(groupClone, new Rect(groupClone.SwElement.DblX + offset, groupClone.SwElement.DblY + offset , groupClone.SwElement.DblWidth, groupClone.SwElement.DblHeight));

			foreach (var currentItem in lstGroupContent)
			{
				if (currentItem.IsGroup)
				{
					var childs = ServiceRegistry.DesignerCanvas.Children.OfType<DesignerItem>().Where(item => item.ParentID == currentItem.ID).OrderBy(item => Panel.GetZIndex(item)).ToList();
					var cloneChild = CloneGroup(currentItem, childs, 15);
					// The nested clone is re-parented only after the recursive call has added it,
					// so it links to the new outer clone.
					cloneChild.ParentID = groupClone.ID;
				}
				else
				{
					var cloneChild = currentItem.Clone();
					cloneChild.ParentID = groupClone.ID;
					ServiceRegistry.DesignerPage.AddItemByRect(cloneChild, new Rect(cloneChild.SwElement.DblX + offset, cloneChild.SwElement.DblY + offset, cloneChild.SwElement.DblWidth, cloneChild.SwElement.DblHeight));
				}
			}

			return groupClone;
		}

		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062", Justification = "ApplicationCommands.Delete 的特殊处理")]
		private void CloneExecuted(SelectorViewToolsVM selToolVM)
		{
			var list = ServiceRegistry.Selection.OfType<DesignerItem>().Where(i => i.CanCopy).ToList();
			if (list.Count > 0)
			{
				// Each copyable item gets the value the toggle is about to take: if
				// selToolVM.IsClone is false, the items become true, and then the tool flips to
				// true as well.
				list.ForEach(item => item.SwElement.IsClone = !selToolVM.IsClone);
			}

			selToolVM.IsClone = !selToolVM.IsClone;
		}

		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062", Justification = "ApplicationCommands.Delete 的特殊处理")]
		private void ExportToDesktopExecuted()
		{
			ExportUIToImage(true);
		}
		#endregion
		#region 编组
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062", Justification = "ApplicationCommands.Delete 的特殊处理")]
		private void GroupExecuted()
		{
			// The group is built and selected first so that its ID exists for the history record.
			var selItem = GroupSelectedItems();
			ServiceRegistry.SelectionService.SelectItem(selItem);

			var lstHistory = new List<OperaterParamBase>();
			GroupOperaterParam groupParam = new GroupOperaterParam();
			groupParam.Type = SWElementType.GroupItem;
			groupParam.ID = selItem.ID;
			groupParam.LstNewChildID = new List<Guid>();

			// Reads the children back from the selection as it stands after SelectItem, in
			// z-order, to build the group's child list.
			ServiceRegistry.Selection.OfType<DesignerItem>().Where(item => item.ParentID == selItem.ID).OrderBy(item => Panel.GetZIndex(item)).ToList().ForEach(o =>
			{
				groupParam.LstNewChildID.Add(o.ID);
			});

			lstHistory.Add(groupParam);

			//更新动画状态信息
			var lstAnimaionParam = ServiceRegistry.Animation.RemoveAnimationByOwner(groupParam.LstNewChildID);
			if (lstAnimaionParam != null)
			{
				lstHistory.AddRange(lstAnimaionParam);
			}

			ServiceRegistry.HistoryHelper.AddHistory(lstHistory);
		}

		/// <summary>
		/// 组合选择元素
		/// </summary>
		public static GroupsItem GroupSelectedItems()
		{
			//选择对象
			var lstItems = ServiceRegistry.Selection.OfType<DesignerItem>().Where(item => item.ParentID == Guid.Empty && item.SwElement.SwElementType != TalmeRen.Enumerates.SWElementType.LineSegment).OrderBy(item => Panel.GetZIndex(item));

			//选择区域
			var rect = ServiceRegistry.DesignerCanvas.GetBoundingRectangle(lstItems);

			//创建组合图元
			var groupItem = DesignerItem.CreateDesignerItemByType(SWElementType.GroupItem) as GroupsItem;
			groupItem.IsGroup = true;
			groupItem.Width = rect.Width;
			groupItem.Height = rect.Height;
			Canvas.SetLeft(groupItem, rect.Left);
			Canvas.SetTop(groupItem, rect.Top);

			// Precondition: there is at least one candidate, or ElementAt(-1) throws.
			// Group_Enabled ensures this by requiring two or more top-level items and forbidding
			// line segments.
			var itemTopZIndex = Panel.GetZIndex(lstItems.ElementAt(lstItems.Count() - 1));

			var index = 0;
			var length = 0;

			//给所有的元素从底往上排序
			var lstAllItems = ServiceRegistry.DesignerCanvas.Children.OfType<DesignerItem>().Where(child =>!child.SwElement.IsLock).OrderBy(child => Panel.GetZIndex(child));
			// Renumbers unlocked items from bottom to top. Unselected items keep their order. At
			// the topmost selected item, all selected items are packed together and one slot is
			// reserved after them. Example with A0, S1 1, B2, S2 3, C4, where S1 and S2 are
			// selected: A→0, B→1, S1→2, S2→3, length=4, C→5. Locked items keep their IntZIndex.
			foreach (var item in lstAllItems)
			{
				if (lstItems.Contains(item))
				{
					if (Panel.GetZIndex(item) == itemTopZIndex)
					{
						foreach (var selectedItem in lstItems)
						{
							selectedItem.SwElement.IntZIndex = index++;
						}
						length = index++;
					}
				}
				else
				{
					item.SwElement.IntZIndex = index++;
				}
			}

			//给子元素更新AllowRotate和AllowResize属性
			bool allowRotate = true;
			foreach (var item in lstItems)
			{
				if (item.CanRotateItem == false)
				{
					allowRotate = false;
					break;
				}
			}
			groupItem.AllowRotate = allowRotate;

			bool allowResize = true;
			foreach (var item in lstItems)
			{
				if (item.CanResizeItem == false)
				{
					allowResize = false;
					break;
				}
			}
			groupItem.AllowResize = allowResize;
			//给子元素设置父元素
			foreach (DesignerItem item in lstItems)
			{
				item.ParentID = groupItem.ID;
				item.AllowRotate = allowRotate;
				item.AllowResize = allowResize;
			}

			ServiceRegistry.DesignerPage.AddDesignerItem(groupItem);

			// Assigned after the group is added, using the slot reserved during renumbering (4 in
			// the example above).
			groupItem.SwElement.IntZIndex = length;

			return groupItem;
		}

		/// <summary>
		/// 执行 编组指令的条件
		/// </summary>
		/// <returns></returns>
		public bool Group_Enabled()
		{
			if (ServiceRegistry.DesignerPage == null)
			{
				return false;
			}
			// Needs more than one top-level item. A single locked, tree, table, node-remark,
			// line-segment or game item in the selection disables the command.
			int count = ServiceRegistry.Selection.OfType<DesignerItem>().Where(item => item.ParentID == Guid.Empty).Count();
			int count_forbid = ServiceRegistry.Selection.OfType<DesignerItem>().Where(item => (item.SwElement.IsLock || item is TreeBaseItem || item is TableItem || item is NodeRemarkItem || item is LineSegmentItem || item is GameItem)).Count();
			return count > 1 && count_forbid == 0;
		}

		public bool HiddenInTeachingCanExecuted()
		{
			// Enabled only when every selected designer item is still visible in teaching; a null
			// or empty selection gives false.
			if (ServiceRegistry.Selection != null && ServiceRegistry.Selection.Any())
			{
				return ServiceRegistry.Selection.OfType<DesignerItem>().All(i => !i.SwElement.IsHiddenInTeaching);
			}
			return false;
		}

		public bool UnHiddenInTeachingCanExecuted()
		{
			if (ServiceRegistry.Selection != null && ServiceRegistry.Selection.Any())
			{
				// The mirror of the check above: every selected designer item must already be
				// hidden in teaching.
				return ServiceRegistry.Selection.OfType<DesignerItem>().All(i => i.SwElement.IsHiddenInTeaching);
			}
			return false;
		}
		#endregion
		#region 解组

		/// <summary>
		/// 取消组合
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062", Justification = "ApplicationCommands.Delete 的特殊处理")]
		private void UngroupExecuted()
		{
			// History is built before UnGroupSelectedItems runs, because afterwards the children
			// no longer carry the group's ID and the group item is gone.
			List<OperaterParamBase> lstHistory = new List<OperaterParamBase>();

			var groupRoots = ServiceRegistry.Selection.OfType<DesignerItem>().Where(item => item.IsGroup == true && item.ParentID == Guid.Empty).ToArray();
			var lstGroupRootID = new List<Guid>();

			foreach (var groupRoot in groupRoots)
			{
				// The child IDs come from the selection, while UnGroupByItem detaches children
				// found on the canvas.
				var childrenItem = ServiceRegistry.Selection.OfType<DesignerItem>().Where(child => child.ParentID == groupRoot.ID);
				//处理历史记录变量
				UnGroupOperaterParam param = new UnGroupOperaterParam();
				param.ID = groupRoot.ID;
				param.Type = SWElementType.GroupItem;
				param.LstOldChildID = new List<Guid>();
				childrenItem.ToList().ForEach(o =>
				{
					param.LstOldChildID.Add(o.ID);
				});
				lstGroupRootID.Add(groupRoot.ID);

				lstHistory.Add(param);
			}

			//去掉动画中混合的组元素
			var lstAnimaionParam = ServiceRegistry.Animation.RemoveAnimationByOwner(lstGroupRootID);
			if (lstAnimaionParam != null)
			{
				lstHistory.AddRange(lstAnimaionParam);
			}

			//更新其他动画状态信息
			var lstAnimaionParam1 = ServiceRegistry.Animation.UpdateAnimationByTargetRemoved(lstGroupRootID);
			if (lstAnimaionParam1 != null)
			{
				lstHistory.AddRange(lstAnimaionParam1);
			}

			ServiceRegistry.HistoryHelper.AddHistory(lstHistory);

			UnGroupSelectedItems();
		}

		public static void UnGroupSelectedItems()
		{
			foreach (var item in ServiceRegistry.Selection.OfType<DesignerItem>().Where(item => item.IsGroup == true && item.ParentID == Guid.Empty).ToArray())
			{
				UnGroupByItem(item);
			}
		}

		public static void UnGroupByItem(DesignerItem groupsItem)
		{
			if (null == groupsItem)
			{
				return;
			}
			var group = groupsItem;
			// Clears ParentID on every canvas item that points at this group. Leaf children get
			// back their own rotate and resize abilities, which grouping had overridden. Nested
			// groups keep their settings.
			foreach (var child in ServiceRegistry.DesignerCanvas.Children.OfType<DesignerItem>().Where(child => child.ParentID == group.ID))
			{
				child.ParentID = Guid.Empty;
				if (!child.IsGroup)
				{
					child.AllowRotate = child.CanRotateItem;
					child.AllowResize = child.CanResizeItem;
				}
			}
			ServiceRegistry.DesignerPage.RemoveDesignerItem(groupsItem, true);
		}

		/// <summary>
		/// 执行 取消编组指令的条件
		/// </summary>
		/// <returns></returns>
		public bool Ungroup_Enabled()
		{
			if (ServiceRegistry.DesignerPage == null)
			{
				return false;
			}
			// Needs at least one selected top-level group, with the same forbidden kinds as
			// Group_Enabled.
			int count = ServiceRegistry.Selection.OfType<DesignerItem>().Where(item => item.IsGroup == true && item.ParentID == Guid.Empty).Count();
			int count_forbid = ServiceRegistry.Selection.OfType<DesignerItem>().Where(item =>(item.SwElement.IsLock || item is TreeBaseItem || item is TableItem || item is NodeRemarkItem || item is LineSegmentItem || item is GameItem)).Count();
			return count > 0 && count_forbid == 0;
		}
		#endregion
		#region 加解锁
		private void LockExecuted()
		{
			// Game items are never locked.
			var lstAll = ServiceRegistry.Selection.OfType<DesignerItem>().Where(p => !(p is GameItem)).Select(item => item);

			//历史前
			OpacityLayerLockHistoryStarted(lstAll.ToList());
			//循环加锁
			foreach (var item in lstAll)
			{
				item.SwElement.IsLock = true;
			}
			//历史后
			OpacityLayerLockHistoryEnd();

			RefreshCanExecute();
			//如果选择的元素都是加锁元素，不允许笔迹等添加功能。
			CanOperateUnderLockSate = !ServiceRegistry.Selection.All(p => ((p as DesignerItem).SwElement.IsLock));
		}

		private bool Lock_Enabled()
		{
			if (ServiceRegistry.DesignerPage == null)
			{
				return false;
			}

			var countnolock = ServiceRegistry.Selection.OfType<DesignerItem>().Where(item => !item.SwElement.IsLock);
			var countforbid = ServiceRegistry.Selection.OfType<DesignerItem>().Where(item =>  item is TreeBaseItem  || item is NodeRemarkItem).Count();
			var countHasGameItem = ServiceRegistry.Selection.Any(p => p is GameItem);

			// Enabled when at least one selected item is unlocked, with no tree or node-remark
			// items and no game item; tables and line segments do not block locking, unlike
			// grouping.
			return countnolock.Count() > 0 && countforbid == 0 && !countHasGameItem;
		}
		#endregion
	}
}
