/*
 * A WPF canvas that holds designer items and turns mouse and touch input into selection,
 * rubber-band selection and undoable edits. Mouse-down either toggles or replaces the selection,
 * or stores startPoint, and later mouse moves turn that point into a selection adorner. Touch
 * manipulation runs in three steps. Starting registers one ManipulationService per item ID and
 * records each group member's old geometry in historyParams. Delta forwards to that service only
 * while the entry exists. Completed fills in the new geometry, pushes one history entry and always
 * clears the shared state in its finally block. The remaining methods name, add, find, clone,
 * freeze and bound the child items.
 */
using BribeRex.Common;
using BribeRex.Common.Helpers;
using BribeRex.Designer.Adorners;
using BribeRex.Designer.DesignerItems;
using BribeRex.Designer.DesignerItems.Game;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.HistoryCenter.OperaterParameter.Stroke;
using BribeRex.ViewModels.Core;
using TalmeRen.Entity.Elements;
using TalmeRen.Entity.Elements.Pen;
using TalmeRen.Enumerates;
using TalmeRen.ExMessageBox;
using TalmeRen.Utilities;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Xml.Linq;

namespace BribeRex.Designer
{
    /// <summary>
    /// Represents the area on which the designer items are placed and arranged.
    /// </summary>
    public class DesignerCanvas : Canvas
    {
        public delegate void SelectionChangedEventHandler(Object sender, List<ISelectable> lstSelection);
        /// <summary>
        /// 选中Item变更事件
        /// </summary>
        public event SelectionChangedEventHandler SelectionChangedEvent;
        /// <summary>
        /// 当选中项发生变化时触发
        /// </summary>
        public virtual void OnSelectionChanged(List<ISelectable> lstSelection)
        {
            // Borders are updated before subscribers run, so handlers already see the new
            // dashed-border state; RefreshCanExecute then updates the view model's commands.
            ShowItemBounds(lstSelection);
            if (SelectionChangedEvent != null)
            {
                SelectionChangedEvent(this, lstSelection);
            }
            ServiceRegistry.DesignerVM.RefreshCanExecute();
        }

        /// <summary>
        /// 用于判断当前是按下鼠标左键才显示各个item的虚线边框
        /// </summary>
        /// <param name="lstSelection"></param>
        private void ShowItemBounds(List<ISelectable> lstSelection)
        {
            //如果是被选中项则显示虚线边框
            bool isShow = lstSelection.Count > 1;
            // The dashed border appears only when two or more items are selected, so a single
            // selected item is handled like an unselected one and gets false. For example, a
            // selection of one item hides every border, while a selection of three shows it on
            // those three.
            Children.OfType<DesignerItem>().ToList().ForEach(item =>
            {
                if (lstSelection.Contains(item))
                {
                    item.ShowItemBounds(isShow);
                }
                else
                {
                    item.ShowItemBounds(false);
                }
            });
        }


        public delegate void TextInputEventHandler();
        /// <summary>
        /// 文字输入发生时候触发事件
        /// </summary>
        public event TextInputEventHandler IsTextInputEvent;
        /// <summary>
        /// 具体的文字输入发生时候出发
        /// </summary>
        public void OnTextInput()
        {
            if (IsTextInputEvent != null)
            {
                IsTextInputEvent();
            }
        }

        /// <summary>
        /// The delegate held here is copied onto each adorner as OnMouseMove creates it. Changing
        /// this field later only affects adorners created after the change.
        /// </summary>
        public System.Action SelectionAdornerMoved;//打开中心区之前，使用教鞭移动教具的处理方法

        internal DesignerPage currentPage;

        /// <summary>
        /// Set only when the press lands on the canvas itself. While it has a value and the left
        /// button is held, each mouse move asks SelectionAdorner.CreateAdorner for an adorner. It
        /// is cleared once the button is up and by RemoveSelctionAdorner.
        /// </summary>
        private Point? startPoint;

        /// <summary>
        /// Reset when a manipulation starts and set once a delta is forwarded to a registered
        /// service. OnManipulationCompleted writes history only when it is true, so a touch without
        /// movement records nothing. The flag is shared by every concurrent manipulation on this
        /// canvas.
        /// </summary>
        private bool isManipulationChanged;

        internal SelectionService SelectionService { get; set; }

        /// <summary>
        /// Holds the before-state entries added in OnManipulationStarting. OnManipulationCompleted
        /// fills in their new values, adds them as one history entry, and clears the list in its
        /// finally block.
        /// </summary>
        private List<OperaterParamBase> historyParams = new List<OperaterParamBase>();

        #region constructor

        public DesignerCanvas()
        {
            SelectionService = new SelectionService(this);
        }
        #endregion

        #region selector decorator
        /// <summary>
        /// Acts only in teaching mode when a selector view exists and the operation type is None or
        /// DrawMath. It shows the view for the DesignerItems in the current selection, or closes it
        /// when isShow is false or nothing is selected.
        /// </summary>
        public void SetSelectorDecorator(bool isShow = true)
        {
            if (StartupManager.Instance.IsTeaching && ServiceRegistry.SelectorView != null)
            {
                if (ServiceRegistry.DesignerMode.OperationType == SWOperationType.None || ServiceRegistry.DesignerMode.OperationType == SWOperationType.DrawMath)
                {
                    if (isShow && SelectionService.CurrentSelection.Count > 0)
                    {
                        var di = SelectionService.CurrentSelection.OfType<DesignerItem>();
                        ServiceRegistry.SelectorView.Show(this, di);
                    }
                    else
                    {
                        ServiceRegistry.SelectorView.Close();
                    }
                }
            }
        }
        /// <summary>
        /// Unlike SetSelectorDecorator, this never closes the view: with an empty selection it
        /// leaves the view in whatever state it was.
        /// </summary>
        public void UpdateSelectorDecorator()
        {
            if(StartupManager.Instance.IsTeaching && ServiceRegistry.SelectorView != null)
            {
                if (ServiceRegistry.DesignerMode.OperationType == SWOperationType.None || ServiceRegistry.DesignerMode.OperationType == SWOperationType.DrawMath)
                {
                    if(SelectionService.CurrentSelection.Count>0)
                    {
                        var di = SelectionService.CurrentSelection.OfType<DesignerItem>();
                        ServiceRegistry.SelectorView.Show(this, di);
                    }
                }
            }
        }
        /// <summary>
        /// Unlike the two methods above, this has no teaching-mode or operation-type check.
        /// </summary>
        public void HideSelectorDecorator()
        {
            if (ServiceRegistry.SelectorView != null)
            {
                ServiceRegistry.SelectorView.Hide();
            }
        }
        #endregion

        /// <summary>
        /// 添加Item
        /// </summary>
        /// <param name="item"></param>
        public void AddItem(DesignerItem item)
        {
            // The name is the type name followed by one more than the largest numeric suffix
            // already in use for that type. For example, if "Text1" and "Text3" exist, the new
            // item becomes "Text4". The count is taken before the item joins Children, so the new
            // item is never counted against itself.
            var maxItemNum = GetMaxItemNum(item.SwElement.StrTypeName);
            item.SwElement.StrItemName = item.SwElement.StrTypeName + maxItemNum;
            Children.Add(item);
        }

        /// <summary>
        /// Returns 1 when no child has this type name. Gaps in the numbering are never reused.
        /// </summary>
        private int GetMaxItemNum(string typeName)
        {
            var result = 0;
            foreach (var o in this.Children.OfType<DesignerItem>())
            {
                if (o.SwElement.StrTypeName == typeName)
                {
                    // Substring expects each matching name to start with the type name. A name
                    // shorter than the type name makes it throw ArgumentOutOfRangeException, and
                    // how a non-numeric suffix converts is left to ToInt32.
                    var suffix = o.SwElement.StrItemName.Substring(typeName.Length);
                    result = Math.Max(result, suffix.ToInt32());
                }
            }
            
                result++;
            return result;
        }
        /// <summary>
        /// 移除Item
        /// </summary>
        /// <param name="item"></param>
        public void RemoveItem(DesignerItem item)
        {
            // The item releases its resources while it is still a child of the canvas, and only
            // then is removed.
            item.OnRelease();
            Children.Remove(item);
        }
        /// <summary>
        /// 通过ID获取对象
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public DesignerItem GetDesignerItemByID(Guid id)
        {
            // Returns null when no child has this ID; if several share it, the first in child
            // order wins.
            return this.Children.OfType<DesignerItem>().FirstOrDefault(o => o.ID == id);
        }

        /// <summary>
        /// 获取外包矩形
        /// </summary>
        /// <param name="items"></param>
        /// <returns></returns>
        public Rect GetBoundingRectangle(IEnumerable<DesignerItem> items)
        {
            // The starting values are extremes so that the first item replaces them. With an empty
            // sequence they reach the Rect constructor unchanged, and the result is not
            // Rect.Empty.
            double x1 = Double.MaxValue;
            double y1 = Double.MaxValue;
            double x2 = Double.MinValue;
            double y2 = Double.MinValue;

            foreach (DesignerItem item in items)
            {
                var itemBounds = item.GetBounds();
                x1 = Math.Min(itemBounds.X, x1);
                y1 = Math.Min(itemBounds.Y, y1);
                x2 = Math.Max(itemBounds.X + itemBounds.Width, x2);
                y2 = Math.Max(itemBounds.Y + itemBounds.Height, y2);
            }

            // For example, bounds (10,20,30,40) and (50,5,10,10) give x1=10, y1=5, x2=60 and
            // y2=60, so the result is the rect (10,5,50,55).
            return new Rect(new Point(x1, y1), new Point(x2, y2));
        }

        /// <summary>
        /// 获取选择区域的外包矩形
        /// </summary>
        /// <param name="items"></param>
        /// <returns></returns>
        public Rect GetBoundingRectangle(IEnumerable<DesignerItem> items, Rect region)
        {
            double x1 = Double.MaxValue;
            double y1 = Double.MaxValue;
            double x2 = Double.MinValue;
            double y2 = Double.MinValue;

            foreach (DesignerItem item in items)
            {
                var itemBounds = item.GetBounds();
                // Only items that touch the region count, and each contributes its whole bounds.
                // The result is therefore the union of the touching items, not clipped to the
                // region; if none touch, the starting extremes are returned as in the other
                // overload.
                if (region.IntersectsWith(itemBounds))
                {
                    x1 = Math.Min(itemBounds.X, x1);
                    y1 = Math.Min(itemBounds.Y, y1);
                    x2 = Math.Max(itemBounds.X + itemBounds.Width, x2);
                    y2 = Math.Max(itemBounds.Y + itemBounds.Height, y2);
                }
            }

            return new Rect(new Point(x1, y1), new Point(x2, y2));
        }

        /// <summary>
        /// 查找课件数据里是否已经有背景音乐
        /// </summary>
        /// <returns></returns>
        public MusicListItem FindMusicListItem()
        {
            MusicListItem result = null;



            // Returns the first MusicListItem in child order, or null when there is none.
            foreach (var item in Children)
            {
                if (item is MusicListItem)
                {
                    result = item as MusicListItem;
                    break;
                }
            }

            return result;
        }
        /// <summary>
        /// 查找所有图片对象
        /// </summary>
        /// <returns></returns>
        public List<ImageItem> FindPicItem()
        {
            List<ImageItem> result = new List<ImageItem>();

            // Returns every ImageItem in child order; an empty list when there are none.
            foreach(var item in Children)
            {
                if(item is ImageItem)
                {
                    result.Add(item as ImageItem);
                }
            }

            return result;

        }

        /// <summary>
        /// 查找课件中的音乐选段对象
        /// </summary>
        /// <returns></returns>
        public MusicSelPartItem FindMusicSelPartItem()
        {
            MusicSelPartItem result = null;
            // Returns the first MusicSelPartItem in child order, or null.
            foreach (var item in Children)
            {
                if (item is MusicSelPartItem)
                {
                    result = item as MusicSelPartItem;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// 冻结课件
        /// </summary>
        public void Frozen()
        {
            // Only DesignerItem children are frozen; other kinds of children are skipped.
            foreach (var item in Children)
            {
                if (item is DesignerItem)
                {
                    (item as DesignerItem).Frozen();
                }
            }
        }
        /// <summary>
        /// 解冻课件
        /// </summary>
        public void Unfrozen()
        {
            foreach (var item in Children)
            {
                if (item is DesignerItem)
                {
                    (item as DesignerItem).Unfrozen();
                }
            }
        }

        /// <summary>
        /// 释放临时对象
        /// </summary>
        public void ReleaseAllTempItem()
        {
            // A manual index is used because the collection can change during the loop.
            int i = 0;
            while (i < Children.Count)
            {
                if (Children[i] is DesignerItem)
                {
                    DesignerItem tempDI = (DesignerItem)Children[i];
                    if (tempDI.IsTempItem)
                    {
                        // The index is not advanced here, so whatever now sits at position i is
                        // examined next. The loop moves on only once the child at i is not a
                        // temporary item.
                        DesignerVM.UnGroupByItem(tempDI);
                        continue;
                    }
                }
                i++;
            }
        }

        /// <summary>
        /// 克隆
        /// </summary>
        public void CloneCurrentSelection()
        {
            // A snapshot list, because the selection is cleared and rebuilt further down.
            var lstSel = SelectionService.CurrentSelection.OfType<DesignerItem>().ToList();
            List<DesignerItem> lstClone = new List<DesignerItem>();
            List<HistoryCenter.OperaterParameter.OperaterParamBase> lstOpt = new List<OperaterParamBase>();
            // Holds a group's ID from before SetANewID while its members are repointed in the
            // second loop.
            Guid odlId = new Guid();
            foreach (DesignerItem item in lstSel)
            {
                DesignerItem clone = DesignerItemFactory.Create(item.SwElement.Clone());
                clone.SetDynamicAssignment();
                if (item.IsGroup)
                {
                    // A group's clone keeps the source group's ID for now, so that the second loop
                    // can find clones whose ParentID equals it.
                    clone.SwElement.ID = item.ID;
                }
                if (clone != null)
                {
                    lstClone.Add(clone);
                }
            }
            foreach (DesignerItem di in lstClone)
            {
                // Each copy is offset 15 units right and down; for example, (100,40) becomes
                // (115,55).
                di.SwElement.DblX = di.SwElement.DblX + 15;
                di.SwElement.DblY = di.SwElement.DblY + 15;
                // The group's old ID must be read before SetANewID replaces it. After that, every
                // clone whose ParentID equals the old ID is repointed to the group's new ID. The
                // whole list is scanned, so members are repointed whether they come before or
                // after their group.
                if (di.IsGroup)
                {
                    odlId = di.SwElement.ID;
                }
                di.SwElement.SetANewID();
                if (di.IsGroup)
                {
                    lstClone.ForEach(o =>
                    {
                        if (o.ParentID == odlId)
                        {
                            o.ParentID = di.ID;
                        }
                    });
                }
                ServiceRegistry.DesignerPage.AddDesignerItem(di);
                // Each clone is recorded as a creation with no old element and a snapshot of the
                // new one, so undo can delete it.
                lstOpt.Add(new CreateDeleteItemOperaterParam()
                {
                    ID = di.SwElement.ID,
                    PageID = ServiceRegistry.DesignerPage.SwPage.Guid,
                    Type = di.SwElement.SwElementType,
                    SWElementOld = null,
                    SWElementNew = di.SwElement.Clone()
                });
            }
            
            // The selection is replaced by the clones, so the next copy or drag acts on them and
            // not on the originals.
            ServiceRegistry.SelectionService.ClearSelection();
            foreach (var item in lstClone)
            {
                
                ServiceRegistry.SelectionService.AddToSelection(item);
            }
            
            // Lays out the newly added clones before the selector view is shown for them.
            UpdateLayout();
            SetSelectorDecorator();

            //有添加的item粘贴情况下才添加history
            if (lstOpt.Count > 0)
            {
                // All clones go into one history entry, so a single undo removes the whole pasted
                // set.
                ServiceRegistry.HistoryHelper.AddHistory(lstOpt);
            }
        }
        protected override void OnPreviewTouchDown(TouchEventArgs e)
        {
            base.OnPreviewTouchDown(e);
        }
        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            // Three cases are handled. Ctrl or Shift on a non-page item toggles that item in the
            // selection. A plain press on an unselected item makes it the only selection. A press
            // on the bare canvas starts a rubber band. A plain press on an item that is already
            // selected changes nothing, so a multi-selection can be dragged as a whole.
            if (e.Source is DesignerItem)
            {
                DesignerItem designerItem = (e.Source as DesignerItem);
                if (designerItem.SwElement.SwElementType != SWElementType.PageContent__ && (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) != System.Windows.Input.ModifierKeys.None)
                {
                    // An item in edit mode keeps the press; this return also skips the base
                    // handler.
                    if (designerItem.EditMode == true) return;
                    if (designerItem.IsSelected)
                    {
                        SelectionService.RemoveFromSelection(designerItem);
                    }
                    else
                    {
                        SelectionService.AddToSelection(designerItem);
                    }
                }
                else if (!designerItem.IsSelected)
                {
                    // In teaching mode, the first press outside an item that is being edited only
                    // ends that editing. The press is marked handled, and the item under it is not
                    // selected.
                    if (StartupManager.Instance.IsTeaching)
                    {
                        var lstEditingItems=ServiceRegistry.Selection.OfType<DesignerItem>().Where(a=>a.IsEditing).ToList();
                        if(lstEditingItems.Any())
                        {
                            lstEditingItems.ForEach(a =>
                            {
                                a.EndEditState();
                            });
                            e.Handled = true;
                            return;
                        }
                    }
                    SelectionService.SelectItem(designerItem);
                    designerItem.UpdateLayout();
                    // Capturing the move thumb lets the drag begin with the same press that
                    // selected the item.
                    designerItem.MoveThumb?.CaptureMouse();
                }
            }
            else if (e.Source == this)
            {
                // The start point is kept for OnMouseMove, and the selection is cleared with
                // change notification.
                startPoint = e.GetPosition(this);
                SelectionService.ClearAndCallSelectionChanged();
            }
            base.OnPreviewMouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            // Releasing the left button ends any pending rubber band.
            if (e.LeftButton != MouseButtonState.Pressed)
                startPoint = null;

            if (startPoint.HasValue)
            {
                AdornerLayer adornerLayer = AdornerLayer.GetAdornerLayer(this);
                if (adornerLayer != null)
                {
                    // The factory is given the current operation type and may return null, in
                    // which case no adorner is added.
                    SelectionAdorner adorner = SelectionAdorner.CreateAdorner(ServiceRegistry.DesignerMode.OperationType, this, startPoint);
                    if (adorner != null)
                    {
                        // In teaching mode, except in Navigation, the selector view is set up when
                        // the band selection completes.
                        if (StartupManager.Instance.IsTeaching && ServiceRegistry.DesignerMode.OperationType != SWOperationType.Navigation)
                        {
                            //当框选完成时设置默认Selector样式
                            adorner.CompleteSelection += SetSelectorDecorator;
                        }
                        adorner.SelectionAdornerMoved = this.SelectionAdornerMoved;
                        adornerLayer.Add(adorner);
                    }
                }
            }
        }

        /// <summary>
        /// Releases mouse capture and removes every SelectionAdorner on this canvas, leaving other
        /// adorners in place; errors are shown in a message box.
        /// </summary>
        internal void RemoveSelctionAdorner()
        {
            try
            {
                startPoint = null;
                AdornerLayer adornerLayer = AdornerLayer.GetAdornerLayer(this);
                if (adornerLayer != null)
                {
                    Adorner[] adorners = adornerLayer.GetAdorners(this);
                    if (adorners != null)
                    {
                        // After a removal the adorner array is fetched again and i stays the same,
                        // because the items that followed have shifted down. Only non-selection
                        // adorners advance i. The null check ends the loop once no adorners
                        // remain.
                        for (int i = 0; adorners != null && i < adorners.Length; )
                        {
                            SelectionAdorner selectionAdorner = adorners[i] as SelectionAdorner;
                            if (selectionAdorner != null)
                            {
                                if (selectionAdorner.IsMouseCaptured)
                                {
                                    selectionAdorner.ReleaseMouseCapture();
                                }
                                adornerLayer.Remove(selectionAdorner);
                                adorners = adornerLayer.GetAdorners(this);//用于维护后面的取出的集合
                            }
                            else
                            {
                                i++;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }

        }
        /// <summary>
        /// One ManipulationService per item ID being manipulated, which lets several touches drive
        /// different items at once. The entry is added in OnManipulationStarting and removed in the
        /// finally block of OnManipulationCompleted.
        /// </summary>
        Dictionary<Guid, ManipulationService> dictManipulation = new Dictionary<Guid, ManipulationService>();
        protected override void OnManipulationStarting(ManipulationStartingEventArgs e)
        {
            isManipulationChanged = false;
            try
            {
                DesignerItem designerItem = (DesignerItem)e.Source;
                // A second touch on an item that is already being manipulated is ignored.
                if (dictManipulation.ContainsKey(designerItem.ID))
                {
                    return;
                }

                if (designerItem.SwElement.IsLock)
                {
                    return;
                }

                List<IGroupable> lstMembers = SelectionService.GetGroupMembers(designerItem);

                DesignerItem root = null;
                // Within a group, the group's root is manipulated so that all members move
                // together; a lone item is its own root.
                if (lstMembers.Count > 1)
                {
                    root = SelectionService.GetRoot(Children.OfType<DesignerItem>(), designerItem) as DesignerItem;
                }
                else
                {
                    root = designerItem;
                }
                // Old geometry is captured for every group member. Pen strokes also store their
                // stylus points as JSON, LineSegmentItem members get no entry, and all others get
                // a MoveResizeRotate entry.
                foreach (var member in lstMembers)
                {
                    DesignerItem memberItem = member as DesignerItem;
                    if (memberItem is PenStrokeItem)
                    {
                        historyParams.Add(new SWStrokeBoundsOperaterParam()
                        {
                            ID = memberItem.ID,
                            Type = memberItem.SwElement.SwElementType,
                            OldX = memberItem.SwElement.DblX,
                            OldY = memberItem.SwElement.DblY,
                            OldWidth = memberItem.SwElement.DblWidth,
                            OldHeight = memberItem.SwElement.DblHeight,
                            OldRotate = memberItem.SwElement.DblRotate,
                            OldStylusPoints = JsonHelper.ToJson((memberItem.SwElement as SWStroke).StylusPoints)
                        });
                    }
                    else if (!(memberItem is LineSegmentItem))
                    {
                        historyParams.Add(new MoveResizeRotateOperaterParam()
                        {

                            ID = memberItem.ID,
                            Type = memberItem.SwElement.SwElementType,
                            Action = SWOperationAction.MoveResizeRotate,
                            DblLocationXOld = memberItem.SwElement.DblX,
                            DblLocationYOld = memberItem.SwElement.DblY,
                            DblWidthOld = memberItem.SwElement.DblWidth,
                            DblHeightOld = memberItem.SwElement.DblHeight,
                            RotateAngelOld = memberItem.SwElement.DblRotate
                        });
                    }
                }

                //game不允许多点触摸
                if (designerItem is GameItem && dictManipulation.Count(p => p.Key != designerItem.ID && p.Value.manipulationItem is GameItem) > 0)
                {
                    return;
                }
                
                ManipulationService eventHandle = new ManipulationService();
                eventHandle.ManipulationStarting(this, root, e);
                dictManipulation.Add(designerItem.ID, eventHandle);

                if (designerItem is GameDragItem)
                {
                    ServiceRegistry.GameService.DragItemStrat(designerItem);
                }

                // In EbagTeaching mode, an unlocked cloneable root is selected and a touch
                // clone-drag starts. While that clone is in progress, OnManipulationDelta returns
                // early.
                if (StartupManager.Instance.Mode == AppStartupMode.EbagTeaching && !root.SwElement.IsLock && root.SwElement.IsClone)
                {
                    if (!root.IsSelected)
                    {
                        SelectionService.SelectItem(root);
                    }
                    MoveCloneHelper.Instance.MoveType = TouchType.Touch;
                    MoveCloneHelper.Instance.DragStart(null);
                }
                else if (StartupManager.Instance.Mode == AppStartupMode.EbagTeaching)
                {
                    // PressedPoint is reset to zero just below. Half a second later, a vector
                    // shorter than 5 counts as a hold; for example, a length of 3 sets
                    // IsHoldOnPressed and a length of 12 clears it. An item that is already marked
                    // as held is left as it is.
                    TimeHelper.Instance.WaitSomeTimeRun(TimeSpan.FromSeconds(0.5),()=> {
                        if (!designerItem.IsHoldOnPressed)
                        {
                            if (ScreenHelper.Instance.PressedPoint != null && ScreenHelper.Instance.PressedPoint.Value.Length < 5)
                            {
                                designerItem.IsHoldOnPressed = true;
                            }
                            else
                            {
                                designerItem.IsHoldOnPressed = false;
                            }
                        }
                    });
                    ScreenHelper.Instance.PressedPoint = new Vector(0, 0);
                }

            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
            }
        }

        protected override void OnManipulationDelta(ManipulationDeltaEventArgs e)
        {
            try
            {
                // While a clone drag is in progress, the clone helper handles movement and the
                // delta is not applied to the item.
                if (MoveCloneHelper.Instance.OnClone) { return; }//正在克隆，则直接退出

                if (e.Source is DesignerItem)
                {
                    DesignerItem designerItem = (DesignerItem)e.Source;

                    // Deltas are applied only to registered items. The first applied delta hides
                    // the selector view and marks the manipulation as changed for history.
                    if (dictManipulation.ContainsKey(designerItem.ID))
                    {
                        dictManipulation[designerItem.ID].ManipulationDelta(e);
                        HideSelectorDecorator();
                        isManipulationChanged = true;
                    }
                    if (ScreenHelper.Instance.PressedPoint.HasValue)
                    {
                        ServiceRegistry.ThrowMinorScreen(ScreenHelper.Instance.PressedPoint.Value, designerItem);//拖动画面（如果是拖动过界）
                    }

                }

            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
            }
        }

        protected override void OnManipulationCompleted(ManipulationCompletedEventArgs e)
        {
                // Declared outside the try block so the finally block can remove this item's entry
                // even after an error.
                DesignerItem item = null;
            try
            {
                if (e.Source is DesignerItem)
                {
                    item = (DesignerItem)e.Source;
                    if (dictManipulation.ContainsKey(item.ID))
                    {
                        bool isThrowMinor = false;
                        // The service can return further history entries, which are added to the
                        // ones captured when the manipulation started.
                        var lstParms = dictManipulation[item.ID].ManipulationCompleted(e);
                        if (lstParms != null && lstParms.Any())
                        {
                            historyParams.AddRange(lstParms);
                        }

                        if (!item.IsSelected)
                        {
                            SelectionService.SelectItem(item);
                        }

                        // Before-entries are matched to members by ID; a member with no entry of
                        // the expected type is skipped.
                        if (historyParams.Count > 0 && isManipulationChanged)
                        {
                            var members = SelectionService.GetGroupMembers(item);
                            foreach (var member in members)
                            {
                                DesignerItem memberItem = member as DesignerItem;
                                memberItem.IsHoldOnPressed = false;
                                if (memberItem is PenStrokeItem)
                                {
                                    SWStrokeBoundsOperaterParam optParm = historyParams.FirstOrDefault(p => p.ID.Equals(memberItem.ID)) as SWStrokeBoundsOperaterParam;
                                    if (optParm != null)
                                    {
                                        optParm.NewX = memberItem.SwElement.DblX;
                                        optParm.NewY = memberItem.SwElement.DblY;
                                        optParm.NewWidth = memberItem.SwElement.DblWidth;
                                        optParm.NewHeight = memberItem.SwElement.DblHeight;
                                        optParm.NewRotate = memberItem.SwElement.DblRotate;
                                        optParm.NewStylusPoints = JsonHelper.ToJson((memberItem.SwElement as SWStroke).StylusPoints);
                                    }
                                }
                                else if (!(memberItem is LineSegmentItem))
                                {
                                    MoveResizeRotateOperaterParam optParm = historyParams.FirstOrDefault(p => p.ID.Equals(memberItem.ID)) as MoveResizeRotateOperaterParam;
                                    if (optParm != null)
                                    {
                                        optParm.DblLocationXNew = memberItem.SwElement.DblX;
                                        optParm.DblLocationYNew = memberItem.SwElement.DblY;
                                        optParm.DblWidthNew = memberItem.SwElement.DblWidth;
                                        optParm.DblHeightNew = memberItem.SwElement.DblHeight;
                                        optParm.RotateAngelNew = memberItem.SwElement.DblRotate;
                                        // IsMoved is read before and after OnDragCompleted, so
                                        // undo can restore the flag as it was. OnDragCompleted
                                        // runs only when the entry reports a move.
                                        optParm.IsMovedOld = memberItem.SwElement.IsMoved;
                                        if (optParm.IsMoved)
                                        {
                                            memberItem.OnDragCompleted();
                                        }
                                        optParm.IsMovedNew = memberItem.SwElement.IsMoved;
                                    }
                                }
                                // A member dragged onto another window is handed to
                                // ThrowMinorScreen, and its flag is reset. In that case the
                                // selector view is not shown again here.
                                if (memberItem.IsDragToOtherWindows != 0)
                                {
                                    ScreenHelper.Instance.ThrowMinorScreen?.Invoke(memberItem);
                                    memberItem.IsHoldOnPressed = false;
                                    memberItem.IsDragToOtherWindows = 0;
                                    isThrowMinor = true;
                                }
                                else
                                {
                                    memberItem.IsHoldOnPressed = false;
                                }
                            }


                            if (historyParams.Count > 0)
                            {
                                // All members' changes form one history entry, so one undo
                                // restores the whole group.
                                ServiceRegistry.HistoryHelper.AddHistory(historyParams);
                            }
                            historyParams.Clear();
                        }

                        if (!isThrowMinor)
                        {
                            SetSelectorDecorator();
                        }
                    }

                    // The game drag is reported as complete even when the item had no registered
                    // manipulation.
                    if (item is GameDragItem)
                    {
                        ServiceRegistry.GameService.DragItemCompeleted(item);
                    }

                }
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
            }
            finally
            {
                // This shared state is reset however the manipulation ended. Removing the entry
                // lets the next OnManipulationStarting register this item again.
                ScreenHelper.Instance.PressedPoint = null;
                historyParams.Clear();
                isManipulationChanged = false;
                if (item != null)
                {
                    dictManipulation.Remove(item.ID);
                }
            }

        }
    }
}
