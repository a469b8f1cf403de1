/*
 * Implements the designer's layer-order check, the six align commands, select-all,
 * save-to-favorites, the mask and shade commands, and hyperlink opening for the designer view
 * model. Every align command follows one pattern: it recreates the shared lstOperaterParam list
 * and keeps only unlocked top-level items (ParentID of Guid.Empty). It computes a reference line
 * from the selection, or from the canvas when only one item qualifies, then moves each item or
 * group onto that line. SetGroupPosition shifts a group and its selected descendants by one
 * offset, and AddAlignHistory records each changed position. The collected entries reach the
 * history helper in one AddHistory call, and only if something moved.
 */
using BribeRex.Common;
using BribeRex.Designer.DesignerItems;
using BribeRex.HistoryCenter.OperaterParameter;
using TalmeRen.Enumerates;
using TalmeRen.ExMessageBox;
using TalmeRen.Interface;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace BribeRex.ViewModels.Core
{
    public partial class DesignerVM
    {
        #region 上移一层,下移一层,置于最顶层,置于最低层

        /// <summary>
        /// Decides whether send-to-back can run. It returns false when no designer page is open,
        /// when nothing is selected, or when the lowest selected item already sits at the page's
        /// current minimum level, and true otherwise.
        /// </summary>
        private bool SendToBack_Enable()
        {
            if (ServiceRegistry.DesignerPage == null) return false;
            var swMinLevel = ServiceRegistry.DesignerPage.SwPage.LstSwElement.GetCurrentMinLevel();
            // Sorting by the WPF ZIndex in descending order puts the lowest-stacked selected
            // element last, and that element is the one checked against the minimum level below.
            var list = ServiceRegistry.Selection.OrderByDescending(item =>
            {
                return Panel.GetZIndex(item as UIElement);
            }).Select(item => item as UIElement).ToList();
            // Only the last element matters: if even the bottom-most selected item is above the
            // minimum, it can still go lower. The test reads the element model's IntZIndex, not
            // the Panel ZIndex used for sorting.
            if (list.Count == 0 || ((list[list.Count - 1] as DesignerItem).SwElement.IntZIndex) == swMinLevel)
                return false;
            return true;
        }
        #endregion

        			#region 影响布局命令

        			/// <summary>
        			/// Aligns the selected unlocked top-level items to the topmost Y. With two or
        			/// more qualifying items, minY becomes the smallest DblY. With one item, minY
        			/// stays 0, so the item moves to the canvas's top edge.
        			/// </summary>
        			void AlignTopExecuted()
        			{
        				// The shared list must be recreated before any AddAlignHistory call, so
        				// that each command pushes only its own moves.
        				lstOperaterParam = new List<OperaterParamBase>();
        				var minY = 0.0;
        
        				//获取顶层item，非组合组件

                        var selection = ServiceRegistry.Selection.Where(grpContent => (((DesignerItem) grpContent).ParentID == Guid.Empty) && !((DesignerItem) grpContent).SwElement.IsLock);

        				//根据条件获取最顶部
        				if (selection.Count() > 1)
        				{
        					// The minimum is read from the whole selection, not the filtered set,
        					// so group children and locked items in the selection can also set the
        					// line. Example: DblY values 40, 15 and 70 give a minY of 15.
        					minY = ServiceRegistry.Selection.Select(grpContent =>
                               ((DesignerItem) grpContent).SwElement.DblY).Min();
        				}
        
        
        				// selection is a lazy query, so it is evaluated again here against the
        				// current selection.
        				foreach (var grpcontent in selection)
        				{
        					var gContent = grpcontent as DesignerItem;
        
        					if (!gContent.SwElement.IsLock)
        					{
        						//分两种情况,啦组合和非组合的组件
        						if (gContent.IsGroup)//是组件
        						{
        							// A group is shifted by its distance to the line, not placed
        							// directly, so its children keep their relative positions. For
        							// example, a group at Y 40 with minY 15 moves by -25.
        							var offsetY = minY - gContent.SwElement.DblY;
        							SetGroupPosition(gContent, 0, offsetY);
        						}
        						else
        						{
        							//非组件
        							//获取顶部相对离左边的Y
        							Point oldPoint = new Point(gContent.SwElement.DblX, gContent.SwElement.DblY);
        							// The old point is captured before SetTopAlignment changes the
        							// element, and the new point is read after it, so the history
        							// entry holds both positions.
        							gContent.SetTopAlignment(minY);
        							AddAlignHistory(gContent.ID, gContent.SwElement.SwElementType, oldPoint, new Point(gContent.SwElement.DblX, gContent.SwElement.DblY));
        						}
        					}
        				}
        
        				// Nothing is pushed when every item was already aligned, because
        				// AddAlignHistory drops unchanged positions.
        				if (lstOperaterParam.Count > 0)
        					ServiceRegistry.HistoryHelper.AddHistory(lstOperaterParam);
        			}
        
        			/// <summary>
        			/// Aligns the vertical midpoints of the qualifying items on one horizontal
        			/// line. That line is the middle of their combined vertical extent, or half the
        			/// canvas height when only one item qualifies.
        			/// </summary>
        			void AlignVerticalCentersExecuted()
        			{
        				lstOperaterParam = new List<OperaterParamBase>();
        				var horizontalCenter = 0.0;
        				var selection = ServiceRegistry.Selection.Where(grpContent => (((DesignerItem) grpContent).ParentID == Guid.Empty) && !((DesignerItem) grpContent).SwElement.IsLock);
        
        				//垂直中分线
        				if (selection.Count() > 1)
        				{
        					// minY starts at double.MaxValue so the first item always replaces it.
        					// maxY starts at 0, so the computed bottom never falls below 0.
        					var minY = double.MaxValue;
        					var maxY = 0.0;
        
        					foreach (var grpcontent in selection)
        					{
        						var gContent = grpcontent as DesignerItem;
        						if (!gContent.SwElement.IsLock)
        						{
        							if (gContent.SwElement.DblY < minY)
        							{
        								minY = gContent.SwElement.DblY;
        							}
        
        							if ((gContent.SwElement.DblY + gContent.SwElement.DblHeight) > maxY)
        							{
        								maxY = (gContent.SwElement.DblY + gContent.SwElement.DblHeight);
        							}
        						}
        					}
        					// Example: items at Y 10 with height 20 and at Y 50 with height 30
        					// span 10 to 80, so the center line is 45.
        					horizontalCenter = (minY + maxY) / 2;
        				}
        				else
        				{
        					// With a single item, the canvas's rendered height is the reference,
        					// which centers that item vertically on the canvas.
        					horizontalCenter = ServiceRegistry.DesignerCanvas.ActualHeight / 2;
        				}
        
        				foreach (var grpcontent in selection)
        				{
        					var gContent = grpcontent as DesignerItem;
        
        					if (!gContent.SwElement.IsLock)
        					{
        						if (gContent.IsGroup)//是组件
        						{
        							// A group's own midpoint is DblY + DblHeight / 2. For Y 10 and
        							// height 20 that is 20, so against a line at 45 the group
        							// shifts by 25.
        							var offsetY = horizontalCenter - (gContent.SwElement.DblY + gContent.SwElement.DblHeight / 2);
        							SetGroupPosition(gContent, 0, offsetY);
        						}
        						else
        						{
        							//非组件
        							Point oldPoint = new Point(gContent.SwElement.DblX, gContent.SwElement.DblY);
        							//设置垂直中分位置
        							gContent.SetVerticalCenterAlignment(horizontalCenter);
        							//添加历史记录
        							AddAlignHistory(gContent.ID, gContent.SwElement.SwElementType, oldPoint, new Point(gContent.SwElement.DblX, gContent.SwElement.DblY));
        						}
        					}
        				}
        
        				if (lstOperaterParam.Count > 0)
        					ServiceRegistry.HistoryHelper.AddHistory(lstOperaterParam);
        			}
        
        			/// <summary>
        			/// Aligns bottom edges to the lowest bottom in the selection, meaning the
        			/// largest DblY + DblHeight, or to the canvas height when only one item
        			/// qualifies.
        			/// </summary>
        			void AlignBottomExecuted()
        			{
        				lstOperaterParam = new List<OperaterParamBase>();
        				var maxHeight = 0.0;
                        var selection = ServiceRegistry.Selection.Where(grpContent => (((DesignerItem) grpContent).ParentID == Guid.Empty) && !((DesignerItem) grpContent).SwElement.IsLock);
                        //获取顶层item，非组合组件
        
        				//根据条件获取最高元素
        				if (selection.Count() > 1)
        				{
        					// As with top alignment, the maximum covers the whole selection, group
        					// children and locked items included.
        					maxHeight = ServiceRegistry.Selection.Select(grpContent =>
        					 ((DesignerItem)grpContent).SwElement.DblY + ((DesignerItem)grpContent).SwElement.DblHeight).Max();
        				}
        				else//只选取了一个元素,那么直接以画布高度为底部基准线
        				{
        					maxHeight = ServiceRegistry.DesignerCanvas.ActualHeight;
        				}
        
        				foreach (var grpcontent in selection)
        				{
        					var gContent = grpcontent as DesignerItem;
        
        					if (!gContent.SwElement.IsLock)
        					{
        						//分两种情况,啦组合和非组合的组件
        						if (gContent.IsGroup)//是组件
        						{
        							// The offset moves the group's bottom edge onto the line. A
        							// line at 80 with Y 10 and height 20 gives an offset of 50 and
        							// a new bottom of 80.
        							var offsetY = maxHeight - gContent.SwElement.DblHeight - gContent.SwElement.DblY;
        							SetGroupPosition(gContent, 0, offsetY);
        						}
        						else
        						{//非组件
        							Point oldPoint = new Point(gContent.SwElement.DblX, gContent.SwElement.DblY);
        							// SetBottomAlignment receives the bottom line value, and the
        							// resulting position is read back afterwards for the history
        							// entry.
        							gContent.SetBottomAlignment(maxHeight);
        							AddAlignHistory(gContent.ID, gContent.SwElement.SwElementType, oldPoint, new Point(gContent.SwElement.DblX, gContent.SwElement.DblY));
        						}
        					}
        				}
        
        				if (lstOperaterParam.Count > 0)
        					ServiceRegistry.HistoryHelper.AddHistory(lstOperaterParam);
        			}
        
        			/// <summary>
        			/// Aligns left edges to the smallest DblX in the selection. With a single
        			/// qualifying item, minX stays 0, which moves that item to the canvas's left
        			/// edge.
        			/// </summary>
        			void AlignLeftExecuted()
        			{
        				lstOperaterParam = new List<OperaterParamBase>();
        				var minX = 0.0;
        				var selection = ServiceRegistry.Selection.Where(grpContent => (((DesignerItem) grpContent).ParentID == Guid.Empty) && !((DesignerItem) grpContent).SwElement.IsLock);
        				//获取顶层item，非组合组件
        
        				//根据条件获取最左元素
        				if (selection.Count() > 1)
        				{
        					// Example: DblX values 120, 30 and 75 give a minX of 30, so a group at
        					// X 120 would shift by -90.
        					minX = ServiceRegistry.Selection.Select(grpContent =>
        					 ((DesignerItem)grpContent).SwElement.DblX).Min();
        				}
        
        				foreach (var grpcontent in selection)
        				{
        					var gContent = grpcontent as DesignerItem;
        
        					if (!gContent.SwElement.IsLock)
        					{
        						//分两种情况,啦组合和非组合的组件
        						if (gContent.IsGroup)//是组件
        						{
        							var offsetX = minX - gContent.SwElement.DblX;
        							SetGroupPosition(gContent, offsetX, 0);
        						}
        						else
        						{
        							//非组件
        							//获取离左边的X
        							Point oldPoint = new Point(gContent.SwElement.DblX, gContent.SwElement.DblY);
        							gContent.SetLeftAlignment(minX);
        							AddAlignHistory(gContent.ID, gContent.SwElement.SwElementType, oldPoint, new Point(gContent.SwElement.DblX, gContent.SwElement.DblY));
        						}
        					}
        				}
        
        				if (lstOperaterParam.Count > 0)
        					ServiceRegistry.HistoryHelper.AddHistory(lstOperaterParam);
        			}
        
        			/// <summary>
        			/// Centers the qualifying items horizontally on one vertical line. That line is
        			/// the middle of their combined horizontal extent, or half the canvas width
        			/// when only one item qualifies. Here verticalCenter holds an X coordinate.
        			/// </summary>
        			void AlignHorizontalCentersExecuted()
        			{
        				lstOperaterParam = new List<OperaterParamBase>();
        				var verticalCenter = 0.0;
        				//获取顶层item，非组合组件
        				var selection = ServiceRegistry.Selection.Where(grpContent => (((DesignerItem)grpContent).ParentID == Guid.Empty) && !((DesignerItem) grpContent).SwElement.IsLock);
        
        				//垂直中分线
        				if (selection.Count() > 1)
        				{
        					// This is the same bounds scan as the vertical version. maxWidth
        					// tracks the largest right edge, DblX + DblWidth, rather than a width.
        					var minX = double.MaxValue;
        					var maxWidth = 0.0;
        
        					foreach (var grpcontent in selection)
        					{
        						var gContent = grpcontent as DesignerItem;
        						if (!gContent.SwElement.IsLock)
        						{
        							if (gContent.SwElement.DblX < minX)
        							{
        								minX = gContent.SwElement.DblX;
        							}
        							if ((gContent.SwElement.DblX + gContent.SwElement.DblWidth) > maxWidth)
        							{
        								maxWidth = (gContent.SwElement.DblX + gContent.SwElement.DblWidth);
        							}
        
        						}
        					}
        					// Example: X 0 with width 100 and X 200 with width 50 span 0 to 250,
        					// which gives a line at 125.
        					verticalCenter = (minX + maxWidth) / 2;
        				}
        				else
        				{
        					verticalCenter = ServiceRegistry.DesignerCanvas.ActualWidth / 2;
        				}
        
        				foreach (var grpcontent in selection)
        				{
        					var gContent = grpcontent as DesignerItem;
        
        					if (!gContent.SwElement.IsLock)
        					{
        						//分两种情况,啦组合和非组合的组件
        						if (gContent.IsGroup)//是组件
        						{
        							// A group at X 200 with width 50 has its midpoint at 225, so
        							// with the line at 125 it moves by -100.
        							var offsetX = verticalCenter - (gContent.SwElement.DblX + gContent.SwElement.DblWidth / 2);
        							SetGroupPosition(gContent, offsetX, 0);
        						}
        						else
        						{//非组件
        							Point oldPoint = new Point(gContent.SwElement.DblX, gContent.SwElement.DblY);
        							gContent.SetHorizontalCenterAlignment(verticalCenter);
        							AddAlignHistory(gContent.ID, gContent.SwElement.SwElementType, oldPoint, new Point(gContent.SwElement.DblX, gContent.SwElement.DblY));
        						}
        					}
        				}
        
        				if (lstOperaterParam.Count > 0)
        					ServiceRegistry.HistoryHelper.AddHistory(lstOperaterParam);
        			}
        
        			/// <summary>
        			/// Aligns right edges to the largest DblX + DblWidth in the selection, or to
        			/// the canvas width when only one item qualifies.
        			/// </summary>
        			void AlignRightExecuted()
        			{
        				lstOperaterParam = new List<OperaterParamBase>();
        				var maxWidth = 0.0;
        				var selection = ServiceRegistry.Selection.Where(grpContent => (((DesignerItem)grpContent).ParentID == Guid.Empty) && !((DesignerItem)grpContent).SwElement.IsLock);
        
        				//根据条件获取最大元素
        				if (selection.Count() > 1)
        				{
        					maxWidth = ServiceRegistry.Selection.Select(grpContent => ((DesignerItem)grpContent).SwElement.DblX + ((DesignerItem)grpContent).SwElement.DblWidth).Max();
        				}
        				else
        				{
        					maxWidth = ServiceRegistry.DesignerCanvas.ActualWidth;
        				}
        
        				foreach (var grpcontent in selection)
        				{
        					var gContent = grpcontent as DesignerItem;
        
        					if (!gContent.SwElement.IsLock)
        					{
        						//分两种情况,啦组合和非组合的组件
        						if (gContent.IsGroup)//是组件
        						{
        							// Example: with the line at 250, a group at X 0 with width 100
        							// gets an offset of 150, which places its right edge at 250.
        							var offsetX = maxWidth - gContent.SwElement.DblWidth - gContent.SwElement.DblX;
        							SetGroupPosition(gContent, offsetX, 0);
        						}
        						else
        						{//非组件
        							Point oldPoint = new Point(gContent.SwElement.DblX, gContent.SwElement.DblY);
        							gContent.SetRightAlignment(maxWidth);
        							AddAlignHistory(gContent.ID, gContent.SwElement.SwElementType, oldPoint, new Point(gContent.SwElement.DblX, gContent.SwElement.DblY));
        						}
        					}
        				}
        
        				if (lstOperaterParam.Count > 0)
        					ServiceRegistry.HistoryHelper.AddHistory(lstOperaterParam);
        			}
        
        			/// <summary>
        			/// Moves a group and its selected descendants by the same offset. It writes
        			/// DblX and DblY directly instead of calling the alignment methods, and records
        			/// a history entry for each item that moved.
        			/// </summary>
        			private void SetGroupPosition(DesignerItem groupItem, double groupOffsetX, double groupOffsetY)
        			{
        				// Only children present in the current selection are found, matched by
        				// comparing ParentID with the group's ID. The query runs when the loop
        				// below enumerates it.
        				var childes = ServiceRegistry.Selection.Where(grpContent => ((DesignerItem)grpContent).ParentID == groupItem.ID);
        
        				//添加组件位置历史记录
        				AddAlignHistory(groupItem.ID, groupItem.SwElement.SwElementType, new Point(groupItem.SwElement.DblX, groupItem.SwElement.DblY), new Point(groupItem.SwElement.DblX + groupOffsetX, groupItem.SwElement.DblY + groupOffsetY));
        
        				// The group's history entry is computed from the offset before the group
        				// is moved, so its old and new points describe exactly this shift.
        				groupItem.SwElement.DblX += groupOffsetX;
        				groupItem.SwElement.DblY += groupOffsetY;
        
        				foreach (var grpcontent in childes)
        				{
        					var gContent = grpcontent as DesignerItem;
        					if (gContent.IsGroup)
        					{
        						// Nested groups recurse with the unchanged offset, so every level
        						// keeps its relative layout, and each level records its own entry.
        						SetGroupPosition(gContent, groupOffsetX, groupOffsetY);
        					}
        					else
        					{
        						Point oldPoint = new Point(gContent.SwElement.DblX, gContent.SwElement.DblY);
        						gContent.SwElement.DblX += groupOffsetX;
        						gContent.SwElement.DblY += groupOffsetY;
        
        						//添加非组件历史记录
        						AddAlignHistory(gContent.ID, gContent.SwElement.SwElementType, oldPoint, new Point(gContent.SwElement.DblX, gContent.SwElement.DblY));
        					}
        				}
        			}
        
        			/// <summary>
        			/// Appends one align entry to the shared list, which the calling command pushes
        			/// afterwards. It depends on that command having created lstOperaterParam
        			/// first.
        			/// </summary>
        			void AddAlignHistory(Guid itemID, SWElementType type, Point oldPoint, Point newPoint)
        			{
        				// Unmoved items are skipped, so a zero offset, as for an item already on
        				// the line, adds nothing.
        				if (oldPoint.Equals(newPoint))
        					return;
        
        				var alignOpr = new AlignOperaterParam
        				{
        					ID = itemID,
        					Type = type,
        					OldPoint = oldPoint,
        					NewPoint = newPoint
        				};
        
        				lstOperaterParam.Add(alignOpr);
        			}
        			#endregion

        #region 全选

        /// <summary>
        /// Delegates to the selection service and records nothing in history.
        /// </summary>
        private void SelectAllExecuted()
        {
            ServiceRegistry.SelectionService.SelectAll();
        }

        #endregion

        #region 保存到收藏

        private void AddToFavoritesExecuted()
        {
            // Saving to favorites consists of the ExportUIToImage call with false.
            ExportUIToImage(false);
        }
        #endregion

        #region 遮罩层

        /// <summary>
        /// 添加遮罩层
        /// </summary>
        private void AddMaskedLayerCmdExecuted()
        {
            this.SetSelectedItemIsMasked(true);
        }

        /// <summary>
        /// 取消遮罩层
        /// </summary>
        private void RemoveMaskedLayerCmdExecuted()
        {
            this.SetSelectedItemIsMasked(false);
        }

        /// <summary>
        /// Sets IsMasked on every selected text, image, shape, custom-shape and vertical-text item.
        /// It records each item's old and new value and passes all entries to the history helper in
        /// one call.
        /// </summary>
        private void SetSelectedItemIsMasked(bool isMasked)
        {
            var oprParams = new List<OperaterParamBase>();

            ServiceRegistry.Selection.ForEach(a =>
            {
                // Selected items of any other type are left untouched and produce no entry.
                if (a is TextItem || a is ImageItem || a is ShapeItem || a is CustomShapeItem || a is VerticalTextItem)
                {
                    var item = a as MaskableDesignerItem;
                    // An entry is added even when the old value already equals the new one.
                    oprParams.Add(new MaskableItemSetMaskedLayerOprParam()
                    {
                        ID = item.SwElement.ID,
                        Type = item.SwElement.SwElementType,
                        OldIsMasked = item.IsMasked,
                        NewIsMasked = isMasked
                    });

                    item.IsMasked = isMasked;
                }
            });

            // An empty list, which occurs when no selected item is maskable, is not pushed.
            if (oprParams.Any())
            {
                ServiceRegistry.HistoryHelper.AddHistory(oprParams);
            }
        }
        #endregion

        #region 阴影
        /// <summary>
        /// 添加阴影层
        /// </summary>
        private void AddShadeLayerCmdExecuted()
        {
            this.ShowHideShadeLayer(true);
        }

        /// <summary>
        /// 取消阴影层
        /// </summary>
        private void RemoveShadeLayerCmdExecuted()
        {
            this.ShowHideShadeLayer(false);
        }

        /// <summary>
        /// Shows or hides the shade layer only when exactly one item is selected and that item
        /// implements IShadable; otherwise nothing happens.
        /// </summary>
        private void ShowHideShadeLayer(bool isShow = true)
        {
            IShadable item;

            //只支持一个对象设置阴影或遮罩层
            if (ServiceRegistry.Selection.Count == 1)
            {
                item = ServiceRegistry.Selection[0] as IShadable;
                if (item == null)
                    return;

                // The change in visibility itself is left to the item's ShowHideMaskShadeLayer.
                item.ShowHideMaskShadeLayer(isShow);
            }
        }
        #endregion


        /// <summary>
        /// 打开超链接
        /// </summary>
        /// <param name="obj"></param>
        private static void OpenHypeelinkExecuted(object obj)
        {
            // The argument is expected to be an SWElement. Its HyperLink decides the action by
            // link type, and a link type without a case does nothing.
            if (obj == null)
                return;
            var link = (obj as TalmeRen.Entity.Elements.SWElement).HyperLink;
            switch (link.SwLinkType)
            {
                case SWObjectLinkType.Page:
                    // Page links switch the window to the stored page index.
                    ServiceRegistry.WinBase.SelectPage((link as TalmeRen.Entity.ObjectLinks.SWPageLink).IntPageIndex);
                    break;
                case SWObjectLinkType.Url:
                    // URL links are handed to Process.Start, which opens them with the system's
                    // default handler.
                    Process.Start((link as TalmeRen.Entity.ObjectLinks.SWUrlLink).StrUrl);
                    break;
                case SWObjectLinkType.LocalFile:
                    var path = (link as TalmeRen.Entity.ObjectLinks.SWLocalFileLink).StrLocalFile;
                    // Existence is checked first, so a missing file shows a message asking the
                    // user to check whether it was deleted, instead of reaching Process.Start.
                    if (System.IO.File.Exists(path))
                        Process.Start(path);
                    else
                        ShowMessageBox.Show("文件不存在，请检查文件是否已被删除");
                    break;
                case SWObjectLinkType.Tools:
                    // Tool links are routed through OpenTools.
                    OpenTools((link as TalmeRen.Entity.ObjectLinks.SWToolsLink).ToolsType);
                    break;
            }
        }

        /// <summary>
        /// 打开工具
        /// </summary>
        /// <param name="toolsType"></param>
        private static void OpenTools(ToolsType toolsType)
        {
            // Maps each tool type to its toolbar command and executes it. A value without a case
            // does nothing.
            switch (toolsType)
            {
                case ToolsType.Magnifier:
                    // Every command is looked up through ServiceRegistry.DocumentVM.ToolBarVM at
                    // call time, so the document view model must be set before a tool link is
                    // followed.
                    ServiceRegistry.DocumentVM.ToolBarVM.OpenMagnifierCommand.Execute();
                    break;
                case ToolsType.EasyBoard:
                    ServiceRegistry.DocumentVM.ToolBarVM.ShowEasyBoardCommand.Execute();
                    break;
                case ToolsType.Shotscreen:
                    ServiceRegistry.DocumentVM.ToolBarVM.SnapCommand.Execute();
                    break;
                case ToolsType.Clock:
                    ServiceRegistry.DocumentVM.ToolBarVM.OpenTimerCommand.Execute();
                    break;
                case ToolsType.FileExplore:
                    ServiceRegistry.DocumentVM.ToolBarVM.OpenFileExploreCommand.Execute();
                    break;
                case ToolsType.Camera:
                    ServiceRegistry.DocumentVM.ToolBarVM.OpenCameraCommand.Execute();
                    break;
                case ToolsType.Spotlight:
                    ServiceRegistry.DocumentVM.ToolBarVM.OpenSpotlightCommand.Execute();
                    break;
                case ToolsType.XRayed:
                    ServiceRegistry.DocumentVM.ToolBarVM.OpenXRayedCommand.Execute();
                    break;
                case ToolsType.Comment:
                    ServiceRegistry.DocumentVM.ToolBarVM.OpenCommentCommand.Execute();
                    break;
                case ToolsType.HomeWork:
                    ServiceRegistry.DocumentVM.ToolBarVM.ShowHomeworkWndCommand.Execute();
                    break;
                case ToolsType.ResourcesCenter:
                    ServiceRegistry.DocumentVM.ToolBarVM.ShowResourceCenterWndCmd.Execute();
                    break;
                // ScreenShot and Shotscreen are separate values and run different commands,
                // ShowCapturCommand and SnapCommand.
                case ToolsType.ScreenShot:
                    ServiceRegistry.DocumentVM.ToolBarVM.ShowCapturCommand.Execute();
                    break;
                case ToolsType.MathFunction:
                    ServiceRegistry.DocumentVM.ToolBarVM.AddMathFunctionCommand.Execute();
                    break;
                case ToolsType.Chemistry:
                    ServiceRegistry.DocumentVM.ToolBarVM.AddExternalChemistryCommand.Execute();
                    break;
                case ToolsType.ChineseTable:
                    ServiceRegistry.DocumentVM.ToolBarVM.AddChsTableCommand.Execute();
                    break;
                case ToolsType.EnglishTable:
                    ServiceRegistry.DocumentVM.ToolBarVM.AddEnTableCommand.Execute();
                    break;
                case ToolsType.Ruler:
                    ServiceRegistry.DocumentVM.ToolBarVM.OpenRulerCommand.Execute();
                    break;
                case ToolsType.TriangularRuler30:
                    ServiceRegistry.DocumentVM.ToolBarVM.Open30TriangleRulerCommand.Execute();
                    break;
                case ToolsType.TriangularRuler45:
                    ServiceRegistry.DocumentVM.ToolBarVM.Open45TriangleRulerCommand.Execute();
                    break;
                case ToolsType.Protractor:
                    ServiceRegistry.DocumentVM.ToolBarVM.OpenProtractorCommand.Execute();
                    break;
                case ToolsType.Compass:
                    ServiceRegistry.DocumentVM.ToolBarVM.OpenCompassesCommand.Execute();
                    break;
                case ToolsType.MachinedFormula:
                    ServiceRegistry.DocumentVM.ToolBarVM.AddExternalFormulaCommand.Execute();
                    break;
                case ToolsType.Cube:
                    ServiceRegistry.DocumentVM.ToolBarVM.Add3DCubeCommand.Execute();
                    break;
                case ToolsType.Cylinder:
                    ServiceRegistry.DocumentVM.ToolBarVM.Add3DCylinderCommand.Execute();
                    break;
                case ToolsType.Cone:
                    ServiceRegistry.DocumentVM.ToolBarVM.Add3DConeCommand.Execute();
                    break;
                case ToolsType.Circle:
                    ServiceRegistry.DocumentVM.ToolBarVM.AddGeometryCircleCommand.Execute();
                    break;
                case ToolsType.LineSegment:
                    ServiceRegistry.DocumentVM.ToolBarVM.AddLineSegmentCommand.Execute();
                    break;
                case ToolsType.Polygon:
                    ServiceRegistry.DocumentVM.ToolBarVM.AddPolygonCommand.Execute();
                    break;
				case ToolsType.PaintBoard:
					ServiceRegistry.DocumentVM.ToolBarVM.ShowPaintBoardCommand.Execute();
					break;
			}
        }
    }
}
