/*
 * Handles shadow-effect editing, 90-degree rotation, mirroring and equal-spacing commands for the
 * current selection, and records undo history for shadow and rotation changes. Shadow edits work
 * in two steps: ShadowEffectStartedExecuted snapshots the old shadow values of each selected item
 * into CommonOptionHistoryParam, and ShadowEffectEndExecuted fills in the new values and adds only
 * the changed entries to history. Rotation reuses that shared list together with the
 * dictInitialInfo map: RotateDesignerItem(double) first records each eligible item's position,
 * angle and root-parent center, then rotates the items and adds one history batch. The shadow
 * settings panel visibility follows ShowShadowEffectSetting, which is set both from a chosen color
 * and from the element passed to SetCommonOptionElement.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using BribeRex.Common;
using BribeRex.Common.Structs;
using BribeRex.Designer.DesignerItems;
using BribeRex.HistoryCenter.OperaterParameter;
using TalmeRen.Entity.Elements;
using TalmeRen.Entity.Elements.External;
using TalmeRen.Entity.Elements.Tables;
using TalmeRen.Enumerates;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace BribeRex.ViewModels.Core
{
    public partial class DesignerVM : NotificationObject
    {
        #region 命令
        public DelegateCommand ShadowEffectStartedCommand { get; set; }

        public DelegateCommand ShadowEffectEndCommand { get; set; }

        /// <summary>
        /// 向左旋转90度命令
        /// </summary>
        public DelegateCommand LeftRotate90Command { get; set; }
        /// <summary>
        /// 向右旋转90度命令
        /// </summary>
        public DelegateCommand RightRotate90Command { get; set; }
        /// <summary>
        /// 水平方向镜像命令
        /// </summary>
        public DelegateCommand MirrorHorizontalCommand { get; set; }
        /// <summary>
        /// 垂直方向镜像命令
        /// </summary>
        public DelegateCommand MirrorVerticallyCommand { get; set; }
        //横向等间距命令
        public DelegateCommand HorizontalEquidistantCommand { get; set; }
        //纵向等间距命令
        public DelegateCommand VerticalEquidistantCommand { get; set; }
        #endregion

        #region 属性

        /// <summary>
        /// 选中元素
        /// </summary>
        public SWElement FirstSwElement
        {
            get { return firstSwElement; }
            set
            {
                firstSwElement = value;
                this.RaisePropertyChanged(() => this.FirstSwElement);
            }
        }

        /// <summary>
        /// 显示阴影效果设置
        /// </summary>
        public Visibility ShowShadowEffectSetting
        {
            get { return showShadowEffectSetting; }
            set
            {
                showShadowEffectSetting = value;
                RaisePropertyChanged(() => ShowShadowEffectSetting);
            }
        }
        #endregion

        #region 方法

        /// <summary>
        /// 阴影效果面板控制
        /// </summary>
        /// <param name="obj"></param>
        public void ShadowEffectShowStateExecuted(object obj)
        {
            // obj must be a boxed Color; unboxing any other type throws InvalidCastException, and
            // null throws as well.
            Color _color = (Color)obj;
            // Transparent means no shadow color, so the panel is collapsed; any other color shows
            // it.
            ShowShadowEffectSetting = _color == Colors.Transparent ? Visibility.Collapsed : Visibility.Visible;
        }

        /// <summary>
        /// 记录选中元素阴影效果的初始值
        /// </summary>
        public void ShadowEffectStartedExecuted()
        {
            // A fresh list replaces whatever an earlier command left in the shared field, so this
            // must run before ShadowEffectEndExecuted, which reads these entries back.
            CommonOptionHistoryParam = new List<OperaterParamBase>();
            // Each selected item contributes one entry holding its current shadow values as the
            // Old side; the New side is filled when the edit ends.
            foreach (DesignerItem item in ServiceRegistry.Selection)
            {
                ShadowOperaterParam ShadowDataParam = new ShadowOperaterParam
                {
                    ID = item.SwElement.ID,
                    BlHasEffectOld = item.SwElement.BlHasEffect,
                    StrShadowColorOld = item.SwElement.StrShadowColor,
                    DblShadowOpacityOld = item.SwElement.DblShadowOpacity,
                    IntShadowDepthOld = item.SwElement.IntShadowDepth,
                    IntShadowBlurRadiusOld = item.SwElement.IntShadowBlurRadius,
                    IntShadowDirectionOld = item.SwElement.IntShadowDirection
                };
                CommonOptionHistoryParam.Add(ShadowDataParam);
            }
        }
        public void ShadowEffectEndExecuted()
        {

            // Each entry is matched back to its live item by ID so the shadow values after editing
            // can be read.
            foreach (OperaterParamBase item in CommonOptionHistoryParam)
            {
                DesignerItem designerItem = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(item.ID);
                // Looks up the first entry with this ID, which is the current entry when IDs in
                // the list are unique.
                OperaterParamBase param = CommonOptionHistoryParam.FirstOrDefault(o => o.ID == item.ID);
                if (param != null)
                {
                    (param as ShadowOperaterParam).BlHasEffectNew = designerItem.SwElement.BlHasEffect;
                    (param as ShadowOperaterParam).StrShadowColorNew = designerItem.SwElement.StrShadowColor;
                    (param as ShadowOperaterParam).DblShadowOpacityNew = designerItem.SwElement.DblShadowOpacity;
                    (param as ShadowOperaterParam).IntShadowDepthNew = designerItem.SwElement.IntShadowDepth;
                    (param as ShadowOperaterParam).IntShadowBlurRadiusNew = designerItem.SwElement.IntShadowBlurRadius;
                    (param as ShadowOperaterParam).IntShadowDirectionNew = designerItem.SwElement.IntShadowDirection;
                }
            }
            // An entry is kept when any of the six shadow values differs between Old and New, for
            // example opacity 0.5 becoming 0.8 alone is enough; entries whose six values are all
            // equal are dropped.
            List<OperaterParamBase> _temp = CommonOptionHistoryParam.Select(operaterParam => new { operaterParam, temp = operaterParam as ShadowOperaterParam })
                .Where(a => a.temp.BlHasEffectOld != a.temp.BlHasEffectNew
                || a.temp.StrShadowColorOld != a.temp.StrShadowColorNew
                || a.temp.DblShadowOpacityOld != a.temp.DblShadowOpacityNew
                || a.temp.IntShadowDepthOld != a.temp.IntShadowDepthNew
                || a.temp.IntShadowBlurRadiusOld != a.temp.IntShadowBlurRadiusNew
                || a.temp.IntShadowDirectionOld != a.temp.IntShadowDirectionNew).Select(a => a.operaterParam).ToList();
            // History is added only when at least one item changed, so an edit that started and
            // ended with no change leaves no undo step.
            if (_temp.Count > 0)
                ServiceRegistry.HistoryHelper.AddHistory(_temp);
        }

        /// <summary>
        /// 向左旋转90度命令
        /// </summary>
        void LeftRotate90Executed()
        {
            // The rotation math turns positive angles clockwise on screen because canvas Y grows
            // downward, so -90 is a left turn.
            RotateDesignerItem(-90);
        }

        /// <summary>
        /// 向右旋转90度命令
        /// </summary>
        void RightRotate90Executed()
        {
            RotateDesignerItem(90);
        }
        /// <summary>
        /// 水平方向镜像命令
        /// </summary>
        void MirrorHorizontalExecuted()
        {
            // MirrorClone does the mirroring; afterwards the callback, if one is set, is told to
            // show the Mirror option panel.
            ServiceRegistry.DesignerPage.MirrorClone(System.Windows.Controls.Orientation.Horizontal);
            SelectionOptionViewPanelCallback?.Invoke(OptionPanelType.Mirror);

        }
        /// <summary>
        /// 垂直方向镜像命令
        /// </summary>
        void MirrorVerticallyExecuted()
        {
            ServiceRegistry.DesignerPage.MirrorClone(System.Windows.Controls.Orientation.Vertical);
            SelectionOptionViewPanelCallback?.Invoke(OptionPanelType.Mirror);
        }

        /// <summary>
        /// 横向等间距
        /// </summary>
        void HorizontalEquidistantExecuted()
        {
            // true selects horizontal spacing; the vertical command passes false.
            EquidistantSetting(true);
        }

        /// <summary>
        /// 纵向等间距
        /// </summary>
        void VerticalEquidistantExecuted()
        {
            EquidistantSetting(false);
        }
        /// <summary>
        /// 设置阴影特效、选择属性域的元素服务
        /// </summary>
        public void SetCommonOptionElement(SWElement swElement)
        {
            // With no element the shadow panel is hidden.
            if (swElement == null)
            {
                ShowShadowEffectSetting = Visibility.Collapsed;
            }
            else
            {
                // The panel shows only for an element that has a shadow effect and is neither of
                // the two table types nor an external formula.
                ShowShadowEffectSetting = (!swElement.BlHasEffect || swElement is SWChsTable || swElement is SWEnTable || swElement is SWExternalFormula)
                    ? Visibility.Collapsed : Visibility.Visible;
            }

            // Stored even when null, which clears the selected element for anything bound to it.
            FirstSwElement = swElement;
        }

        /// <summary>
        /// 旋转DesignerItem
        /// </summary>
        /// <param name="angle">角度</param>
        private void RotateDesignerItem(double angle)
        {
            //记录常用操作历史记录
            CommonOptionHistoryParam = new List<OperaterParamBase>();

            // Only selected items that allow rotation and are not locked take part; the query is
            // lazy, so each loop below re-runs this filter over the selection.
            IEnumerable<DesignerItem> designerItems = ServiceRegistry.Selection.OfType<DesignerItem>().Where(p => p.CanRotateItem && !p.SwElement.IsLock && p.AllowRotate);
            //保存开始加载信息
            dictInitialInfo.Clear();
            foreach (var item in designerItems)
            {
                Point point = new Point(System.Windows.Controls.Canvas.GetLeft(item), System.Windows.Controls.Canvas.GetTop(item));
                // The root of this item within the selection supplies the pivot that grouped items
                // turn around.
                DesignerItem _parent = ServiceRegistry.DesignerCanvas.SelectionService.GetRoot(ServiceRegistry.Selection.OfType<DesignerItem>(), item) as DesignerItem;
                double _parentCenterX = 0.0;
                double _parentCenterY = 0.0;
                // Without a root the pivot stays (0,0); the pivot is only read for items that have
                // a parent.
                if (_parent != null)
                {
                    _parentCenterX = Canvas.GetLeft(_parent) + _parent.Width / 2;
                    _parentCenterY = Canvas.GetTop(_parent) + _parent.Height / 2;
                }

                dictInitialInfo.Add(item.ID, new ItemOregionInfomation { Angle = item.CurrentRotate.Angle, Positon = point, ParentCenter = new Point(_parentCenterX, _parentCenterY) });
            }


            foreach (var designerItem in designerItems)
            {
                LineSegmentItem line = designerItem as LineSegmentItem;
                if (line != null)
                {

                    // Line segments rotate through their own method, which returns the history
                    // entry or null; null results are not recorded.
                    OperaterParamBase lineSegmentItemRotateData = line.RotateLineSegmentItem(angle);
                    if (lineSegmentItemRotateData != null)
                        CommonOptionHistoryParam.Add(lineSegmentItemRotateData);
                }
                else
                {
                    // Old geometry is captured before rotating so the entry can restore it.
                    CommonOptionHistoryParam.Add(new MoveResizeRotateOperaterParam
                    {
                        ID = designerItem.ID,
                        Type = designerItem.SwElement.SwElementType,
                        Action = SWOperationAction.OperationRotate,
                        DblLocationXOld = designerItem.SwElement.DblX,
                        DblLocationYOld = designerItem.SwElement.DblY,
                        DblWidthOld = designerItem.SwElement.DblWidth,
                        DblHeightOld = designerItem.SwElement.DblHeight,
                        RotateAngelOld = designerItem.SwElement.DblRotate
                    });
                    RotateDesignerItem(angle, designerItem);
                    // The entry just added is last in the list, so it is fetched back to fill in
                    // its New side.
                    MoveResizeRotateOperaterParam _param = CommonOptionHistoryParam.LastOrDefault() as MoveResizeRotateOperaterParam;
                    _param.DblLocationXNew = designerItem.SwElement.DblX;
                    _param.DblLocationYNew = designerItem.SwElement.DblY;
                    _param.DblWidthNew = designerItem.SwElement.DblWidth;
                    _param.DblHeightNew = designerItem.SwElement.DblHeight;
                    _param.RotateAngelNew = designerItem.SwElement.DblRotate;
                    // IsMovedOld is read after the rotation and IsMovedNew after OnDragCompleted,
                    // so the pair records what that call changed.
                    _param.IsMovedOld = designerItem.SwElement.IsMoved;
                    if (_param.IsMoved)
                    {
                        designerItem.OnDragCompleted();
                    }
                    _param.IsMovedNew = designerItem.SwElement.IsMoved;
                }

            }
            // Unlike the shadow path, history is added even when the list is empty.
            ServiceRegistry.HistoryHelper.AddHistory(CommonOptionHistoryParam);
        }
        /// <summary>
        /// 整体旋转 
        /// </summary>
        /// <param name="Angle"></param>
        /// <param name="designerItem"></param>
        private void RotateDesignerItem(double Angle, DesignerItem designerItem)
        {
            // Degrees to radians, for example 90 becomes about 1.5708.
            double AngleHu = Angle * (Math.PI / 180);//弧度法 
            // Only items with a parent are moved around the pivot; a top-level item only has its
            // angle changed below.
            if (designerItem.ParentID != Guid.Empty)
            {
                double PCenterX = dictInitialInfo[designerItem.ID].ParentCenter.X;
                double PCenterY = dictInitialInfo[designerItem.ID].ParentCenter.Y;
                double oldx = dictInitialInfo[designerItem.ID].Positon.X + designerItem.Width / 2;
                double oldy = dictInitialInfo[designerItem.ID].Positon.Y + designerItem.Height / 2;
                // Standard rotation of the item's center about the pivot, using the stored
                // pre-rotation position. Example: pivot (100,100), center (150,100), angle 90
                // gives cos 0 and sin 1, so newx = 100 and newy = 150, a quarter turn clockwise on
                // screen.
                double newx = (oldx - PCenterX) * Math.Cos(AngleHu) - (oldy - PCenterY) * Math.Sin(AngleHu) + PCenterX;
                double newy = (oldy - PCenterY) * Math.Cos(AngleHu) + (oldx - PCenterX) * Math.Sin(AngleHu) + PCenterY;
                // The new center is turned back into a top-left position using the item's current
                // width and height.
                Canvas.SetLeft(designerItem, newx - designerItem.Width / 2);
                Canvas.SetTop(designerItem, newy - designerItem.Height / 2);
            }
            // Stored initial angle plus the requested angle in degrees; the radian conversion
            // cancels out here.
            double currentAngel = dictInitialInfo[designerItem.ID].Angle + AngleHu * 180 / Math.PI;
            // Normalization examples: 270 + 90 = 360 gives 0; 0 + -90 = -90 gives 360 - 90 = 270;
            // a total of exactly 0 takes the else branch and gives 360.
            if (currentAngel > 0)
            {
                currentAngel = currentAngel % 360;
            }
            else
            {
                currentAngel = 360 - Math.Abs(currentAngel) % 360;
            }
            designerItem.CurrentRotate.Angle = currentAngel;
            // Requests a new WPF measure pass for the item now that its angle has changed.
            designerItem.InvalidateMeasure();
        }
        #endregion
    }
}
