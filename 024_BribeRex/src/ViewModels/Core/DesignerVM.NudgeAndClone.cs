/*
 * Part of the designer view model that moves, flags and restyles the selected canvas items and
 * records each change as undo history. Most edits follow one pattern: snapshot the old values into
 * operation parameters, apply the change, fill in the new values, then pass the list to
 * ServiceRegistry.HistoryHelper.AddHistory only when there is something to record. The nudge
 * commands and the opacity, layer and lock helpers share the lstOperaterParam field, so each
 * Started call must be followed by its matching End call before another of them resets the list.
 * Custom-shape colour edits keep their snapshots in a separate list, lstCustomShapeOperaterParam.
 * The clone and chart commands build their history lists locally.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using BribeRex.Common;
using BribeRex.Designer.DesignerItems;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.HistoryCenter.OperaterParameter.Chart;
using BribeRex.HistoryCenter.OperaterParameter.Shape;
using BribeRex.HistoryCenter.OperaterParameter.Table;
using BribeRex.UI.Chart;
using TalmeRen.Entity.Elements;
using TalmeRen.Entity.Elements.Extension;
using TalmeRen.Entity.Elements.Shape;
using TalmeRen.Entity.Extension;
using TalmeRen.Entity.ObjectLinks;
using TalmeRen.Enumerates;
using TalmeRen.ExMessageBox;
using TalmeRen.FlashPlayer;
using TalmeRen.Game;
using TalmeRen.History;
using TalmeRen.SmallTools;
using TalmeRen.Tree;
using TalmeRen.Utilities;
using System.Media;
using TalmeRen.Extension.Entity.Chart;
using System.Windows;
using BribeRex.Designer;
using System.Windows.Controls;

namespace BribeRex.ViewModels.Core
{
    /// <summary>
    /// designerViewModel
    /// </summary>
    public partial class DesignerVM : NotificationObject
    {
        #region Properties

        /// <summary>
        /// Snapshots opacity, z-index, lock, teaching-hidden state and the view model's
        /// CanOperateUnderLockSate for each given item, to be completed by
        /// OpacityLayerLockHistoryEnd after the caller changes them.
        /// </summary>
        public void OpacityLayerLockHistoryStarted(List<DesignerItem> designerItems)
        {
            // Replaces the shared list rather than clearing it, so any snapshot still waiting for
            // its End call is dropped.
            lstOperaterParam = new List<OperaterParamBase>();
            foreach (var item in designerItems)
            {
                OpacityLayerLockOperaterParam operaterParam = new OpacityLayerLockOperaterParam()
                {
                    ID = item.ID,
                    DblOpacityOld = item.SwElement.DblOpacity,
                    IntZIndexOld = item.SwElement.IntZIndex,
                    IsLockOld = item.SwElement.IsLock,
                    CanOperateUnderLockSateOld = CanOperateUnderLockSate,
                    IsHiddenInTeachingOld = item.SwElement.IsHiddenInTeaching,

                };
                lstOperaterParam.Add(operaterParam);
            }
        }

        /// <summary>
        /// Reads the current values back from the canvas by ID and records only the items whose
        /// values actually changed.
        /// </summary>
        public void OpacityLayerLockHistoryEnd()
        {
            foreach (var item in lstOperaterParam)
            {
                // The item is looked up again by ID rather than kept from the Started call, so the
                // new values come from whatever item the canvas holds now.
                DesignerItem designerItem = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(item.ID);
                // The lookup returns the first entry with this ID, so if the same item was passed
                // twice to the Started call, only its first snapshot receives new values.
                var paramItem = lstOperaterParam.FirstOrDefault(o => o.ID == item.ID);
                if (paramItem != null)
                {
                    (paramItem as OpacityLayerLockOperaterParam).DblOpacityNew = designerItem.SwElement.DblOpacity;
                    (paramItem as OpacityLayerLockOperaterParam).IntZIndexNew = designerItem.SwElement.IntZIndex;
                    (paramItem as OpacityLayerLockOperaterParam).IsLockNew = designerItem.SwElement.IsLock;
                    (paramItem as OpacityLayerLockOperaterParam).CanOperateUnderLockSateNew = CanOperateUnderLockSate;
                    (paramItem as OpacityLayerLockOperaterParam).IsHiddenInTeachingNew = designerItem.SwElement.IsHiddenInTeaching;

                }
            }

            // CanOperateUnderLockSate is stored in both directions but is not compared here, so a
            // change to that flag alone adds no history entry. Example: opacity 1 to 0.5 with
            // everything else unchanged makes one entry, while an item with identical old and new
            // values is left out.
            var modifedList = lstOperaterParam
                    .Select(operaterParam => new { operaterParam, temp = operaterParam as OpacityLayerLockOperaterParam })
                    .Where(a => a.temp.DblOpacityOld != a.temp.DblOpacityNew
                    || a.temp.IntZIndexOld != a.temp.IntZIndexNew
                    || a.temp.IsLockOld != a.temp.IsLockNew
                    || a.temp.IsHiddenInTeachingOld != a.temp.IsHiddenInTeachingNew)
                    .Select(a => a.operaterParam).ToList();
            // Without this check an empty step would be added when nothing changed, for example
            // when the given item list was empty.
            if (modifedList.Count > 0)
            {
                ServiceRegistry.HistoryHelper.AddHistory(modifedList);
            }
        }

        /// <summary>
        /// Moves every eligible selected item up by PressKeyForChangeLocationUnit and records all
        /// the moves as one history step.
        /// </summary>
        private void PressUpCommand_Excute()
        {
            lstOperaterParam = new List<OperaterParamBase>();
            foreach (var item in ServiceRegistry.Selection)
            {
                // Rich text being edited and tables with a selected cell are skipped so the arrow
                // key keeps working inside the text or the table instead of moving the whole item.
                if (item is RichTextItem && ((RichTextItem)item).IsInEditingMode)
                {
                    continue;
                }
                if (item is TableItem && ((TableItem)item).IsAnyCellSelected)
                {
                    continue;
                }
                // Any selection entry that is not a DesignerItem becomes null here and is then
                // dereferenced, so this loop expects the selection to hold only designer items.
                DesignerItem designerItem = item as DesignerItem;
                // Keeps the top edge from going negative: with a unit of 10, an item at Y 10 moves
                // to 0, while one at Y 9.5 stays where it is.
                if (designerItem.SwElement.DblY < PressKeyForChangeLocationUnit)
                {
                    continue;
                }
                // The snapshot, the move and the completion must stay in this order, because the
                // End call finds the snapshot by ID and reads the already-moved position.
                ChangeLocationHistoryStarted(designerItem);

                designerItem.SwElement.DblY -= PressKeyForChangeLocationUnit;

                ChangeLocationAddHistoryEnd(designerItem);
            }
            if (lstOperaterParam.Count > 0)
            {
                ServiceRegistry.HistoryHelper.AddHistory(lstOperaterParam);
            }
        }

        /// <summary>
        /// Moves eligible selected items down by one unit, stopping at the bottom of the canvas.
        /// </summary>
        private void PressDownCommand_Excute()
        {
            lstOperaterParam = new List<OperaterParamBase>();
            foreach (var item in ServiceRegistry.Selection)
            {
                if (item is RichTextItem && ((RichTextItem)item).IsInEditingMode)
                {
                    continue;
                }
                if (item is TableItem && ((TableItem)item).IsAnyCellSelected)
                {
                    continue;
                }
                DesignerItem designerItem = item as DesignerItem;
                double upMargin = designerItem.SwElement.DblY;
                // This is the largest Y that still fits after the move. Example: canvas height
                // 600, item height 100, unit 10 gives 490, so Y 490 moves to 500 with its bottom
                // at 600, and Y 491 stays put.
                double bottomMargin = ServiceRegistry.DesignerPage.DesignerCanvas.ActualHeight - designerItem.SwElement.DblHeight - PressKeyForChangeLocationUnit;
                if (upMargin > bottomMargin)
                {
                    continue;
                }

                ChangeLocationHistoryStarted(designerItem);

                designerItem.SwElement.DblY += PressKeyForChangeLocationUnit;

                ChangeLocationAddHistoryEnd(designerItem);
            }
            if (lstOperaterParam.Count > 0)
            {
                ServiceRegistry.HistoryHelper.AddHistory(lstOperaterParam);
            }
        }

        /// <summary>
        /// Mirrors the up command on the X axis: an item moves left only if its X is at least one
        /// unit, so it never crosses the left edge.
        /// </summary>
        private void PressLeftCommand_Excute()
        {
            lstOperaterParam = new List<OperaterParamBase>();
            foreach (var item in ServiceRegistry.Selection)
            {
                if (item is RichTextItem && ((RichTextItem)item).IsInEditingMode)
                {
                    continue;
                }
                if (item is TableItem && ((TableItem)item).IsAnyCellSelected)
                {
                    continue;
                }
                DesignerItem designerItem = item as DesignerItem;
                if (designerItem.SwElement.DblX < PressKeyForChangeLocationUnit)
                {
                    continue;
                }
                ChangeLocationHistoryStarted(designerItem);

                designerItem.SwElement.DblX -= PressKeyForChangeLocationUnit;

                ChangeLocationAddHistoryEnd(designerItem);
            }
            if (lstOperaterParam.Count > 0)
            {
                ServiceRegistry.HistoryHelper.AddHistory(lstOperaterParam);
            }
        }

        /// <summary>
        /// Mirrors the down command horizontally, using the canvas ActualWidth and the item width.
        /// </summary>
        private void PressRightCommand_Excute()
        {
            lstOperaterParam = new List<OperaterParamBase>();
            foreach (var item in ServiceRegistry.Selection)
            {
                if (item is RichTextItem && ((RichTextItem)item).IsInEditingMode)
                {
                    continue;
                }
                if (item is TableItem && ((TableItem)item).IsAnyCellSelected)
                {
                    continue;
                }
                DesignerItem designerItem = item as DesignerItem;
                double leftMargin = designerItem.SwElement.DblX;
                // Example: canvas width 800, item width 200, unit 10 gives 590, so X 590 moves to
                // 600 with its right edge at 800, and X 595 is skipped.
                double rightMargin = ServiceRegistry.DesignerPage.DesignerCanvas.ActualWidth - PressKeyForChangeLocationUnit - designerItem.SwElement.DblWidth;
                if (leftMargin > rightMargin)
                {
                    continue;
                }
                ChangeLocationHistoryStarted(designerItem);

                designerItem.SwElement.DblX += PressKeyForChangeLocationUnit;

                ChangeLocationAddHistoryEnd(designerItem);
            }
            if (lstOperaterParam.Count > 0)
            {
                ServiceRegistry.HistoryHelper.AddHistory(lstOperaterParam);
            }
        }

        /// <summary>
        /// 改变，记录历史开始
        /// </summary>
        /// <param name="item"></param>
        public void ChangeLocationHistoryStarted(DesignerItem item)
        {
            // Appends a Move snapshot of position, size, rotation and IsMoved to the shared list;
            // callers must create the list beforehand, as the nudge commands do.
            MoveResizeRotateOperaterParam MoveResizeRotateOperaterParam = new MoveResizeRotateOperaterParam
            {
                ID = item.ID,
                Type = item.SwElement.SwElementType,
                Action = SWOperationAction.Move,
                DblLocationXOld = item.SwElement.DblX,
                DblLocationYOld = item.SwElement.DblY,
                DblWidthOld = item.SwElement.DblWidth,
                DblHeightOld = item.SwElement.DblHeight,
                RotateAngelOld = item.SwElement.DblRotate,
                IsMovedOld = item.SwElement.IsMoved
            };
            lstOperaterParam.Add(MoveResizeRotateOperaterParam);

        }

        /// <summary>
        /// 改变,记录历史结束
        /// </summary>
        /// <param name="item"></param>
        public void ChangeLocationAddHistoryEnd(DesignerItem item)
        {
            // The moved flag is set before the new values are read, so IsMovedNew is always true,
            // while IsMovedOld keeps the earlier state.
            item.SwElement.IsMoved = true;
            // Finds the snapshot by ID. If there is none, or it is not a move snapshot, the item
            // stays marked as moved but nothing is recorded.
            MoveResizeRotateOperaterParam MoveResizeRotateOperaterParam = lstOperaterParam.FirstOrDefault(p => p.ID.Equals(item.ID)) as MoveResizeRotateOperaterParam;
            if (MoveResizeRotateOperaterParam == null)
            {
                return;
            }
            MoveResizeRotateOperaterParam.DblLocationXNew = item.SwElement.DblX;
            MoveResizeRotateOperaterParam.DblLocationYNew = item.SwElement.DblY;
            MoveResizeRotateOperaterParam.DblWidthNew = item.SwElement.DblWidth;
            MoveResizeRotateOperaterParam.DblHeightNew = item.SwElement.DblHeight;
            MoveResizeRotateOperaterParam.RotateAngelNew = item.SwElement.DblRotate;
            MoveResizeRotateOperaterParam.IsMovedNew = item.SwElement.IsMoved;
        }
        #endregion
        #region Command

        /// <summary>
        /// 克隆时执行的命令
        /// </summary>
        private void CloneOnMoveExecuted()
        {
            try
            {
                // Only copyable items carrying the clone flag take part; temporary items are
                // filtered out below.
                List<DesignerItem> lst = ServiceRegistry.Selection.OfType<DesignerItem>().Where(i => i.CanCopy && i.SwElement.IsClone).ToList();
                if (lst.Count > 0)
                {
                    List<SWElement> lstPaste = new List<SWElement>();
                    Dictionary<Guid, DesignerItem> itemDic = new Dictionary<Guid, DesignerItem>();
                    lst.ForEach(item =>
                    {
                        if (!item.IsTempItem)
                        {
                            // Each copy has its clone flag cleared, so the new item is an ordinary
                            // element and not another clone source.
                            SWElement element = item.SwElement.Clone(false);
                            element.IsClone = false;
                            lstPaste.Add(element);
                        }
                    });
                    // The same dictionary instance goes to both calls, so whatever the
                    // element-data call stores in it is what the clipboard call receives.
                    Common.Clipboard.Data.ElementData.CreateItemByClone(itemDic, lstPaste);
                    ServiceRegistry.Clipboard.CreateItemByClone(itemDic);
                }
            }
            catch (Exception e)
            {
                // Any failure while cloning is shown to the user in a message box and not
                // rethrown, so the command never throws out to its caller.
                ShowMessageBox.ShowError(e.ToString(), e, "", "", "");
            }
            return;
        }

        /// <summary>
        /// 设置属性为克隆的命令
        /// </summary>
        private void SetClonePropertyExecuted()
        {
            // Marks every selected designer item as a clone source and records one history step
            // with each item's previous flag.
            var itemList = ServiceRegistry.Selection.OfType<DesignerItem>().ToList();
            // This local list hides the shared lstOperaterParam field, so this command does not
            // disturb a move or lock snapshot in progress.
            List<OperaterParamBase> lstOperaterParam = new List<OperaterParamBase>();
            for (int i = 0; i < itemList.Count; i++)
            {
                DesignerItem item = itemList.ElementAt(i);
                SWBaseLink link = new SWBaseLink();
                if (item.SwElement.HyperLink != null)
                {
                    link = item.SwElement.HyperLink;
                }
                // An entry is recorded for every selected item, including items already flagged,
                // and AddHistory is called even when the selection is empty.
                OperaterParamBase param = new ChangeCloneOperaterParam()
                {
                    ID = item.ID,
                    IsCloneOld = item.SwElement.IsClone,
                    IsCloneNew = true
                };
                lstOperaterParam.Add(param);
                var visualElement = item.SwElement;
                visualElement.IsClone = true;
            }
            ServiceRegistry.HistoryHelper.AddHistory(lstOperaterParam);
        }

        /// <summary>
        /// 设置属性为非克隆的命令
        /// </summary>
        private void ClearClonePropertyExecuted()
        {
            // Clears the clone flag on all selected designer items, recording old and new values
            // the same way as the set command.
            var itemList = ServiceRegistry.Selection.OfType<DesignerItem>().ToList();
            List<OperaterParamBase> lstOperaterParam = new List<OperaterParamBase>();
            for (int i = 0; i < itemList.Count; i++)
            {
                DesignerItem item = itemList.ElementAt(i);
                SWBaseLink link = new SWBaseLink();
                if (item.SwElement.HyperLink != null)
                {
                    link = item.SwElement.HyperLink;
                }
                OperaterParamBase param = new ChangeCloneOperaterParam()
                {
                    ID = item.ID,
                    IsCloneOld = item.SwElement.IsClone,
                    IsCloneNew = false
                };
                lstOperaterParam.Add(param);
                var visualElement = item.SwElement;
                visualElement.IsClone = false;
            }
            ServiceRegistry.HistoryHelper.AddHistory(lstOperaterParam);
        }

        /// <summary>
        /// 设置教师端隐藏命令执行方法
        /// </summary>
        private void HiddenInTeachingExecuted()
        {
            try
            {
                // Only items not yet hidden are taken, so every snapshot made next describes a
                // real change.
                var itemList = ServiceRegistry.Selection.OfType<DesignerItem>().Where(i => !i.SwElement.IsHiddenInTeaching).ToList();
                // Uses the opacity/layer/lock snapshot pair, so this edit goes through the shared
                // list and is stored only for items whose hidden flag changed.
                OpacityLayerLockHistoryStarted(itemList.ToList());
                foreach (var item in itemList)
                {
                    item.SwElement.IsHiddenInTeaching = true;
                }
                OpacityLayerLockHistoryEnd();
            }
            catch (Exception e)
            {
                ShowMessageBox.ShowError(e.ToString(), e, "", "", "");
            }
        }

        /// <summary>
        /// 恢复教师端隐藏命令执行方法
        /// </summary>
        private void UnHiddenInTeachingExecuted()
        {
            try
            {
                // Only items currently hidden are restored, using the same snapshot pair as the
                // hide command.
                var itemList = ServiceRegistry.Selection.OfType<DesignerItem>().Where(i => i.SwElement.IsHiddenInTeaching).ToList();
                OpacityLayerLockHistoryStarted(itemList.ToList());
                foreach (var item in itemList)
                {
                    item.SwElement.IsHiddenInTeaching = false;
                }
                OpacityLayerLockHistoryEnd();
            }
            catch (Exception e)
            {
                ShowMessageBox.ShowError(e.ToString(), e, "", "", "");
            }
        }

        /// <summary>
        /// Opens the chart data dialog for the given chart and, if the user confirms, applies the
        /// edited data and records the old and new data for undo.
        /// </summary>
        private void OpenChartDataExcuted(Object obj)
        {
            SWChart element = obj as SWChart;
            // The command parameter must be an SWChart; anything else returns without opening the
            // dialog.
            if (element == null)
            {
                return;
            }
            WinChartData win = new WinChartData(element);
            var dialogResult = win.ShowDialog();
            if (dialogResult == true)
            {
                // The old data is copied before RefreshData runs, so the history keeps the values
                // that were there before the edit was applied.
                var OldData = ((element.Data as SWExtensionChart).Data).Copy();
                ChartItem designerItem = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(element.ID) as ChartItem;
                designerItem.RefreshData(win.dt);
                ServiceRegistry.HistoryHelper.AddHistory(new ChangeChartDataOperaterParam()
                {
                    ID = designerItem.ID,
                    Type = designerItem.SwElement.SwElementType,
                    OldData = OldData,
                    NewData = win.dt.Copy()
                });
            }
        }

        /// <summary>
        /// Switches selected charts to 3D, changing and recording only the charts that are not
        /// already 3D.
        /// </summary>
        private void ChartTo3dExcuted()
        {
            bool value = true;
            List<OperaterParamBase> operaterParams = new List<OperaterParamBase>();
            foreach (var item in ServiceRegistry.Selection.OfType<ChartItem>())
            {
                // Charts whose Data is not an SWExtensionChart are skipped.
                var chart = (item.SwElement as SWChart).Data as SWExtensionChart;
                if (chart == null)
                {
                    continue;
                }
                bool oldBool = chart.Is3D;
                if (oldBool == value)
                {
                    continue;
                }
                chart.Is3D = value;
                // The item is refreshed after each change so the canvas draws the new 3D setting
                // right away.
                item.Refresh();
                operaterParams.Add(new UpdateChartPropertyOperaterParam
                {
                    ID = item.ID,
                    Type = item.SwElement.SwElementType,
                    OldIs3D = oldBool,
                    NewIs3D = value
                });
            }
            // History is added only when at least one chart was switched, so repeating the command
            // on 3D charts records nothing.
            if (operaterParams.Count > 0)
            {
                ServiceRegistry.HistoryHelper.AddHistory(operaterParams);
            }
        }

        /// <summary>
        /// Same as ChartTo3dExcuted with the target value false, so only charts now in 3D are
        /// switched and recorded.
        /// </summary>
        private void ChartTo2dExcuted()
        {
            bool value = false;
            List<OperaterParamBase> operaterParams = new List<OperaterParamBase>();
            foreach (var item in ServiceRegistry.Selection.OfType<ChartItem>())
            {
                var chart = (item.SwElement as SWChart).Data as SWExtensionChart;
                if (chart == null)
                {
                    continue;
                }
                bool oldBool = chart.Is3D;
                if (oldBool == value)
                {
                    continue;
                }
                chart.Is3D = value;
                item.Refresh();
                operaterParams.Add(new UpdateChartPropertyOperaterParam
                {
                    ID = item.ID,
                    Type = item.SwElement.SwElementType,
                    OldIs3D = oldBool,
                    NewIs3D = value
                });
            }
            if (operaterParams.Count > 0)
            {
                ServiceRegistry.HistoryHelper.AddHistory(operaterParams);
            }
        }


        #endregion

        #region 自定义图形

        /// <summary>
        /// Setting any of these three properties raises change notification, so bound colour
        /// pickers update when they are assigned.
        /// </summary>
        public SWCustomShape CustomShapeSwElement
        {
            get
            {
                return customShapeSwElement;
            }
            set
            {
                customShapeSwElement = value;
                this.RaisePropertyChanged("CustomShapeSwElement");
            }
        }

        public string CurrentCustomShapeFillColor
        {
            get
            {
                return currentCustomShapeFillColor;
            }
            set
            {
                currentCustomShapeFillColor = value;
                this.RaisePropertyChanged("CurrentCustomShapeFillColor");
            }
        }

        public string CurrentCustomShapeBorderColor
        {
            get
            {
                return currentCustomShapeBorderColor;
            }
            set
            {
                currentCustomShapeBorderColor = value;
                this.RaisePropertyChanged("CurrentCustomShapeBorderColor");
            }
        }

        public DelegateCommand<object> ChangeCustomShapeFillColorCommand { get; set; }

        public DelegateCommand ChangeCustomShapeFillColorStartedCommand { get; set; }
        public DelegateCommand ChangeCustomShapeFillColorEndCommand { get; set; }

        public DelegateCommand<object> ChangeCustomShapeBorderColorCommand { get; set; }

        public DelegateCommand ChangeCustomShapeBorderColorStartedCommand { get; set; }

        public DelegateCommand ChangeCustomShapeBorderColorEndCommand { get; set; }

        /// <summary>
        /// Loads the shape's fill and stroke colours into the current-colour properties. With null,
        /// both colours are cleared but CustomShapeSwElement keeps its previous shape.
        /// </summary>
        public void SetCustomShapeOptionElement(SWCustomShape swElement)
        {
            if (swElement != null)
            {
                CustomShapeSwElement = swElement;
                CurrentCustomShapeFillColor = CustomShapeSwElement.StrFillColor;
                CurrentCustomShapeBorderColor = CustomShapeSwElement.StrStrokeColor;
            }
            else
            {
                CurrentCustomShapeFillColor = null;
                CurrentCustomShapeBorderColor = null;
            }
        }

        /// <summary>
        /// Applies the colour's string form to every selected designer item, then shows the fill of
        /// CustomShapeSwElement as the current colour.
        /// </summary>
        public void ChangeCustomShapeFillColorExecuted(object obj)
        {
            foreach (var item in ServiceRegistry.Selection)
            {
                DesignerItem designerItem = item as DesignerItem;
                if (designerItem != null)
                {
                    (designerItem.SwElement as SWCustomShape).StrFillColor = obj.ToString();
                }
            }
            // The displayed colour is read back from the option shape, not from the argument, and
            // this reads CustomShapeSwElement, which must already have been set through
            // SetCustomShapeOptionElement.
            CurrentCustomShapeFillColor = CustomShapeSwElement.StrFillColor;
        }

        /// <summary>
        /// Same as the fill command, applied to the stroke colour.
        /// </summary>
        public void ChangeCustomShapeBorderColorExecuted(object obj)
        {
            foreach (var item in ServiceRegistry.Selection)
            {
                DesignerItem designerItem = item as DesignerItem;
                if (designerItem != null)
                {
                    (designerItem.SwElement as SWCustomShape).StrStrokeColor = obj.ToString();
                }
            }
            CurrentCustomShapeBorderColor = CustomShapeSwElement.StrStrokeColor;
        }

        /// <summary>
        /// Snapshots colours, inner radius, point count and stroke thickness for every selected
        /// designer item into a list kept apart from the move and lock snapshots.
        /// </summary>
        public void CustomShapeHistoryStarted()
        {
            lstCustomShapeOperaterParam = new List<OperaterParamBase>();
            foreach (var item in ServiceRegistry.Selection)
            {
                DesignerItem designerItem = item as DesignerItem;
                if (designerItem != null)
                {
                    // The colours are read from the base element, while the shape-specific values
                    // need the SWCustomShape cast, which fails for a selected item of any other
                    // type.
                    CustomShapeOperaterParam param = new CustomShapeOperaterParam
                    {
                        ID = designerItem.ID,
                        CurrentCustomShapeBorderColorOld = designerItem.SwElement.StrStrokeColor,
                        CurrentCustomShapeFillColorOld = designerItem.SwElement.StrFillColor,
                        DblInnerRadiusOld = (designerItem.SwElement as SWCustomShape).DblInnerRadius,
                        DblPointCountOld = (designerItem.SwElement as SWCustomShape).DblPointCount,
                        IntStrokeThicknessOld = (designerItem.SwElement as SWCustomShape).IntStrokeThickness
                    };
                    lstCustomShapeOperaterParam.Add(param);
                }
            }
        }

        #endregion

    }
}
