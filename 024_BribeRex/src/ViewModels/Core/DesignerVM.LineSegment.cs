/*
 * Holds the line-segment and mind-map-tree part of the designer view model, which works on
 * whatever the shared selection currently holds. Line-segment style and length edits run as paired
 * Start and End steps. The Start step ends any pending geometry edit, records the affected items
 * in _previousLineSegmentItems and opens an edit on each. The End step closes those edits and
 * pushes the returned history parameters to the history helper. Arrow and dotted changes each push
 * one batched history entry straight away. Option-panel values are copied from the first selected
 * line segment into backing fields, and combo-box indices are converted to and from the style
 * enums.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using BribeRex.Common;
using BribeRex.Designer;
using BribeRex.Designer.DesignerItems;
using BribeRex.HistoryCenter;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.HistoryCenter.OperaterParameter.Tree;
using TalmeRen.Entity.Elements;
using TalmeRen.Entity.Elements.NodeTree;
using TalmeRen.Enumerates;

namespace BribeRex.ViewModels.Core
{
    public partial class DesignerVM : NotificationObject
    {
        /// <summary>
        /// Only a line segment that already has sub-lines can have its points reset. The first such
        /// item in the selection is selected through the selection service and put into
        /// point-adjust mode; line segments without sub-lines are skipped.
        /// </summary>
        private void LineSegmentResetPointCommandExecute()
        {
            var selectedLineSegmentItems = ServiceRegistry.Selection.OfType<LineSegmentItem>().ToList();
            if(!selectedLineSegmentItems.Any(a => a.HasSubLine))
            {
                return;
            }

            var selectedLineSegmentItem = selectedLineSegmentItems.FirstOrDefault(a => a.HasSubLine);
            if(selectedLineSegmentItem==null)
            {
                return;
            }

            ServiceRegistry.SelectionService.SelectItem(selectedLineSegmentItem);
            selectedLineSegmentItem.BeginAdjustLinePoint();
        }

        public DelegateCommand LineSegmentSelectedFillColorEndCommand
        {
            get;
            set;
        }

        /// <summary>
        /// Ends with the start of fill mode, because filling is started by
        /// StartFillLineSegmentRegion rather than completed here.
        /// </summary>
        private void LineSegmentSelectedFillColorEndCmdExecuted()
        {
            this.StartFillLineSegmentRegion();
        }

        public DelegateCommand LineSegmentChangeBorderColorStartCommand
        {
            get;
            set;
        }

        /// <summary>
        /// Border colour and border thickness share the same Start and End pair, so both go through
        /// one snapshot and history path.
        /// </summary>
        private void LineSegmentChangeBorderColorStartCmdExecuted()
        {
            this.StartChangeLineSegmentStyle();
        }

        public DelegateCommand LineSegmentChangeBorderColorEndCommand
        {
            get;
            set;
        }

        private void LineSegmentChangeBorderColorEndCmdExecuted()
        {
            this.EndChangeLineSegmentStyle();
        }

        public DelegateCommand LineSegmentChangeBorderThicknessStartCommand
        {
            get;
            set;
        }

        private void LineSegmentChangeBorderThicknessStartCmdExecuted()
        {
            this.StartChangeLineSegmentStyle();
        }

        public DelegateCommand LineSegmentChangeBorderThicknessEndCommand
        {
            get;
            set;
        }

        private void LineSegmentChangeBorderThicknessEndCmdExecute()
        {
            this.EndChangeLineSegmentStyle();
        }

        public DelegateCommand LineSegmentChangeLineLengthStartCommand
        {
            get;
            set;
        }

        private void LineSegmentChangeLineLengthStartCmdExecuted()
        {
            this.StartChangeLineSegmentMainLineLength();
        }

        public DelegateCommand LineSegmentChangeLineLengthEndCommand
        {
            get;
            set;
        }

        private void LineSegmentChangeLineLengthEndCmdExecute()
        {
            this.EndChangeLineSegmentMainLineLength();
        }

        /// <summary>
        /// Fills the option panel from the first selected line segment only. Assigning the backing
        /// fields and raising notifications by name updates the bindings without going through the
        /// property setters. For example, with two segments selected, the panel shows the first
        /// one's colour, thickness and styles, and length setting is disabled because the count is
        /// not 1.
        /// </summary>
        public void InitialLineSegmentOptionValue()
        {
            var selectedLineSegmentItems = ServiceRegistry.Selection.OfType<LineSegmentItem>().ToList();
            if (!selectedLineSegmentItems.Any())
            {
                return;
            }

            var selectedLineSegment = selectedLineSegmentItems[0];
            lineSegmentBorderColor = selectedLineSegment.BorderColorString;
            RaisePropertyChanged("LineSegmentBorderColor");

            lineSegmentStrokeThickness = selectedLineSegment.StrokeThickness;
            RaisePropertyChanged("LineSegmentStrokeThickness");

            // An unknown dotted style maps to index 0, the same index as None.
            this.lineSegmentDottedStyleIndex = this.ConvertSwDottedStyleToIndex(selectedLineSegment.DottedStyle);
            RaisePropertyChanged("LineSegmentDottedStyleIndex");

            // An arrow style outside the five mapped values gives index -1.
            this.lineSegmentArrowStyleIndex = this.ConvertArrowStyleToIndex(selectedLineSegment.ArrowStyle);
            RaisePropertyChanged("LineSegmentArrowStyleIndex");

            lineSegmentMainLineLength = selectedLineSegment.MainLineLength;
            RaisePropertyChanged("LineSegmentMainLineLength");
            LineSegmentIsLineLengthSettingEnabled = selectedLineSegmentItems.Count == 1;
        }

        /// <summary>
        /// Calls EndEditState on every item in _previousGeometry3DItems that is still editing, from
        /// the last item to the first. It then empties the list and restores the arrow cursor. When
        /// the list is already empty it returns early, and the cursor is left unchanged.
        /// </summary>
        private void TryToEndPreviousLineSegmentItemEditState()
        {
            if (!this._previousGeometry3DItems.Any())
            {
                return;
            }

            for (int i = this._previousGeometry3DItems.Count - 1; i >= 0; i--)
            {
                var item = this._previousGeometry3DItems[i];
                if(item.IsEditing)
                {
                    item.EndEditState();
                }
            }

            this._previousGeometry3DItems.Clear();
            SetLineSegmentOptionPanelCursor(true);
        }

        /// <summary>
        /// isChecked true starts drawing sub-lines on the selected segment and shows a tip; false
        /// ends sub-line drawing. The cursor is reset to the arrow first, even when nothing is
        /// selected.
        /// </summary>
        private void AddSubLine(bool isChecked)
        {
            this.SetLineSegmentOptionPanelCursor(true);
            if (ServiceRegistry.Selection.Count == 0)
            {
                return;
            }

            // With several items selected, the selection is narrowed to the first line segment so
            // that only one item is affected.
            if(ServiceRegistry.Selection.Count>1)
            {
                this.SelectSingleLineSegmentItem();
            }

            // After narrowing, the first selected item must be a line segment; if it is any other
            // kind of item, nothing happens.
            var selectedLineSegmentItem = ServiceRegistry.Selection[0] as LineSegmentItem;
            if (selectedLineSegmentItem==null)
            {
                return;
            }

            if(isChecked)
            {
                ServiceRegistry.WinBase.ShowTipMsg("点击鼠标右键可退出绘制", true, 5);
                selectedLineSegmentItem.BeginAddSubLine();
            }
            else
            {
                selectedLineSegmentItem.EndDrawSubLine();

            }
        }

        /// <summary>
        /// Opens a style edit on every selected line segment and remembers them for
        /// EndChangeLineSegmentStyle. Segments without sub-lines open a main-line history snapshot;
        /// segments with sub-lines start a property adjustment instead. Any pending geometry edit
        /// is ended first so that two edit states are not open at once.
        /// </summary>
        private void StartChangeLineSegmentStyle()
        {
            var selectedLineSegmentItems = ServiceRegistry.Selection.OfType<LineSegmentItem>().ToList();
            if (!selectedLineSegmentItems.Any())
            {
                return;
            }

            this.TryToEndPreviousLineSegmentItemEditState();

            // The list is cleared before it is filled, so a Start with no matching End replaces
            // the earlier set instead of adding to it.
            this._previousLineSegmentItems.Clear();
            foreach (var selectedLineSegmentItem in selectedLineSegmentItems)
            {
                this._previousLineSegmentItems.Add(selectedLineSegmentItem);
                if(!selectedLineSegmentItem.HasSubLine)
                {
                    selectedLineSegmentItem.MainLineStyleSettingHistoryStarted();
                }
                else
                {
                    selectedLineSegmentItem.StartAdjustLineProperty();
                }
            }
        }

        /// <summary>
        /// Closes the edits opened by StartChangeLineSegmentStyle, using the same sub-line test to
        /// choose the matching end call. Null results are dropped, and the remaining parameters go
        /// into one history entry, so a change to three segments can be undone in one step.
        /// </summary>
        private void EndChangeLineSegmentStyle()
        {
            if (!this._previousLineSegmentItems.Any())
            {
                return;
            }

            List<OperaterParamBase> lstOperaterParms = new List<OperaterParamBase>();
            foreach (var selectedLineSegmentItem in this._previousLineSegmentItems)
            {
                OperaterParamBase operaterParam;
                if (!selectedLineSegmentItem.HasSubLine)
                {
                    operaterParam = selectedLineSegmentItem.MainLineStyleSettingHistoryEnd();
                }
                else
                {
                    operaterParam = selectedLineSegmentItem.EndAdjustLineProperty();
                }

                if (operaterParam != null)
                {
                    lstOperaterParms.Add(operaterParam);
                }
            }
            // Cleared before the history is added, so a second End without a new Start finds the
            // list empty and returns.
            this._previousLineSegmentItems.Clear();

            if (lstOperaterParms.Any())
            {
                ServiceRegistry.HistoryHelper.AddHistory(lstOperaterParms);
            }
        }

        /// <summary>
        /// Length is edited on one segment only: the first selected line segment. When several are
        /// selected, that segment is selected again through the selection service.
        /// </summary>
        private void StartChangeLineSegmentMainLineLength()
        {
            var selectedLineSegmentItems = ServiceRegistry.Selection.OfType<LineSegmentItem>().ToList();
            if (!selectedLineSegmentItems.Any())
            {
                return;
            }
            this.TryToEndPreviousLineSegmentItemEditState();

            this._previousLineSegmentItems.Clear();

            if(selectedLineSegmentItems.Count>1)
            {
                ServiceRegistry.SelectionService.SelectItem(selectedLineSegmentItems[0]);
            }
            this._previousLineSegmentItems.Add(selectedLineSegmentItems[0]);
            if (!selectedLineSegmentItems[0].HasSubLine)
            {
                selectedLineSegmentItems[0].MainLineStyleSettingHistoryStarted();
            }
            else
            {
                selectedLineSegmentItems[0].StartAdjustLineLength();
            }
        }

        /// <summary>
        /// Only the first remembered item is handled. A plain main line adds its own history entry
        /// here. A segment with sub-lines calls EndAdjustLineLength, and no history is added in
        /// this method.
        /// </summary>
        private void EndChangeLineSegmentMainLineLength()
        {
            if (!this._previousLineSegmentItems.Any())
            {
                return;
            }

            if(!this._previousLineSegmentItems[0].HasSubLine)
            {
                var operaterParam = this._previousLineSegmentItems[0].MainLineStyleSettingHistoryEnd();
                if (operaterParam!=null)
                {
                    ServiceRegistry.HistoryHelper.AddHistory(operaterParam);
                }
            }
            else
            {
                this._previousLineSegmentItems[0].EndAdjustLineLength();
            }
        }

        /// <summary>
        /// Any pending edit is ended before the selection is checked, so it is ended even when
        /// there is nothing to fill.
        /// </summary>
        private void StartFillLineSegmentRegion()
        {
            this.TryToEndPreviousLineSegmentItemEditState();

            var selectedLineSegmentItems = ServiceRegistry.Selection.OfType<LineSegmentItem>().ToList();
            if (!selectedLineSegmentItems.Any(a => a.HasSubLine))
            {
                return;
            }

            var selectedLineSegmentItem = selectedLineSegmentItems.FirstOrDefault(a => a.HasSubLine);
            if (selectedLineSegmentItem == null)
            {
                return;
            }

            ServiceRegistry.SelectionService.SelectItem(selectedLineSegmentItem);
            // The fill cursor is set after TryToEndPreviousLineSegmentItemEditState, because that
            // call can reset the cursor to the arrow.
            this.SetLineSegmentOptionPanelCursor(false);
            ServiceRegistry.WinBase.ShowTipMsg("鼠标移到封闭区域可进行填充，点击右键或非封闭区域可退出填充模式", true, 7);
            
            // The current GeometryFillColor is passed as a string to the segment, which then
            // handles the fill mode.
            selectedLineSegmentItem.BeginToFillGeometryColor(this.GeometryFillColor.ToString());
        }

        /// <summary>
        /// Applies the arrow style chosen in the panel to every selected segment. Each segment's
        /// history parameter is collected, and non-null ones are pushed as one batched entry.
        /// </summary>
        private void ChangeLineSegmentArrowStyle()
        {
            var selectedLineSegmentItems = ServiceRegistry.Selection.OfType<LineSegmentItem>().ToList();
            if (!selectedLineSegmentItems.Any())
            {
                return;
            }

            var arrowStyle = ConvertToArrowStyle(this.LineSegmentArrowStyleIndex);
            List<OperaterParamBase> lstOperaterParams = new List<OperaterParamBase>();
            foreach (var selectedLineSegmentItem in selectedLineSegmentItems)
            {
                var operaterParam = selectedLineSegmentItem.SetLineStartEndPointStyleReturnHistory(arrowStyle);
                if (operaterParam != null)
                {
                    lstOperaterParams.Add(operaterParam);
                }
            }

            if (lstOperaterParams.Any())
            {
                ServiceRegistry.HistoryHelper.AddHistory(lstOperaterParams);
            }
        }

        /// <summary>
        /// Index order follows the combo box: 0 None, 1 Arrow, 2 Diamond, 3 Dot, 4 Triangle. Any
        /// other index, such as 7 or -1, falls back to None.
        /// </summary>
        private SWArrowStyle ConvertToArrowStyle(int index)
        {
            switch (index)
            {
                case 0:
                    return SWArrowStyle.None;
                case 1:
                    return SWArrowStyle.Arrow;
                case 2:
                    return SWArrowStyle.Diamond;
                case 3:
                    return SWArrowStyle.Dot;
                case 4:
                    return SWArrowStyle.Triangle;
                default:
                    return SWArrowStyle.None;

            }
        }

        /// <summary>
        /// Reverse of ConvertToArrowStyle. Unlike the dotted conversion, an unmatched style gives
        /// -1, not 0.
        /// </summary>
        private int ConvertArrowStyleToIndex(SWArrowStyle swArrowStyle)
        {
            switch (swArrowStyle)
            {
                case SWArrowStyle.None:
                    return 0;
                case SWArrowStyle.Arrow:
                    return 1;
                case SWArrowStyle.Diamond:
                    return 2;
                case SWArrowStyle.Dot:
                    return 3;
                case SWArrowStyle.Triangle:
                    return 4;
            }

            return -1;
        }

        /// <summary>
        /// Works like ChangeLineSegmentArrowStyle, but for the dash pattern: one batched history
        /// entry for all selected segments.
        /// </summary>
        private void ChangeLineSegmentDottedStyle()
        {
            var selectedLineSegmentItems = ServiceRegistry.Selection.OfType<LineSegmentItem>().ToList();
            if (!selectedLineSegmentItems.Any())
            {
                return;
            }

            var dottedStyle = ConvertToDottedStyle(this.LineSegmentDottedStyleIndex);
            List<OperaterParamBase> lstOperaterParms = new List<OperaterParamBase>();
            foreach (var selectedLineSegmentItem in selectedLineSegmentItems)
            {
                var operaterParam = selectedLineSegmentItem.SetLineDottedStyleReturnHistory(dottedStyle);
                if (operaterParam != null)
                {
                    lstOperaterParms.Add(operaterParam);
                }
            }

            if (lstOperaterParms.Any())
            {
                ServiceRegistry.HistoryHelper.AddHistory(lstOperaterParms);
            }
        }

        /// <summary>
        /// Index 0 None, 1 Real, 2 Dash, 3 Dot. Any other index becomes None, so index 5 becomes
        /// None and converts back to 0.
        /// </summary>
        private SWDottedStyle ConvertToDottedStyle(int index)
        {
            switch (index)
            {
                case 0:
                    return SWDottedStyle.None;
                case 1:
                    return SWDottedStyle.Real;
                case 2:
                    return SWDottedStyle.Dash;
                case 3:
                    return SWDottedStyle.Dot;
                default:
                    return SWDottedStyle.None;
            }
        }

        private int ConvertSwDottedStyleToIndex(SWDottedStyle swDottedStyle)
        {
            switch (swDottedStyle)
            {
                case SWDottedStyle.None:
                    return 0;
                case SWDottedStyle.Real:
                    return 1;
                case SWDottedStyle.Dash:
                    return 2;
                case SWDottedStyle.Dot:
                    return 3;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Clears the whole selection and then selects only the first line segment found; a
        /// selection with no line segment is left as it is.
        /// </summary>
        private void SelectSingleLineSegmentItem()
        {
            var selectedLineSegmentItem = ServiceRegistry.Selection.OfType<LineSegmentItem>().FirstOrDefault();
            if(selectedLineSegmentItem!=null)
            {
                ServiceRegistry.SelectionService.ClearSelection();
                ServiceRegistry.SelectionService.SelectItem(selectedLineSegmentItem);
            }
        }

        /// <summary>
        /// Sets the backing field directly and raises the change by name, so the toggle button
        /// unchecks without running the IsCheckedSubLineTgBtn setter.
        /// </summary>
        public void UnCheckSubLineTgBtn()
        {
            this.isCheckedSubLineTgBtn = false;
            RaisePropertyChanged("IsCheckedSubLineTgBtn");
        }

        /// <summary>
        /// Syncs the panel index from a style given by the caller, through the backing field,
        /// without applying the style to any item.
        /// </summary>
        public void SetLineSegmentArrowStyle(SWArrowStyle swArrowStyle)
        {
            this.lineSegmentArrowStyleIndex = ConvertArrowStyleToIndex(swArrowStyle);
            RaisePropertyChanged("LineSegmentArrowStyleIndex");
        }

        public void SetLineSegmentDottedStyle(SWDottedStyle swDottedStyle)
        {
            lineSegmentDottedStyleIndex = ConvertSwDottedStyleToIndex(swDottedStyle);
            RaisePropertyChanged("LineSegmentDottedStyleIndex");
        }

        /// <summary>
        /// true sets the standard arrow. false sets the fill cursor, which is loaded from a .cur
        /// file under the application base directory the first time it is needed and reused after
        /// that.
        /// </summary>
        public void SetLineSegmentOptionPanelCursor(bool isNormal)
        {
            if(isNormal)
            {
                this.LineSegmentOptionPanelCursor = Cursors.Arrow;
                return;
            }

            if(this._lineSegmentFillCursor==null)
            {
                string strPath = AppDomain.CurrentDomain.BaseDirectory + @"Images\Cursors\youqitong.cur";
                this._lineSegmentFillCursor = new Cursor(strPath);
            }
            this.LineSegmentOptionPanelCursor = this._lineSegmentFillCursor;
        }

        /// <summary>
        /// Sets the colour on every selected segment. Unlike the arrow and dotted changes, nothing
        /// here collects history parameters.
        /// </summary>
        private void ChangeLineSegmentBorderColor(string strColor)
        {
            var selectedLineSegmentItems = ServiceRegistry.Selection.OfType<LineSegmentItem>().ToList();
            if (!selectedLineSegmentItems.Any())
            {
                return;
            }

            foreach (var selectedLineSegmentItem in selectedLineSegmentItems)
            {
                selectedLineSegmentItem.SetLineBorderColor(strColor);
            }
        }

        /// <summary>
        /// Applies the thickness to every selected line segment; no history parameters are
        /// collected here.
        /// </summary>
        private void ChangeLineSegmentBorderThickness(int thickness)
        {
            var selectedLineSegmentItems = ServiceRegistry.Selection.OfType<LineSegmentItem>().ToList();
            if (!selectedLineSegmentItems.Any())
            {
                return;
            }

            foreach (var selectedLineSegmentItem in selectedLineSegmentItems)
            {
                selectedLineSegmentItem.SetLineBorderThickness(thickness);
            }
        }

        /// <summary>
        /// Sets the length on every selected segment, although StartChangeLineSegmentMainLineLength
        /// opens an edit only on the first one.
        /// </summary>
        private void ChangeLineSegmentMainLineLength(double length)
        {
            var selectedLineSegmentItems = ServiceRegistry.Selection.OfType<LineSegmentItem>().ToList();
            if (!selectedLineSegmentItems.Any())
            {
                return;
            }

            foreach (var selectedLineSegmentItem in selectedLineSegmentItems)
            {
                selectedLineSegmentItem.SetMainLineLength(length);
            }
        }

        public DelegateCommand AddSubNodeCommand
        {
            get;
            set;
        }

        public DelegateCommand AddParentNodeCommand
        {
            get;
            set;
        }

        public DelegateCommand AddPeerNodeCommand
        {
            get;
            set;
        }

        /// <summary>
        /// The object parameter is read as the name of an SWMapTreeStyle value by
        /// MapTreeStyleChangeExecuted.
        /// </summary>
        public DelegateCommand<object> MapTreeStyleChangeCommand { get; set; }

        public DelegateCommand MapTreeStyleStartedCommand { get; set; }

        public DelegateCommand MapTreeStyleEndCommand { get; set; }

        public DelegateCommand<object> ContentStyleChangeCommand { get; set; }

        public DelegateCommand NodeContentStyleStartedCommand { get; set; }

        public DelegateCommand NodeContentStyleEndCommand { get; set; }

        public DelegateCommand<object> BranchStyleChangeCommand { get; set; }

        public DelegateCommand BranchStyleStartedCommand { get; set; }

        public DelegateCommand BranchStyleEndCommand { get; set; }

        public DelegateCommand AddNodeMediaCommand { get; set; }

        public DelegateCommand AddNodeRemarkCommand { get; set; }

        public DelegateCommand<object> SetNodeRemarkStateCommand { get; set; }

        public DelegateCommand AddNodeRelationCommand { get; set; }

        public DelegateCommand AddSummaryNodeCommand { get; set; }

        public DelegateCommand ShowNodeStepByStepCommand { get; set; }

        public DelegateCommand ShowNodeOneByOneCommand { get; set; }

        public DelegateCommand NodeMoveUpCommand { get; set; }

        public DelegateCommand NodeMoveDownCommand { get; set; }

        /// <summary>
        /// The setter raises the change notification on every assignment, including when the same
        /// element is assigned again.
        /// </summary>
        public SWMapTree MapTreeSwElement
        {
            get
            {
                return this.mapTreeSwElement;
            }
            set
            {
                this.mapTreeSwElement = value;
                RaisePropertyChanged("MapTreeSwElement");
            }
        }

        /// <summary>
        /// Goes through the MapTreeSwElement property so that the option panel is notified of the
        /// new element.
        /// </summary>
        public void SetMapTreeOptionElement(SWMapTree swElement)
        {
            MapTreeSwElement = swElement;
        }

        /// <summary>
        /// Each selected tree item adds a sub-node to its own tree; items that are not tree items
        /// are ignored.
        /// </summary>
        private void AddSubNodeExecuted()
        {
            var selectedElementItems = ServiceRegistry.Selection.OfType<TreeBaseItem>();
            foreach (var swElementItem in selectedElementItems)
            {
                swElementItem.TreeBase.AddSubNode();
            }
        }

        private void AddParentNodeExecuted()
        {
            var selectedElementItems = ServiceRegistry.Selection.OfType<TreeBaseItem>();
            foreach (var swElementItem in selectedElementItems)
            {
                swElementItem.TreeBase.AddParentNode();
            }
        }

        private void AddPeerNodeExecuted()
        {
            var selectedElementItems = ServiceRegistry.Selection.OfType<TreeBaseItem>();
            foreach (var swElementItem in selectedElementItems)
            {
                swElementItem.TreeBase.AddPeerNode();
            }
        }

        private void MapTreeStyleChangeExecuted(object obj)
        {
            // The parameter's text is parsed as an enum name or number; text that matches no
            // SWMapTreeStyle value makes Enum.Parse throw before any tree is changed.
            var swMapTreeStyle = (SWMapTreeStyle)Enum.Parse(typeof(SWMapTreeStyle), obj.ToString());

            var selectedElementItems = ServiceRegistry.Selection.OfType<TreeBaseItem>();
            foreach (var swElementItem in selectedElementItems)
            {
                swElementItem.TreeBase.SetMapTreeStyle(swMapTreeStyle);
            }
        }

        /// <summary>
        /// Starts a new list in the shared lstMapTreeOperaterParam field, holding each selected
        /// tree's ID and its current map-tree style, so the style in place before a change is
        /// recorded.
        /// </summary>
        private void MapTreeStyleStartedExecuted()
        {
            lstMapTreeOperaterParam=new List<OperaterParamBase>();
            var selectedElementItems = ServiceRegistry.Selection.OfType<TreeBaseItem>();
            foreach (var swElementItem in selectedElementItems)
            {
                var operaterParam = new MapTreeStyleOperaterParam()
                {
                    ID = swElementItem.SwElement.ID,
                    OldStyle = (swElementItem.SwElement as SWMapTree).SwMapTreeStyle,
                };
                lstMapTreeOperaterParam.Add(operaterParam);
            }
        }
    }
}
