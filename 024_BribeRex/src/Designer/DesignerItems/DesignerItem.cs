using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using BribeRex.Common;
using BribeRex.Designer.SelectorDecorator;
using BribeRex.Designer.Thumbs;
using TalmeRen.Utilities;
using TalmeRen.Enumerates;
using System.Windows.Input;
using TalmeRen.Entity;
using TalmeRen.Entity.Elements;
using TalmeRen.Entity.ObjectLinks;
using TalmeRen.HyperLinkExplorer;
using BribeRex.HistoryCenter.OperaterParameter;
using System.ComponentModel;
using System.Collections.ObjectModel;
using TalmeRen.Entity.ObjectLinks.Model;
using GlobalVariables = TalmeRen.Entity.GlobalVariables;

namespace BribeRex.Designer.DesignerItems
{
    /// <summary>
    /// 表示在画布上的所有类型多媒体控件基础类型,此类型应该定义元素在页面内展示和编辑的相关绑定属性与方法
    /// </summary>
    public class DesignerItem : UserControl, ISelectable, IGroupable, TalmeRen.Animation.Interface.IItemAnimation
    {
        #region Property
        /// <summary>
        /// 标识元素是否能旋转
        /// </summary>
        public bool CanRotateItem
        {
            // Starts from true and only the listed types change it. A Groups element takes its
            // answer from AllowRotate on the GroupsItem subclass, so the cast needs every Groups
            // element to be created as that type.
            get
            {
                bool canRotate = true;
                switch (swElement.SwElementType)
                {
                    case SWElementType.Groups:
                        canRotate = (this as GroupsItem).AllowRotate;
                        break;
                    case SWElementType.GeometryCircle:
                    case SWElementType.GeometryTriangle:
                    case SWElementType.GeometryQuadrangle:
                    case SWElementType.GeometryCoordinate:
                    case SWElementType.NumberCountline:
                    case SWElementType.NumberEquationItems:
                    case SWElementType.GamePlate:
                    case SWElementType.NumberGameAColourfulLifePlate:
                    case SWElementType.NumberEquation:
                    case SWElementType.NumberCrane:
                    case SWElementType.NumberFractionWall:
                    case SWElementType.NumberFractionCubes:
                    case SWElementType.NumberEquationNumberLine:
                    case SWElementType.GeometryParallelogram:
                    case SWElementType.GeometryTrapezoid:
                    case SWElementType.GeometryRhombus:
                    case SWElementType.GeometryPentagon:
                    case SWElementType.ElectronicScale:
                    case SWElementType.NumberMagnetic:
                    case SWElementType.NumberGameTurnplateItems:
                    case SWElementType.NumberEquationBean:
                    case SWElementType.NumberGameTurnplate:
                    case SWElementType.NumberEquationCuisenaireRods:
                    case SWElementType.NumberEquationAbacus:
                    case SWElementType.NumberEquationNumberVenn:
                    case SWElementType.NumberEquationNumberSquare:
                        // Every type in this block of cases stays upright; the rotate handle is
                        // refused for them whatever AllowRotate holds.
                        canRotate = false;
                        break;
                    default: break;
                }
                return canRotate;
            }
        }

        /// <summary>
        /// 元素是否可以调整大小
        /// </summary>
        public bool CanResizeItem
        {
            // Same pattern as CanRotateItem: true by default, Groups defers to AllowResize, and a
            // fixed list of types can never be resized.
            get
            {
                bool canResize = true;
                switch (swElement.SwElementType)
                {
                    case SWElementType.Groups:
                        canResize = (this as GroupsItem).AllowResize;
                        break;
                    case SWElementType.NumberEquationItems:
                    case SWElementType.GamePlate:
                    case SWElementType.NumberFractionWall:
                    case SWElementType.NumberGameTurnplateItems:
                    case SWElementType.NumberEquationBean:
                    case SWElementType.NumberEquationCuisenaireRods:
                    case SWElementType.NumberEquationAbacus:
                    case SWElementType.NumberEquationNumberVenn:
                    case SWElementType.NumberEquationNumberSquare:
                        canResize = false;
                        break;
                    case SWElementType.NumberMagnetic:
                    case SWElementType.NumberGameTurnplate:
                        // NumberMagnetic and NumberGameTurnplate can be resized only while the
                        // application runs in Preparing mode; in any other startup mode they keep
                        // their size.
                        if (StartupManager.Instance.Mode == AppStartupMode.Preparing)
                        {
                            canResize = true;
                        }
                        else
                        {
                            canResize = false;
                        }
                        break;
                    case SWElementType.GeometryLine:
                        // A GeometryLine element is resizable only while its Geometry3DItem is not
                        // expanded, so the cast needs that element to be a Geometry3DItem.
                        canResize = !(this as Geometry3DItem).IsExpanded;
                        break;
                    default: break;
                }
                return canResize;
            }
        }

        /// <summary>
        /// 是否可以任意比例缩放
        /// </summary>
        public bool CanFreeScale
        {
            // False means the element must keep its aspect ratio: SetItemRect then scales height
            // by the same factor as width. A line segment scales freely only while it has no
            // sub-line; every type not listed scales freely.
            get
            {
                switch (swElement.SwElementType)
                {
                    case SWElementType.GeometryLineSegment:
                        LineSegmentItem lineSegmentItem = (this as LineSegmentItem);
                        return !lineSegmentItem.HasSubLine;
                    case SWElementType.Groups:
                    case SWElementType.GameBowl:
                    case SWElementType.NumberFractionColumn:
                    case SWElementType.NumberFractionCircle:
                    case SWElementType.NumberCountline:
                    case SWElementType.NumberEquationItems:
                    case SWElementType.GamePlate:
                    case SWElementType.NumberGameAColourfulLifePlate:
                    case SWElementType.NumberEquation:
                    case SWElementType.BarChartItem:
                    case SWElementType.PieChartItem:
                    case SWElementType.LineChartItem:
                    case SWElementType.NumberCrane:
                    case SWElementType.NumberFractionWall:
                    case SWElementType.NumberFractionCubes:
                    case SWElementType.GeometryGeometry:
                    case SWElementType.NumberEquationNumberLine:
                    case SWElementType.GeometryLine:
                    case SWElementType.NumberEquationBean:
                    case SWElementType.NumberEquationAbacus:
                    case SWElementType.NumberEquationNumberVenn:
                    case SWElementType.NumberEquationNumberSquare:
                        return false;
                    default:
                        return true;
                }
            }
        }

        /// <summary>
        /// 元素内部内容的Grid容器，该属性由Template绑定在控件模板中
        /// </summary>
        public Grid ItemContent
        {
            get;
            set;
        }

        /// <summary>
        /// 元素所属的画布
        /// </summary>
        internal DesignerCanvas CurrentCanvas
        {
            get
            {
                // Null whenever the parent is not a DesignerCanvas, for instance before the item
                // is added to a canvas; OnSelectionChanged and SelectedChangedCallback check this,
                // while DragSize dereferences it directly.
                return this.Parent as DesignerCanvas;
            }
        }

        /// <summary>
        /// 是否附带移动的元素
        /// </summary>
        public bool IsTempItem
        {
            get;
            set;
        }

        /// <summary>
        /// 元素能够缩小的最小宽高
        /// </summary>
        public virtual double MinSize
        {
            get
            {
                // Overridable lower limit for width and height when shrinking; the base value is
                // 20 for every type that does not override it.
                return 20;
            }
        }

        /// <summary>
        /// 定义元素公共属性的类
        /// </summary>
        public SWElement SwElement
        {
            get
            {
                return swElement;
            }
            set
            {
                swElement = value;
            }
        }
        /// <summary>
        /// Backing field for SwElement; most members read it directly, so it has to be set before
        /// binding, bounds, alignment or animation code runs.
        /// </summary>
        private SWElement swElement;

        /// <summary>
        /// 元素移动控件
        /// </summary>
        public MoveThumb MoveThumb;

        /// <summary>
        /// 元素旋转对象，用于设置元素的旋转实现
        /// </summary>
        public RotateTransform CurrentRotate
        {
            get;
            set;
        }

        /// <summary>
        /// 元素ID
        /// </summary>
        public Guid ID
        {
            get
            {
                // The control has no identity of its own: the ID always comes from the bound data
                // object.
                return swElement.ID;
            }
        }
        #endregion

        #region Dependency Property

        /// <summary>
        /// 判断元素是否处于编辑状态的Dependency Property
        /// </summary>
        public static readonly DependencyProperty IsEditingProperty =
            DependencyProperty.Register("IsEditing", typeof(bool), typeof(DesignerItem),
              new PropertyMetadata(false));

        /// <summary>
        /// 判断元素是否处于编辑状态的属性
        /// </summary>
        public bool IsEditing
        {
            get { return (bool)GetValue(IsEditingProperty); }
            set { SetValue(IsEditingProperty, value); }
        }

        /// <summary>
        /// Bound two-way to SWElement.ParentID in SetBinding; Guid.Empty means the item is not a
        /// group member, which OnPreviewMouseLeftButtonUp uses to decide whether to forward a click
        /// to the group root.
        /// </summary>
        public static readonly DependencyProperty ParentIDProperty =
            DependencyProperty.Register("ParentID", typeof(Guid), typeof(DesignerItem));

        public Guid ParentID
        {
            get { return (Guid)GetValue(ParentIDProperty); }
            set { SetValue(ParentIDProperty, value); }
        }

        /// <summary>
        /// Bound to SWElement.IsGroup; when true, changing IsAnimationHidden on this item is copied
        /// to every member of its group by ChangedGroupChildrenIsAnimationHidden.
        /// </summary>
        public static readonly DependencyProperty IsGroupProperty =
            DependencyProperty.Register("IsGroup", typeof(bool), typeof(DesignerItem));

        public bool IsGroup
        {
            get { return (bool)GetValue(IsGroupProperty); }
            set { SetValue(IsGroupProperty, value); }
        }

        /// <summary>
        /// 是否可被选中，此属性是为了做热点区域用的，当元素置底并且是热点区域时需要借用此属性，防止拖拽选择框时把元素也选上
        /// </summary>
        public static readonly DependencyProperty CanSelectionProperty =
            DependencyProperty.Register("CanSelection", typeof(bool), typeof(DesignerItem), new PropertyMetadata(true));

        /// <summary>
        /// Defaults to true through the property metadata above.
        /// </summary>
        public bool CanSelection
        {
            get { return (bool)GetValue(CanSelectionProperty); }
            set { SetValue(CanSelectionProperty, value); }
        }

        /// <summary>
        /// 判断元素是否被选中的Dependency Property
        /// </summary>
        public static readonly DependencyProperty IsSelectedProperty =
            DependencyProperty.Register("IsSelected", typeof(bool), typeof(DesignerItem),
              new PropertyMetadata(SelectedChangedCallback));

        /// <summary>
        /// 判断元素是否被选中的属性
        /// </summary>
        public bool IsSelected
        {
            get
            {
                // Reads the dependency property directly, so it reflects values set by bindings or
                // SetValue as well as by the setter below.
                return (bool)GetValue(IsSelectedProperty);
            }
            set
            {
                // The setter's side effects run on every assignment, even when the value does not
                // change; code that sets IsSelectedProperty through SetValue skips them, and only
                // SelectedChangedCallback runs in that case.
                if (value == false)
                {
                    // Deselecting leaves edit mode, hides the move thumb and clears the animation
                    // selection, in that order.
                    SetEditMode(false);
                    ShowMoveThumb = Visibility.Collapsed;
                    this.UnSelectAllAnimation();
                }
                else
                {
                    this.SelectAllAnimation();
                }
                // The change test must be taken before SetValue, because afterwards IsSelected
                // already equals value and no SelectionChanged event would ever be raised.
                bool meChange = (value != IsSelected);
                SetValue(IsSelectedProperty, value);
                if (meChange)
                {
                    // Raised only on a real change; OnSelectionChanged additionally requires the
                    // item to be a child of its canvas.
                    this.OnSelectionChanged(new EventArgs());
                }
            }
        }
        /// <summary>
        /// Default name is the literal shown here until SetBinding binds ItemName to StrItemName.
        /// </summary>
        public static readonly DependencyProperty ItemNameProperty =
       DependencyProperty.Register("ItemName", typeof(string), typeof(DesignerItem),
         new PropertyMetadata("元素"));

        /// <summary>
        /// 元素名称
        /// </summary>
        public string ItemName
        {
            get { return (string)GetValue(ItemNameProperty); }
            set { SetValue(ItemNameProperty, value); }
        }

        private static void SelectedChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DesignerItem _myself = d as DesignerItem;

            // Forwards to SelectedChanged only while the item is an actual child of a
            // DesignerCanvas, so items not yet added to a canvas never run the edit-decorator
            // logic.
            if (_myself.CurrentCanvas != null && _myself.CurrentCanvas.Children.Contains(_myself))
            {
                _myself.SelectedChanged();
            }
        }

        /// <summary>
        /// 在动画预览模式下，判断元素是否被禁用的Dependency Property
        /// </summary>
        public static readonly DependencyProperty IsWorkingProperty =
            DependencyProperty.Register("IsWorking", typeof(bool), typeof(DesignerItem),
              new PropertyMetadata(false));

        /// <summary>
        /// 在动画预览模式下，判断元素是否被选中的属性
        /// </summary>
        public bool IsWorking
        {
            // Defaults to false through the metadata above.
            get { return (bool)GetValue(IsWorkingProperty); }
            set { SetValue(IsWorkingProperty, value); }
        }

        /// <summary>
        /// 是否可被旋转的Dependency Property
        /// </summary>
        public static readonly DependencyProperty AllowRotateProperty =
            DependencyProperty.Register("AllowRotate", typeof(bool), typeof(DesignerItem),
              new PropertyMetadata(true));

        /// <summary>
        /// 元素是否可以被旋转
        /// </summary>
        public bool AllowRotate
        {
            get { return (bool)GetValue(AllowRotateProperty); }
            set { SetValue(AllowRotateProperty, value); }
        }

        /// <summary>
        /// 是否可被调整大小的Dependency Property
        /// </summary>
        public static readonly DependencyProperty AllowResizeProperty =
            DependencyProperty.Register("AllowResize", typeof(bool), typeof(DesignerItem),
              new PropertyMetadata(true));

        /// <summary>
        /// 元素是否可以调整大小的Dependency Property
        /// </summary>
        public bool AllowResize
        {
            get { return (bool)GetValue(AllowResizeProperty); }
            set { SetValue(AllowResizeProperty, value); }
        }

        /// <summary>
        /// 当元素被选中的时候，是否显示装饰器的Dependency Property
        /// </summary>
        public static readonly DependencyProperty ShowDecoratorProperty =
            DependencyProperty.Register("ShowDecorator", typeof(bool), typeof(DesignerItem),
              new PropertyMetadata(true));

        /// <summary>
        /// 当元素被选中的时候，是否显示装饰器的属性
        /// </summary>
        public bool ShowDecorator
        {
            get { return (bool)GetValue(ShowDecoratorProperty); }
            set { SetValue(ShowDecoratorProperty, value); }
        }

        /// <summary>
        /// 元素移动点的Dependency Property
        /// </summary>
        public static readonly DependencyProperty ShowMoveThumbProperty =
            DependencyProperty.Register("ShowMoveThumb", typeof(Visibility), typeof(DesignerItem),
              new  PropertyMetadata(Visibility.Visible));

        /// <summary>
        /// 元素移动点可见性
        /// </summary>
        public Visibility ShowMoveThumb
        {
            get { return (Visibility)GetValue(ShowMoveThumbProperty); }
            set { SetValue(ShowMoveThumbProperty, value); }
        }

        /// <summary>
        /// Separate from IsEditing; SetEditMode writes this property, and OnMouseMove and
        /// OnMouseLeave read it to decide whether the move thumb may be shown.
        /// </summary>
        public static readonly DependencyProperty EditModeProperty =
            DependencyProperty.Register("EditMode", typeof(bool), typeof(DesignerItem),new PropertyMetadata(false));

        /// <summary>
        /// 表示元素处于正在编辑状态
        /// </summary>
        public bool EditMode
        {
            get { return (bool)GetValue(EditModeProperty); }
            set { SetValue(EditModeProperty, value); }
        }

        /// <summary>
        /// 表示元素是否是热点区域的Dependency Property
        /// </summary>
        public static readonly DependencyProperty HasHyperLinkProperty =
            DependencyProperty.Register("HasHyperLink", typeof(bool), typeof(DesignerItem), new PropertyMetadata(false));

        /// <summary>
        /// 表示元素是否是热点区域
        /// </summary>
        public bool HasHyperLink
        {
            get { return (bool)GetValue(HasHyperLinkProperty); }
            set { SetValue(HasHyperLinkProperty, value); }
        }

        /// <summary>
        /// 表示元素是否不可被删除的Dependency Property
        /// </summary>
        public static readonly DependencyProperty DontRemoveProperty =
            DependencyProperty.Register("DontRemove", typeof(bool), typeof(DesignerItem), new PropertyMetadata(false));

        /// <summary>
        /// 表示元素是否不可被删除
        /// </summary>
        public bool DontRemove
        {
            get { return (bool)GetValue(DontRemoveProperty); }
            set { SetValue(DontRemoveProperty, value); }
        }

        /// <summary>
        /// 是否可以进行复制的Dependency Property
        /// </summary>
        public static readonly DependencyProperty CanCopyProperty =
            DependencyProperty.Register("CanCopy", typeof(bool), typeof(DesignerItem), new PropertyMetadata(true));

        /// <summary>
        /// 表示元素是否可以进行复制
        /// </summary>
        public bool CanCopy
        {
            get { return (bool)GetValue(CanCopyProperty); }
            set { SetValue(CanCopyProperty, value); }
        }

        /// <summary>
        /// 锁定状态改变时调用元素的锁定处理方法
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void IsLockChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Forwards every lock change, including those arriving through the two-way IsLock
            // binding, to the virtual IsLockChanged; the base implementation does nothing.
            var designerItem = d as DesignerItem;
            designerItem.IsLockChanged();
        }

        /// <summary>
        /// 是否被锁定的Dependency Property
        /// </summary>
        public static readonly DependencyProperty IsLockProperty =
            DependencyProperty.Register("IsLock", typeof(bool), typeof(DesignerItem), new PropertyMetadata(false, IsLockChangedCallback));

        /// <summary>
        /// 表示元素是否被锁定
        /// </summary>
        public bool IsLock
        {
            // Bound to SWElement.IsLock in SetBinding, so locking through the data object also
            // reaches IsLockChanged.
            get { return (bool)GetValue(IsLockProperty); }
            set { SetValue(IsLockProperty, value); }
        }

        /// <summary>
        /// 判断元素在教学模式下是否被隐藏的Dependency Property
        /// </summary>
        public static readonly DependencyProperty IsHiddenInTeachingProperty =
            DependencyProperty.Register("IsHiddenInTeaching", typeof(bool), typeof(DesignerItem),
              new PropertyMetadata(false));

        /// <summary>
        /// 判断元素在教学模式下是否被隐藏
        /// </summary>
        public bool IsHiddenInTeaching
        {
            get { return (bool)GetValue(IsHiddenInTeachingProperty); }
            set { SetValue(IsHiddenInTeachingProperty, value); }
        }

        /// <summary>
        /// 判断元素是否在执行移动或缩放或旋转的Dependency Property
        /// </summary>
        public static readonly DependencyProperty InOperationProperty =
            DependencyProperty.Register("InOperation", typeof(bool), typeof(DesignerItem),
              new PropertyMetadata(false));

        /// <summary>
        /// 判断元素是否在执行移动或缩放或旋转
        /// </summary>
        public bool InOperation
        {
            // Set true by OnSizeChangeStart and OnRotateStart and false by the matching end
            // methods; nothing else in this class changes it.
            get { return (bool)GetValue(InOperationProperty); }
            set { SetValue(InOperationProperty, value); }
        }

        /// <summary>
        /// 是否可教学模式下隐藏的Dependency Property
        /// </summary>
        public static readonly DependencyProperty CanHiddenInTeachingProperty =
            DependencyProperty.Register("CanHiddenInTeaching", typeof(bool), typeof(DesignerItem),
              new PropertyMetadata(true));

        /// <summary>
        /// 元素是否可以在教学模式隐藏
        /// </summary>
        public bool CanHiddenInTeaching
        {
            get { return (bool)GetValue(CanHiddenInTeachingProperty); }
            set { SetValue(CanHiddenInTeachingProperty, value); }
        }

        /// <summary>
        /// 区域按压遮罩的Dependency Property
        /// </summary>
        public static readonly DependencyProperty IsHoldOnPressedProperty =
            DependencyProperty.Register("IsHoldOnPressed", typeof(bool), typeof(DesignerItem),
              new PropertyMetadata(false));

        /// <summary>
        /// 启用区域按压遮罩
        /// </summary>
        public bool IsHoldOnPressed
        {
            get { return (bool)GetValue(IsHoldOnPressedProperty); }
            set { SetValue(IsHoldOnPressedProperty, value); }
        }

        /// <summary>
        /// 是否被拖出窗体的Dependency Property
        /// </summary>
        public static readonly DependencyProperty IsDragToOtherWindowsProperty =
            DependencyProperty.Register("IsDragToOtherWindows", typeof(int), typeof(DesignerItem),
                new PropertyMetadata(0));

        /// <summary>
        /// 元素是否被拖到窗体外
        /// </summary>
        public int IsDragToOtherWindows
        {
            // Typed as an int with default 0 rather than a bool.
            get { return (int)GetValue(IsDragToOtherWindowsProperty); }
            set { SetValue(IsDragToOtherWindowsProperty, value); }
        }
        #endregion
        #region Event

        /// <summary>
        /// 选中改变时触发的事件
        /// </summary>
        public event EventHandler SelectionChanged;

        /// <summary>
        /// 选中改变时的主体
        /// </summary>
        /// <param name="e"></param>
        public void OnSelectionChanged(EventArgs e)
        {
            // Subscribers are notified only while the item sits on its canvas; detached items
            // change selection silently.
            if (this.CurrentCanvas != null && this.CurrentCanvas.Children.Contains(this))
            {
                if (SelectionChanged != null)
                    SelectionChanged(this, e);
            }
        }
        #endregion
        /// <summary>
        /// 相邻元素镜像操作的间距
        /// </summary>
        public readonly double MirrorGap = 20;

        /// <summary>
        /// 每个子类都取Themes/Generic.xaml中DesignerItem的样式和模板
        /// </summary>
        static DesignerItem()
        {
            // Every subclass resolves its default style under the DesignerItem key, so
            // OnApplyTemplate expects the parts named ItemContent, AnimationView and MoveThumb in
            // that one shared template.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DesignerItem), new FrameworkPropertyMetadata(typeof(DesignerItem)));
        }

        /// <summary>
        /// 构造
        /// </summary>
        public DesignerItem()
        {
            // Placeholder size until SetBinding binds Width and Height to DblWidth and DblHeight.
            Width = 100;
            Height = 100;

            // Created in the constructor so CurrentRotate exists before BindingRotate binds its
            // Angle.
            InitRotateTransform();

            // InitAnimation runs on Loaded rather than here, because it needs the AnimationView
            // template part that OnApplyTemplate finds.
            Loaded += DesignerItem_Loaded;
        }

        /// <summary>
        /// 加载完成后初始化动画
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void DesignerItem_Loaded(object sender, RoutedEventArgs e)
        {
            InitAnimation();
        }

        /// <summary>
        /// 初始化矢量旋转
        /// </summary>
        public void InitRotateTransform()
        {
            TransformGroup transformGroup = new TransformGroup();
            // The rotation is the group's only child and is kept in CurrentRotate, so
            // BindingRotate can attach DblRotate to its Angle.
            transformGroup.Children.Add(CurrentRotate = new RotateTransform(0, 0.5, 0.5));
            this.RenderTransform = transformGroup;
        }

        /// <summary>
        /// 当鼠标移动并且不处于编辑状态的时候，显示移动点
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            // Only hover movement counts: while the left button is held, as during a drag, neither
            // the base handler runs nor the thumb visibility changes.
            if (e.LeftButton != MouseButtonState.Pressed)
            {
                base.OnMouseMove(e);
                if (!this.EditMode)
                {
                    ShowMoveThumb = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// 鼠标离开时不是编辑状态的时候并且不是游戏盘的时候，隐藏移动点
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            //游戏盘也是一个编辑元素，并且撑满了整个的页面
            if (!this.EditMode && this.swElement.SwElementType != SWElementType.GamePlate)
            {
                ShowMoveThumb = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 鼠标左键按下的时候，如果是授课模式而且该元素不是任意组合中的一员的话触发元素的事件
        /// 如果元素是某个组合中的一员的话，触发该组合中的事件
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonUp(e);
            // Click animations fire only in Teaching mode; a group member forwards the click to
            // its group root, so the root's click-animation counter advances instead of the
            // member's.
            if (StartupManager.Instance.Mode == AppStartupMode.Teaching)
            {
                if (ParentID != Guid.Empty)
                {
                    ((DesignerItem)(ServiceRegistry.SelectionService.GetGroupRoot(this))).PlayAnimationByClickItem();
                }
                else
                    PlayAnimationByClickItem();
            }
        }

        /// <summary>
        /// 通过元素动画触发遥控元素的动画
        /// </summary>
        public void PlayAnimationByClickItem()
        {
            // Nothing plays when the element has no click-triggered animations; InitAnimation sets
            // this count.
            if (AnimationClickCount <= 0)
            {
                return;
            }
            // Wraps the cursor so clicks cycle: with a count of 3, clicks play indices 0, 1, 2,
            // then the next click resets to 0 and plays it again.
            if (AnimationClickIndex >= AnimationClickCount)
            {
                AnimationClickIndex = 0;
            }
            // Plays the animation at the current index for this element's ID, then advances the
            // index for the next click.
            ServiceRegistry.Animation.ClickItemPlay(this.swElement.ID, AnimationClickIndex);
            this.AnimationClickIndex++;
        }

        /// <summary>
        /// 应用模板，模板给元素新增了一个内容、动画显示控件、移动控件
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // FindName returns null when the template lacks a part, and the as casts also yield
            // null for a part of another type; InitAnimation and SelectAllAnimation check
            // AnimationView for null, OnAnimationStarted does not.
            ItemContent = Template.FindName("ItemContent", this) as Grid;
            AnimationView = Template.FindName("AnimationView", this) as Animation.AnimationView;
            MoveThumb = Template.FindName("MoveThumb", this) as MoveThumb;
        }

        /// <summary>
        /// 关闭popup,无实现，需要调用出继承的控件 
        /// </summary>
        public virtual void ClosePopup()
        {
        }

        /// <summary>
        /// 给RenderTransform.Angle的旋转角度绑定属性RotationValue
        /// </summary>
        public void BindingRotate()
        {
            // The binding has no Source, so the path DblRotate is resolved against the data
            // context, which SetBinding sets to swElement before calling this.
            Binding rotateValueBinding = new Binding();
            rotateValueBinding.Path = new PropertyPath("DblRotate");
            rotateValueBinding.Mode = BindingMode.TwoWay;
            // Two-way, so a change of the transform's Angle is written back to DblRotate, which
            // GetBounds and GetIsRotated read.
            BindingOperations.SetBinding(CurrentRotate, RotateTransform.AngleProperty, rotateValueBinding);
        }

        /// <summary>
        /// 设置编辑状态
        /// </summary>
        /// <param name="blEdit"></param>
        public void SetEditMode(bool blEdit)
        {
            // Entering edit mode hides the move thumb; leaving it does not show the thumb again,
            // that happens on the next hover in OnMouseMove.
            if (blEdit)
            {
                ShowMoveThumb = Visibility.Collapsed;
            }
            EditMode = blEdit;
        }

        /// <summary>
        ///拖动改变大小
        /// </summary>
        /// <param name="deltaHorizontal">互变值</param>
        /// <param name="deltaVertical">垂直变化值</param>
        /// <param name="dblNewLeft">新位置x</param>
        /// <param name="dblNewTop">新位置y</param>
        public void DragSize(double deltaHorizontal, double deltaVertical, double dblNewLeft, double dblNewTop)
        {
            // Infinite deltas are replaced with 0 so that one axis is left unchanged instead of
            // producing an infinite size.
            if (double.IsNegativeInfinity(deltaHorizontal) || double.IsPositiveInfinity(deltaHorizontal))
            {
                deltaHorizontal = 0;
            }

            if (double.IsNegativeInfinity(deltaVertical) || double.IsPositiveInfinity(deltaVertical))
            {
                deltaVertical = 0;
            }
            // Deltas are subtracted, so a positive delta shrinks: Width 200 with deltaHorizontal
            // 50 gives newWidth 150 and scaleX 0.75.
            double newWidth = Width - deltaHorizontal;
            double newHeight = Height - deltaVertical;

            double scaleX = newWidth / Width;
            double scaleY = newHeight / Height;
            
            // Needs the item to be on a canvas; the group list is taken from the canvas's
            // selection service and this item is skipped inside the loop.
            var group = CurrentCanvas.SelectionService.GetGroupMembers(this);
            foreach (var item in group.Cast<DesignerItem>())
            {
                if (item != this)
                {
                    // Each other member gets OnSizeChange with the ratios before its own width and
                    // height are multiplied by them.
                    item.OnSizeChange(scaleX, scaleY);
                    item.Width = item.Width * scaleX;
                    item.Height = item.Height * scaleY;
                    // Keeps each member's relative position: its offset from this item's old left
                    // edge is scaled by newWidth/Width and added to the new left. A member 40 px
                    // right of this item while Width goes 200 to 150 ends 30 px right of
                    // dblNewLeft.
                    Canvas.SetLeft(item, (Canvas.GetLeft(item) - Canvas.GetLeft(this)) / Width * newWidth + dblNewLeft);
                    Canvas.SetTop(item, (Canvas.GetTop(item) - Canvas.GetTop(this)) / Height * newHeight + dblNewTop);
                }
            }

            // Runs after the loop on purpose, because the loop needs this item's old Left, Top,
            // Width and Height; SetItemRect may still keep the aspect ratio when CanFreeScale is
            // false.
            SetItemRect(dblNewLeft, dblNewTop, Width - deltaHorizontal, Height - deltaVertical);
            // This item gets its OnSizeChange last, after its own rectangle is set.
            OnSizeChange(scaleX, scaleY);
        }

        /// <summary>
        /// 设置元素的X,Y，Width，Height属性
        /// </summary>
        /// <param name="bounds"></param>
        public void SetItemRect(Rect bounds)
        {
            SetItemRect(bounds.Left, bounds.Top, bounds.Width, bounds.Height);
        }

        /// <summary>
        /// 设置元素的X,Y，Width，Height属性
        /// </summary>
        /// <param name="dblLeft">X</param>
        /// <param name="dblTop">Y</param>
        /// <param name="dblWidth">Width</param>
        /// <param name="dblHeight">Height</param>
        public void SetItemRect(double dblLeft, double dblTop, double dblWidth, double dblHeight)
        {
            // Position is applied first and is never adjusted for the aspect-ratio rule below.
            Canvas.SetLeft(this, dblLeft);
            Canvas.SetTop(this, dblTop);

            // For proportional types only the width ratio is used and dblHeight is ignored: 100×50
            // asked for width 150 gives scale 1.5 and ends 150×75. A zero Width falls through to
            // the direct assignment, avoiding division by zero.
            if (!CanFreeScale && Width > 0)
            {
                double scale = dblWidth / Width;
                Width *= scale;
                Height *= scale;
            }
            else
            {
                Width = dblWidth;
                Height = dblHeight;
            }
        }

        /// <summary>
        /// 判断当前元素是否被转过
        /// </summary>
        /// <returns></returns>
        public bool GetIsRotated()
        {
            // Uses the remainder of the angle, so 0, 360 and -720 count as unrotated while 90 or
            // 360.5 count as rotated.
            if (swElement.DblRotate % 360 != 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 根据中心点转换出转后的坐标
        /// </summary>
        /// <param name="newPoint"></param>
        /// <param name="angle"></param>
        /// <param name="centerX"></param>
        /// <param name="centerY"></param>
        private void CaculatePointAfterMatrixTransform(ref Point newPoint, double angle, double centerX, double centerY)
        {
            // Converts degrees to radians for Math.Cos and Math.Sin.
            angle = angle * System.Math.PI / 180.0;

            double cosTheta = System.Math.Cos(angle);
            double sinTheta = System.Math.Sin(angle);

            // Rotates the point about the centre; since screen Y points down, a positive angle
            // turns clockwise on screen: (10,0) about (0,0) by 90 becomes (0,10).
            double endx = (newPoint.X - centerX) * cosTheta - (newPoint.Y - centerY) * sinTheta + centerX;
            double endy = (newPoint.Y - centerY) * cosTheta + (newPoint.X - centerX) * sinTheta + centerY;

            newPoint.X = endx;
            newPoint.Y = endy;
        }

        /// <summary>
        /// 元素如果和常规树、自定义树、知识树有关联的话，将树节点加到选定的集合中
        /// </summary>
        /// <param name="lstDesignerItem"></param>
        public static void CollectRelatedItems(List<DesignerItem> lstDesignerItem)
        {
            // Works on the caller's list in place: every NodeRemarkItem on the canvas whose
            // MapTreeID equals the ID of a TreeBaseItem already in the list is appended.
            var lstNodeRemarkItem = ServiceRegistry.DesignerCanvas.Children.OfType<NodeRemarkItem>().ToList();
            if (lstNodeRemarkItem.Count > 0)
            {
                // The tree items are captured before any remark item is added, so the items
                // appended below are never matched as trees themselves.
                var lstTreeItem = lstDesignerItem.OfType<TreeBaseItem>().ToList();
                lstNodeRemarkItem.ForEach(item =>
                {
                    // Remark items already in the list are skipped, so calling this twice does not
                    // add them a second time.
                    if (!lstDesignerItem.Contains(item))
                    {
                        lstTreeItem.ForEach(treeItem =>
                        {
                            if (treeItem.SwElement.ID == item.SwNodeRemark.MapTreeID)
                            {
                                lstDesignerItem.Add(item);
                            }
                        });
                    }
                });
            }
        }

        /// <summary>
        /// 根据元素类型来初始化一个元素
        /// </summary>
        /// <param name="swElementType"></param>
        /// <returns></returns>
        public static DesignerItem CreateDesignerItemByType(SWElementType swElementType)
        {
            // The element type chooses the data object through SWElementFactory, and
            // DesignerItemFactory then picks the control for that object.
            SWElement element = SWElementFactory.Create(swElementType);
            return DesignerItemFactory.Create(element);
        }

        /// <summary>
        /// 获取被选中的元素的数据类型
        /// </summary>
        /// <param name="lstItems"></param>
        /// <returns></returns>
        public static Type CheckItemsTypeIsSame(List<ISelectable> lstItems)
        {
            // typeof(System.Nullable) is a marker for both "no type yet" and "types differ", so an
            // empty list and a mixed list return the same value.
            Type compareType = typeof(System.Nullable);
            foreach (var designerItem in lstItems)
            {
                var item = designerItem as DesignerItem;
                //首先判断类型是否为空
                if (compareType == typeof(System.Nullable))
                {
                    // The first item sets the starting type; every later item can only widen it to
                    // a base type or end the search.
                    compareType = item.SwElement.GetType();
                }
                else
                {
                    //判断比较类型是否继承于当前元素类型，如果是则换成父类型
                    if (compareType.IsSubclassOf(item.SwElement.GetType()))
                    {
                        // Widens to the base type when the current type derives from this item's
                        // type: with B derived from A, the list [B, A] ends as A.
                        compareType = item.SwElement.GetType();
                    }
                        //当前元素类型既不继承于比较类型也不等于比较类型，则类型不一致
                    else if (!compareType.IsAssignableFrom(item.SwElement.GetType()) && compareType != item.SwElement.GetType())
                    {
                        // A type that neither equals nor derives from the current type ends the
                        // loop: for sibling classes B and C the result is the marker; [A, B] keeps
                        // A because IsAssignableFrom accepts B.
                        compareType = typeof(System.Nullable);
                        break;
                    }
                }
            }

            return compareType;
        }

        /// <summary>
        /// 返回界面上的内容，主要给卷帘用
        /// </summary>
        /// <returns></returns>
        public virtual FrameworkElement GetMirrorContent()
        {
            // Returns null when Content is not a FrameworkElement; subclasses override this to
            // return other content.
            return Content as FrameworkElement;
        }

        /// <summary>
        /// 取得元素的大小
        /// </summary>
        /// <param name="offsetX"></param>
        /// <param name="offsetY"></param>
        /// <returns></returns>
        public virtual Rect GetBounds(double offsetX = 0, double offsetY = 0)
        {
            // The offsets shift the rectangle before rotating, so callers can test a moved
            // position without changing the item.
            double tx = Canvas.GetLeft(this) + offsetX;
            double ty = Canvas.GetTop(this) + offsetY;
            double width = Width;
            double height = Height;

            Point origLeftTop = new Point(tx, ty);
            Point origRightTop = new Point(tx + width, ty);
            Point origLeftBottom = new Point(tx, ty + height);
            Point origRightBottom = new Point(tx + width, ty + height);

            // Rotation is read from swElement.DblRotate, not from CurrentRotate, so the box
            // follows the data object's value.
            double angle = swElement.DblRotate;
            double centerX = tx + width / 2;
            double centerY = ty + height / 2;

            // Rotating all four corners and taking their extremes gives the box around the turned
            // shape: 100×50 at (0,0) rotated 90 gives corners at x 25–75 and y -25–75, so
            // Rect(25,-25,50,100).
            CaculatePointAfterMatrixTransform(ref origLeftTop, angle, centerX, centerY);
            CaculatePointAfterMatrixTransform(ref origRightTop, angle, centerX, centerY);
            CaculatePointAfterMatrixTransform(ref origLeftBottom, angle, centerX, centerY);
            CaculatePointAfterMatrixTransform(ref origRightBottom, angle, centerX, centerY);

            double minX = System.Math.Min(System.Math.Min(System.Math.Min(origLeftTop.X, origRightTop.X), origLeftBottom.X), origRightBottom.X);
            double minY = System.Math.Min(System.Math.Min(System.Math.Min(origLeftTop.Y, origRightTop.Y), origLeftBottom.Y), origRightBottom.Y);
            double maxX = System.Math.Max(System.Math.Max(System.Math.Max(origLeftTop.X, origRightTop.X), origLeftBottom.X), origRightBottom.X);
            double maxY = System.Math.Max(System.Math.Max(System.Math.Max(origLeftTop.Y, origRightTop.Y), origLeftBottom.Y), origRightBottom.Y);

            // With a 0 angle the result equals the unrotated Left, Top, Width and Height plus the
            // offsets.
            return new Rect() { X = minX, Y = minY, Width = maxX - minX, Height = maxY - minY };
        }

        /// <summary>
        /// 元素选中状态改变触发的事件
        /// </summary>
        public virtual void SelectedChanged()
        {
            //群组中有元素选中终止完成编辑
            EditDecorator editTool = ServiceRegistry.Get<ElementManager>().Get<EditDecorator>();
            // When more than one element is selected, any open edit decorator is closed; with a
            // single selection it stays open.
            if (editTool != null && ServiceRegistry.Selection.Count > 1)
                editTool.Close();
        }

        /// <summary>
        /// 元素锁定状态改变被触发的事件
        /// </summary>
        public virtual void IsLockChanged()
        {
        }

        /// <summary>
        /// 在元素被拖到窗口外时需绑定资源文件
        /// </summary>
        /// <param name="strSource"></param>
        public virtual void SetSource(string strSource)
        {
        }

        /// <summary>
        /// 获取元素的默认大小
        /// </summary>
        /// <returns></returns>
        public virtual Size GetDefaultSize()
        {
            // Overridable; the base returns 150×100, which differs from the 100×100 the
            // constructor sets.
            return new Size(150, 100);
        }

        /// <summary>
        /// 元素结束编辑状态，处理一些记录
        /// </summary>
        public virtual void EndEditState()
        {
        }
        /// <summary>
        /// 元素所有属性的绑定
        /// </summary>
        public virtual void SetBinding()
        {
            // The data context has to be set first, because every binding below uses a path
            // without a Source and resolves against swElement.
            this.DataContext = swElement;
            Binding newBinding = new Binding();
            newBinding.Path = new PropertyPath("StrItemName");//绑定SwElement元素的属性
            newBinding.Mode = BindingMode.TwoWay;
            // All bindings are two-way, so later writes such as Canvas.SetLeft or Width
            // assignments in SetItemRect flow back into the SWElement properties.
            this.SetBinding(DesignerItem.ItemNameProperty, newBinding);

            Binding isAnimationhiddenBinding = new Binding();
            isAnimationhiddenBinding.Path = new PropertyPath("IsAnimationHidden");
            isAnimationhiddenBinding.Mode = BindingMode.TwoWay;
            // IsAnimationHidden is bound here, so a group's value from the data object also
            // reaches ChangedGroupChildrenIsAnimationHidden.
            this.SetBinding(DesignerItem.IsAnimationHiddenProperty, isAnimationhiddenBinding);

            Binding parentIDBinding = new Binding();
            parentIDBinding.Path = new PropertyPath("ParentID");
            parentIDBinding.Mode = BindingMode.TwoWay;
            this.SetBinding(DesignerItem.ParentIDProperty, parentIDBinding);

            Binding lockedBinding = new Binding();
            lockedBinding.Path = new PropertyPath("IsLock");
            lockedBinding.Mode = BindingMode.TwoWay;
            this.SetBinding(DesignerItem.IsLockProperty, lockedBinding);

            Binding hiddenBinding = new Binding();
            hiddenBinding.Path = new PropertyPath("IsHiddenInTeaching");
            hiddenBinding.Mode = BindingMode.TwoWay;
            this.SetBinding(DesignerItem.IsHiddenInTeachingProperty, hiddenBinding);

            Binding groupBinding = new Binding();
            groupBinding.Path = new PropertyPath("IsGroup");
            groupBinding.Mode = BindingMode.TwoWay;
            this.SetBinding(DesignerItem.IsGroupProperty, groupBinding);

            Binding opacityBinding = new Binding();
            opacityBinding.Path = new PropertyPath("DblOpacity");
            opacityBinding.Mode = BindingMode.TwoWay;
            // Opacity is bound on the Content element, not on the control, so Content must already
            // be a UIElement when this runs.
            BindingOperations.SetBinding((Content as UIElement), UIElement.OpacityProperty, opacityBinding);

            Binding widthBinding = new Binding();
            widthBinding.Path = new PropertyPath("DblWidth");
            widthBinding.Mode = BindingMode.TwoWay;
            // Width and Height bind to DblWidth and DblHeight, which the alignment and
            // ConvertRatio methods read and write.
            this.SetBinding(WidthProperty, widthBinding);

            Binding heightBinding = new Binding();
            heightBinding.Path = new PropertyPath("DblHeight");
            heightBinding.Mode = BindingMode.TwoWay;
            this.SetBinding(HeightProperty, heightBinding);

            Binding leftBinding = new Binding();
            leftBinding.Path = new PropertyPath("DblX");
            leftBinding.Mode = BindingMode.TwoWay;
            // Canvas.Left and Canvas.Top bind to DblX and DblY, so writing SwElement.DblX in the
            // alignment methods moves the control.
            this.SetBinding(Canvas.LeftProperty, leftBinding);

            Binding topBinding = new Binding();
            topBinding.Path = new PropertyPath("DblY");
            topBinding.Mode = BindingMode.TwoWay;
            this.SetBinding(Canvas.TopProperty, topBinding);

            Binding ZIndexBinding = new Binding();
            ZIndexBinding.Path = new PropertyPath("IntZIndex");
            ZIndexBinding.Mode = BindingMode.TwoWay;
            // Z-order comes from IntZIndex through the Panel.ZIndex attached property.
            this.SetBinding(Panel.ZIndexProperty, ZIndexBinding);

            Binding hasHyperlinkBinding = new Binding();
            hasHyperlinkBinding.Path = new PropertyPath("BlHasHyperlink");
            hasHyperlinkBinding.Mode = BindingMode.TwoWay;
            this.SetBinding(HasHyperLinkProperty, hasHyperlinkBinding);
            // Rotation is bound last through BindingRotate, once DataContext is in place.
            BindingRotate();
        }

        /// <summary>
        /// 设置元素位置
        /// </summary>
        /// <param name="startPoint"></param>
        /// <param name="endPoint"></param>
        public virtual void SetItemRect(Point startPoint, Point endPoint)
        {
            // Normalizes a drag so it works in any direction: left and top are the smaller
            // coordinates and the size is the absolute difference.
            double left = Math.Min(startPoint.X, endPoint.X);
            double top = Math.Min(startPoint.Y, endPoint.Y);
            double width = Math.Abs(startPoint.X - endPoint.X);
            double height = Math.Abs(startPoint.Y - endPoint.Y);

            // For proportional types a square of side max is anchored at the start corner and
            // extends toward the end point: start (100,100), end (40,130) gives max 60 and left
            // 40, top 100.
            if (!CanFreeScale)
            {
                double max = Math.Max(width, height);
                if (startPoint.X < endPoint.X && startPoint.Y < endPoint.Y)
                {
                    left = startPoint.X;
                    top = startPoint.Y;
                }
                else if (startPoint.X < endPoint.X && startPoint.Y > endPoint.Y)
                {
                    left = startPoint.X;
                    top = startPoint.Y - max;
                }
                else if (startPoint.X > endPoint.X && startPoint.Y > endPoint.Y)
                {
                    left = startPoint.X - max;
                    top = startPoint.Y - max;
                }
                else if (startPoint.X > endPoint.X && startPoint.Y < endPoint.Y)
                {
                    left = startPoint.X - max;
                    top = startPoint.Y;
                }

                // When start and end share an X or a Y, none of the four branches match and left
                // and top keep their minimum values.
                width = max;
                height = max;
            }

            // For proportional types SetItemRect then keeps the current aspect rather than the
            // square: an item of 100×50 with max 60 ends 60×30.
            SetItemRect(left, top, width, height);
        }

        #region 元素高分屏相关

        /// <summary>
        /// 高分屏冻结元素时
        /// </summary>
        public virtual void Frozen()
        {
            // Releasing the animation list on freeze is undone by Unfrozen, which builds it again
            // through InitAnimation.
            ReleaseAnimation();
        }

        /// <summary>
        /// 高分屏解冻元素时
        /// </summary>
        public virtual void Unfrozen()
        {
            InitAnimation();
        }

        #endregion

        #region 通用业务

        /// <summary>
        /// 当元素资源释放的时候调用此方法
        /// </summary>
        public virtual void OnRelease()
        {
            ReleaseAnimation();
        }

        /// <summary>
        /// 对元素进行复制
        /// </summary>
        /// <returns></returns>
        public virtual DesignerItem Clone()
        {
            // The copy gets its own cloned data object and a control chosen by
            // DesignerItemFactory; it is not placed on any canvas here.
            return DesignerItemFactory.Create(SwElement.Clone(true));
        }

        /// <summary>
        /// 动态赋值,卡片需要实现此方法
        /// </summary>
        public virtual void SetDynamicAssignment()
        {

        }

        /// <summary>
        /// 设置元素焦点,焦点是否能改变元素的颜色和大小
        /// </summary>
        /// <param name="isFocus"></param>
        public virtual void SetLosFocus(bool isFocus)
        {

        }

        /// <summary>
        /// 移动结束
        /// </summary>
        public virtual void OnMoveEnd()
        {
            
        }

        /// <summary>
        /// 缩放开始
        /// </summary>
        public virtual void OnSizeChangeStart()
        {
            // InOperation is true between OnSizeChangeStart and OnSizeChangeEnd, and overrides
            // that skip the base call leave it unchanged.
            InOperation = true;
        }

        /// <summary>
        /// 缩放方法，基类没有实现
        /// </summary>
        /// <param name="widthScale"></param>
        /// <param name="heightScale"></param>
        public virtual void OnSizeChange(double widthScale, double heightScale)
        {
        }

        /// <summary>
        /// 缩放结束
        /// </summary>
        public virtual void OnSizeChangeEnd()
        {
            // Clears the flag set by OnSizeChangeStart.
            InOperation = false;
        }

        /// <summary>
        /// 旋转开始
        /// </summary>
        public virtual void OnRotateStart()
        {
            // Shares the InOperation flag with resizing, so the flag cannot tell a rotation from a
            // resize.
            InOperation = true;
        }

        /// <summary>
        /// 旋转结束
        /// </summary>
        public virtual void OnRotateEnd()
        {
            // Clears the flag set by OnRotateStart.
            InOperation = false;
        }

        /// <summary>
        /// 拖拽动作结束
        /// </summary>
        public virtual void OnDragCompleted()
        {
            //标识元素是否被移动过，供历史记录收集使用
            SwElement.IsMoved = true;
        }

        /// <summary>
        /// 更新元素显示
        /// </summary>
        public virtual void UpdateVisual()
        {
            
        }

        /// <summary>
        /// 判断此元素是否遮盖矩形，如果遮盖则返回true，否则返回false
        /// </summary>
        /// <param name="rubberBand"></param>
        /// <returns></returns>
        public virtual bool Intersects(Rect rubberBand)
        {
            // Uses the rotated bounding box, so any overlap, not full containment, selects the
            // item, and rotated items are tested by their turned extent.
            if (rubberBand.IntersectsWith(GetBounds()))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 显示元素边界
        /// </summary>
        /// <param name="showBounds"></param>
        public virtual void ShowItemBounds(bool showBounds)
        {
        }

        #endregion

        #region 禁用编辑功能

        /// <summary>
        /// 禁用编辑
        /// </summary>
        public virtual void DisableEdit(bool isInMove = false)
        {

        }

        #endregion

        #region 超链接功能相关

        /// <summary>
        /// 清除热点
        /// </summary>
        public virtual void ClearHyperlinks()
        {
            // 用于记录历史 LinkOperaterParam
            LinkOperaterParam linkOperaterParam = new LinkOperaterParam();
            
            // Param 赋值
            linkOperaterParam.ID = this.ID;
            // The old state is recorded before clearing so the history entry can restore it.
            linkOperaterParam.HasHyperLinkOld = SwElement.BlHasHyperlink;

            // Title and link type are stored for any link; the subtype checks below then record
            // the one extra field for the first matching subtype only.
            if (SwElement.HyperLink != null)
            {
                linkOperaterParam.StrTitleOld = SwElement.HyperLink.StrTitle;
                linkOperaterParam.SwLinkTypeOld = SwElement.HyperLink.SwLinkType;

                // Checked in this order: local file, URL, page, tools; a link of any other subtype
                // keeps only its title and type in the record.
                SWLocalFileLink localFileLink = SwElement.HyperLink as SWLocalFileLink;
                if (localFileLink != null)
                {
                    linkOperaterParam.StrLocalFileOld = localFileLink.StrLocalFile;
                }
                else
                {
                    SWUrlLink urlLink = SwElement.HyperLink as SWUrlLink;
                    if (urlLink != null)
                    {
                        linkOperaterParam.StrUrlOld = urlLink.StrUrl;
                    }
                    else
                    {
                        SWPageLink pageLink = SwElement.HyperLink as SWPageLink;
                        if (pageLink != null)
                        {
                            linkOperaterParam.IntPageIndexOld = pageLink.IntPageIndex;
                        }
                        else
                        {
                            SWToolsLink toolsLink = swElement.HyperLink as SWToolsLink;
                            if (toolsLink != null)
                            {
                                linkOperaterParam.OldToolsType = toolsLink.ToolsType;
                            }
                        }
                    }
                }
            }

            // Clearing removes both the flag and the link object.
            SwElement.BlHasHyperlink = false;
            SwElement.HyperLink = null;

            // Only HasHyperLinkNew is filled after clearing; the other New fields keep the values
            // LinkOperaterParam starts with.
            linkOperaterParam.HasHyperLinkNew = SwElement.BlHasHyperlink;

            // A history entry is added only when some old/new pair differs; an element whose
            // HasHyperLinkOld was true always differs on the first pair, so clearing a linked
            // element is always recorded.
            if (linkOperaterParam.HasHyperLinkOld != linkOperaterParam.HasHyperLinkNew
                || linkOperaterParam.StrTitleOld != linkOperaterParam.StrTitleNew
                || linkOperaterParam.SwLinkTypeOld != linkOperaterParam.SwLinkTypeNew
                || linkOperaterParam.StrLocalFileOld != linkOperaterParam.StrLocalFileNew
                || linkOperaterParam.StrUrlOld != linkOperaterParam.StrUrlNew
                || linkOperaterParam.IntPageIndexOld != linkOperaterParam.IntPageIndexNew
                || linkOperaterParam.OldToolsType != linkOperaterParam.NewToolsType
                )
            {
                // The single parameter is passed to AddHistory as a one-element list.
                List<OperaterParamBase> lstOp = new List<OperaterParamBase>();
                lstOp.Add(linkOperaterParam);

                ServiceRegistry.HistoryHelper.AddHistory(lstOp);
            }
        }

        /// <summary>
        /// 设置热点
        /// </summary>
        public virtual void SetHyperlinks()
        {
            // 用于记录历史 LinkOperaterParam
            LinkOperaterParam linkOperaterParam = new LinkOperaterParam();

            #region 获取 HyperLink前的原始数据
            // Param 赋值
            linkOperaterParam.ID = this.ID;
            // Same snapshot of the old link as in ClearHyperlinks, taken before the dialog changes
            // anything.
            linkOperaterParam.HasHyperLinkOld = swElement.BlHasHyperlink;

            if (SwElement.HyperLink != null)
            {
                linkOperaterParam.StrTitleOld = SwElement.HyperLink.StrTitle;
                linkOperaterParam.SwLinkTypeOld = SwElement.HyperLink.SwLinkType;

                SWLocalFileLink localFileLink = SwElement.HyperLink as SWLocalFileLink;
                if (localFileLink != null)
                {
                    linkOperaterParam.StrLocalFileOld = localFileLink.StrLocalFile;
                }
                else
                {
                    SWUrlLink urlLink = SwElement.HyperLink as SWUrlLink;
                    if (urlLink != null)
                    {
                        linkOperaterParam.StrUrlOld = urlLink.StrUrl;
                    }
                    else
                    {
                        SWPageLink pageLink = SwElement.HyperLink as SWPageLink;
                        if (pageLink != null)
                        {
                            linkOperaterParam.IntPageIndexOld = pageLink.IntPageIndex;
                        }
                        else
                        {
                            SWToolsLink toolsLink = swElement.HyperLink as SWToolsLink;
                            if (toolsLink != null)
                            {
                                linkOperaterParam.OldToolsType = toolsLink.ToolsType;
                            }
                        }
                    }
                }
            }

            #endregion

            // The dialog edits the current link, or a fresh empty SWBaseLink when the element has
            // none.
            SWBaseLink item = InitHyperlinksDialog(SwElement.HyperLink ?? new SWBaseLink()
            {
            });

            // A null result, which InitHyperlinksDialog returns in design mode, leaves the element
            // and history untouched.
            if (item == null) return;

            SwElement.HyperLink = item;
            // The flag is set after the link object is assigned, and the new values are read back
            // from that object.
            swElement.BlHasHyperlink = true;

            #region 构建 Param

            linkOperaterParam.HasHyperLinkNew = swElement.BlHasHyperlink;

            // 不管 HyperLink在逻辑中如何修改，那是处理问题，此次历史记录 只装有操作完成后的修改前后值
            linkOperaterParam.StrTitleNew = SwElement.HyperLink.StrTitle;
            // The new values are read from the link actually stored, with the same subtype order
            // as the old snapshot.
            linkOperaterParam.SwLinkTypeNew = SwElement.HyperLink.SwLinkType;

            SWLocalFileLink localFileLinkNew = SwElement.HyperLink as SWLocalFileLink;
            if (localFileLinkNew != null)
            {
                linkOperaterParam.StrLocalFileNew = localFileLinkNew.StrLocalFile;
            }
            else
            {
                SWUrlLink urlLinkNew = SwElement.HyperLink as SWUrlLink;
                if (urlLinkNew != null)
                {
                    linkOperaterParam.StrUrlNew = urlLinkNew.StrUrl;
                }
                else
                {
                    SWPageLink pageLinkNew = SwElement.HyperLink as SWPageLink;
                    if (pageLinkNew != null)
                    {
                        linkOperaterParam.IntPageIndexNew = pageLinkNew.IntPageIndex;
                    }
                    else
                    {
                        SWToolsLink toolsLinkNew = swElement.HyperLink as SWToolsLink;
                        if (toolsLinkNew != null)
                        {
                            linkOperaterParam.NewToolsType = toolsLinkNew.ToolsType;
                        }
                    }
                }
            }
            
            // Same comparison as in ClearHyperlinks; reopening the dialog without changing
            // anything adds no history entry.
            if (linkOperaterParam.HasHyperLinkOld != linkOperaterParam.HasHyperLinkNew
                || linkOperaterParam.StrTitleOld != linkOperaterParam.StrTitleNew
                || linkOperaterParam.SwLinkTypeOld != linkOperaterParam.SwLinkTypeNew
                || linkOperaterParam.StrLocalFileOld != linkOperaterParam.StrLocalFileNew
                || linkOperaterParam.StrUrlOld != linkOperaterParam.StrUrlNew
                || linkOperaterParam.IntPageIndexOld != linkOperaterParam.IntPageIndexNew
                || linkOperaterParam.OldToolsType != linkOperaterParam.NewToolsType
                )
            {
                // Here the parameter is passed directly rather than inside a list.
                ServiceRegistry.HistoryHelper.AddHistory(linkOperaterParam);
            }

            #endregion

        }
        /// <summary>
        /// Init Hyperlink HyperLinkExplorer.
        /// </summary>
        /// <param name="swLink"></param>
        /// <returns></returns>
        protected SWBaseLink InitHyperlinksDialog(SWBaseLink swLink)
        {
            // The page list is built fresh for every dialog call; IntPageIndex is zero-based while
            // the title counts from one, so page index 0 is titled "第1页".
            List<SWPageVisual> lstVPages = new List<SWPageVisual>();
            // In the XAML designer no dialog is shown and null is returned.
            if (DesignerProperties.GetIsInDesignMode(this))
                return null;

            var visuals = ServiceRegistry.DocumentVM.PageControllerVM.GetAllPageVisual();
            for (int i = 0; i < visuals.Count; i++)
            {
                SWPageVisual vVisual = new SWPageVisual()
                {
                    SwPageLink=new SWPageLink() {IntPageIndex=i,StrTitle="第"+(i+1).ToString()+"页"},
                    VslPage = visuals[i]
                };
                lstVPages.Add(vVisual);
            }

            // The dialog is opened with the main window from ServiceRegistry.WinBase and the page
            // list just built, starting from swLink.
            var result = HyperLinkExplorer.SetHyperLink(ServiceRegistry.WinBase, lstVPages, swLink);
            // A chosen local file is copied into the document's imported folder under a new GUID
            // file name with the original extension, and the link is pointed at the copy, so the
            // document refers to its own copy instead of the picked file.
            if (result is SWLocalFileLink)
            {
                SWLocalFileLink tempLink = result as SWLocalFileLink;
                var filePath = tempLink.StrLocalFile;
                var extension = IOHelper.Instance.GetExtension(filePath);
                filePath = IOHelper.Instance.CombinePath(GlobalVariables.SWAppPath.GetDocumentImportedFolder(ServiceRegistry.SwDocument.StrFolderName),Guid.NewGuid().ToString() + extension);
                IOHelper.Instance.CopyFile(tempLink.StrLocalFile, filePath);
                tempLink.StrLocalFile = filePath;
            }

            // Any other link type is returned unchanged.
            return result;
        }

        #endregion

        #region 元素对齐相关

        /// <summary>
        /// 左对齐
        /// </summary>
        public virtual void SetLeftAlignment(double x)
        {
            // Alignment writes to the data object and the DblX binding moves the control; x is the
            // line to align to.
            SwElement.DblX = x;
        }

        /// <summary>
        /// 右对齐
        /// </summary>
        public virtual void SetRightAlignment(double x)
        {
            // Right alignment puts the right edge on x: x 500 with width 120 gives DblX 380. The
            // unrotated DblWidth is used, not GetBounds.
            SwElement.DblX = x - SwElement.DblWidth;
        }

        /// <summary>
        /// 水平居中对齐
        /// </summary>
        public virtual void SetHorizontalCenterAlignment(double x)
        {
            // Centres on x: x 500 with width 120 gives DblX 440.
            SwElement.DblX = x - SwElement.DblWidth / 2;
        }

        /// <summary>
        /// 上对齐
        /// </summary>
        public virtual void SetTopAlignment(double y)
        {
            // Writes DblY, which the Canvas.Top binding applies.
            SwElement.DblY = y;
        }

        /// <summary>
        /// 下对齐
        /// </summary>
        public virtual void SetBottomAlignment(double y)
        {
            // Puts the bottom edge on y: y 400 with height 80 gives DblY 320.
            SwElement.DblY = y - SwElement.DblHeight;
        }

        /// <summary>
        /// 垂直居中对齐
        /// </summary>
        public virtual void SetVerticalCenterAlignment(double y)
        {
            // Centres on y using half of DblHeight: y 400 with height 80 gives DblY 360.
            SwElement.DblY = y - SwElement.DblHeight / 2;
        }

        #endregion

        #region 元素镜像相关

        /// <summary>
        /// 水平镜像
        /// </summary>
        public virtual DesignerItem MirrorHorizontal()
        {
            // The base returns null, meaning the type has no horizontal mirror copy; subclasses
            // override this to build one.
            return null;
        }

        /// <summary>
        /// 垂直镜像
        /// </summary>
        public virtual DesignerItem MirrorVertically()
        {
            // Same rule as MirrorHorizontal for the vertical direction.
            return null;
        }

        /// <summary>
        /// 设置水平镜像偏移量
        /// </summary>
        public virtual void SetMirrorHorizontalOffset(DesignerItem targetItem)
        {
            //先更新布局，保证取得的边界是最新的
            targetItem.UpdateLayout();

            // Both rectangles are rotated bounds, so the gap is measured between the turned
            // outlines.
            Rect sourceRect = this.GetBounds();
            Rect targetRect = targetItem.GetBounds();

            // Moves the target so its left edge sits MirrorGap to the right of the source's right
            // edge: source right 300, target left 250, gap 20 gives an offset of 70.
            double offsetX = sourceRect.Right + MirrorGap - targetRect.Left;
            targetItem.swElement.DblX += offsetX;
        }

        /// <summary>
        /// 设置垂直镜像偏移量
        /// </summary>
        public virtual void SetMirrorVerticallyOffset(DesignerItem targetItem)
        {
            //先更新布局，保证取得的边界是最新的
            targetItem.UpdateLayout();

            Rect sourceRect = this.GetBounds();
            Rect targetRect = targetItem.GetBounds();

            // Same rule vertically: the target's top lands MirrorGap below the source's bottom.
            double offsetY = sourceRect.Bottom + MirrorGap - targetRect.Top;
            targetItem.swElement.DblY += offsetY;
        }

        #endregion

        #region 高分屏页面转换同比例相关

        
        /// <summary>
        /// 高分屏页面转换同比例相关
        /// </summary>
        /// <param name="type"></param>
        public virtual void ConvertRatio(PageConvertRatioType type)
        {
            // The conversions come in inverse pairs: WideToStandard and StandardToWide shift X by
            // -240 and +240, and the two scaled cases undo each other exactly, since ((Y + 180) ×
            // 0.75 - 135) × 4/3 returns Y.
            switch (type)
            {
                case PageConvertRatioType.WideToStandard:
                    swElement.DblX -= 240;
                    break;
                // Width, height and X shrink by 0.75 while Y is first shifted by 180: Y 0 becomes
                // 135.
                case PageConvertRatioType.WideToStandardScaled:
                    swElement.DblWidth *= 0.75;
                    swElement.DblHeight *= 0.75;
                    swElement.DblY = (swElement.DblY + 180) * 0.75;
                    swElement.DblX *= 0.75;
                    break;
                case PageConvertRatioType.StandardToWide:
                    swElement.DblX += 240;
                    break;
                // Inverse of the scaled case above: Y 135 becomes 0 and X 300 becomes 400.
                case PageConvertRatioType.StandardToWideScaled:
                    swElement.DblX *= 4d / 3d;
                    swElement.DblY = (swElement.DblY - 135) * 4d / 3d;
                    swElement.DblWidth *= 4d / 3d;
                    swElement.DblHeight *= 4d / 3d;
                    break;
                default:
                    break;
            }
        }
        #endregion

        #region 动画功能

        /// <summary>
        /// 在动画预览状态下，是否隐藏
        /// </summary>
        public static readonly DependencyProperty IsAnimationHiddenProperty = DependencyProperty.Register(
        "IsAnimationHidden",
        typeof(bool),
        typeof(DesignerItem), new PropertyMetadata(ChangedGroupChildrenIsAnimationHidden));

        /// <summary>
        /// 组合元素的动画隐藏改变时，同步改变组合内所有子元素
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void ChangedGroupChildrenIsAnimationHidden(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // When a group's value changes, every other canvas item whose group root is this item
            // receives the same value; non-group items do nothing here.
            DesignerItem item = d as DesignerItem;
            if (item.IsGroup)
            {
                var lstChild = new List<DesignerItem>();
                // Scans every DesignerItem on the canvas, so the cost grows with the number of
                // items on the page.
                BribeRex.Common.ServiceRegistry.DesignerCanvas.Children.OfType<DesignerItem>().ToList().ForEach(t =>
                {
                    if (item != t && item.Equals(ServiceRegistry.SelectionService.GetGroupRoot(t)))
                    {
                        lstChild.Add(t);
                    }
                });
                // Members are collected first and updated afterwards, so the assignments cannot
                // disturb the scan.
                lstChild.ForEach(t => t.IsAnimationHidden = e.NewValue.ToBool());
            }
        }

        /// <summary>
        /// 动画预览状态下，是否隐藏
        /// </summary>
        public bool IsAnimationHidden
        {
            get
            {
                return (bool)GetValue(IsAnimationHiddenProperty);
            }
            set
            {
                SetValue(IsAnimationHiddenProperty, value);
            }
        }

        /// <summary>
        /// 在动画预览状态下，当前元素是否是动画目标元素
        /// </summary>
        public static readonly DependencyProperty IsAnimationTargetProperty = DependencyProperty.Register(
        "IsAnimationTarget",
        typeof(bool),
        typeof(DesignerItem),
        new PropertyMetadata(false));

        /// <summary>
        /// 动画预览状态下，当前元素是否是动画目标元素
        /// </summary>
        public bool IsAnimationTarget
        {
            get
            {
                return (bool)GetValue(IsAnimationTargetProperty);
            }
            set
            {
                SetValue(IsAnimationTargetProperty, value);
            }
        }

        /// <summary>
        /// 动画显示面板
        /// </summary>
        public Animation.AnimationView AnimationView
        {
            get;
            set;
        }

        /// <summary>
        /// 动画列表绑定源
        /// </summary>
        public System.Windows.Data.CollectionViewSource AnimationViewSource
        {
            get;
            set;
        }

        /// <summary>
        /// 触发时机为点击的动画数量
        /// </summary>
        public int AnimationClickCount
        {
            // Set by InitAnimation and read by PlayAnimationByClickItem to bound the click cycle.
            get;
            set;
        }

        /// <summary>
        /// 触发时机为点击下一个触发的动画序号
        /// </summary>
        public int AnimationClickIndex
        {
            // Zero-based cursor into the click cycle; InitAnimation resets it to 0 and
            // PlayAnimationByClickItem wraps it.
            get;
            set;
        }

        /// <summary>
        /// 获取动画元素,目前返回的都是DesignerItem本身，每个元素可根据需要重写此方法
        /// </summary>
        /// <param name="animation"></param>
        /// <returns></returns>
        public virtual UIElement GetAnimationElement(TalmeRen.Animation.Entity.ItemAnimation animation)
        {
            // The base animates the whole control; subclasses may return an inner element for a
            // given animation.
            return this;
        }

        /// <summary>
        /// 动画播放开始
        /// </summary>
        public virtual void OnAnimationStarted(TalmeRen.Animation.Entity.ItemAnimation animation)
        {
            // In teaching mode the element is made visible and taken out of the selection before
            // it plays.
            if (StartupManager.Instance.IsTeaching)
            {
                IsAnimationHidden = false;
                ServiceRegistry.SelectionService.RemoveFromSelection(this);
                ServiceRegistry.DesignerCanvas.SetSelectorDecorator(true);
                if (animation is TalmeRen.Animation.Interface.IPathAnimation)
                {
                    // For path animations the first run records the start position, and every
                    // later run puts the element back there first, so repeated plays start from
                    // the same spot.
                    if (beginX == null)
                    {
                        beginX = SwElement.DblX;
                        beginY = SwElement.DblY;
                    }
                    else
                    {
                        SwElement.DblX = beginX.Value;
                        SwElement.DblY = beginY.Value;
                    }
                }
            }
            else
            {
                // Outside teaching mode the decorator and the animation list are hidden while
                // playing; AnimationView must exist here.
                ShowDecorator = false;
                AnimationView.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 动画结束播放
        /// </summary>
        public virtual void OnAnimationCompleted(TalmeRen.Animation.Entity.ItemAnimation animation)
        {
            if (StartupManager.Instance.IsTeaching)
            {
                //播放完动画后当前元素是被选中状态，恢复编辑模式
                if (IsSelected)
                {
                    ServiceRegistry.DesignerCanvas.SetSelectorDecorator(true);
                }
            }
            else
            {
                // Restores exactly what OnAnimationStarted hid outside teaching mode.
                ShowDecorator = true;
                AnimationView.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Start position for path animations, recorded once per control by OnAnimationStarted and
        /// never cleared in this class.
        /// </summary>
        double? beginX;
        double? beginY;
        /// <summary>
        /// 动画复位
        /// </summary>
        public virtual void OnAnimationReset(TalmeRen.Animation.Entity.ItemAnimation animation)
        {
            // Entrance effects hide the element so it can enter again; Hide and the other listed
            // effects make it visible; unlisted effects leave it unchanged.
            var effect = animation.Effect;
            switch (effect)
            {
                case TalmeRen.Animation.Enumerates.AnimationEffect.FlyInFromLeft:
                case TalmeRen.Animation.Enumerates.AnimationEffect.FlyInFromRight:
                case TalmeRen.Animation.Enumerates.AnimationEffect.FlyInFromTop:
                case TalmeRen.Animation.Enumerates.AnimationEffect.FlyInFromBottom:
                case TalmeRen.Animation.Enumerates.AnimationEffect.BlindsLeftAndRight:
                case TalmeRen.Animation.Enumerates.AnimationEffect.BlindsUpAndDown:
                case TalmeRen.Animation.Enumerates.AnimationEffect.ScaleX:
                case TalmeRen.Animation.Enumerates.AnimationEffect.ScaleY:
                case TalmeRen.Animation.Enumerates.AnimationEffect.GrowAndTurnSegoe:
                case TalmeRen.Animation.Enumerates.AnimationEffect.Appear:
                case TalmeRen.Animation.Enumerates.AnimationEffect.WipeIn:
                    IsAnimationHidden = true;
                    break;
                case TalmeRen.Animation.Enumerates.AnimationEffect.MoveTo:
                case TalmeRen.Animation.Enumerates.AnimationEffect.ReferenceLine:
                    // Move effects are undone by subtracting the path's final offset: DblX 300
                    // after an offset of (100,0) returns to 200. These effects need the animation
                    // to implement IPathAnimation.
                    var lastPoint = ((animation as TalmeRen.Animation.Interface.IPathAnimation).GetOffsetPoint());
                    SwElement.DblX = SwElement.DblX - lastPoint.X;
                    SwElement.DblY = SwElement.DblY - lastPoint.Y;
                    break;
                case TalmeRen.Animation.Enumerates.AnimationEffect.Hide:
                case TalmeRen.Animation.Enumerates.AnimationEffect.InverseColors:
                case TalmeRen.Animation.Enumerates.AnimationEffect.Play:
                case TalmeRen.Animation.Enumerates.AnimationEffect.Switchover:
                case TalmeRen.Animation.Enumerates.AnimationEffect.TurnedOver:
                case TalmeRen.Animation.Enumerates.AnimationEffect.PendulumRight:
                case TalmeRen.Animation.Enumerates.AnimationEffect.Spin:
                case TalmeRen.Animation.Enumerates.AnimationEffect.NoAnimation:
                case TalmeRen.Animation.Enumerates.AnimationEffect.VerticalCurtain:
                case TalmeRen.Animation.Enumerates.AnimationEffect.Flash:
                    IsAnimationHidden = false;
                    break;
                default:
                    break;
            }
        }
        
        /// <summary>
        /// 释放动画绑定对象，切换页时用
        /// </summary>
        public void ReleaseAnimation()
        {
            // Clearing Source detaches the page's animation collection from the filtered view, and
            // nulling the property lets InitAnimation build a new view later.
            if (AnimationViewSource != null)
            {
                AnimationViewSource.Source = null;
                AnimationViewSource = null;
            }
        }

        /// <summary>
        /// 初始化动画相关 ，有两个属性需要初始化
        /// </summary>
        public void InitAnimation()
        {
            //如果是设计模式则直接返回
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                // In the XAML designer no animation services exist, so nothing is set up.
                return;
            }

            // 若动画为空则退出，动画播放器
            var player = ServiceRegistry.Animation?.GetAnimationPlayer(ServiceRegistry.DesignerPage.SwPage.Guid);
            // No player for the current page, or no animation service at all, leaves the click
            // count and index as they were.
            if (player == null)
            {
                return;
            }
            // 若当前页中没有动画则直接返回
            ObservableCollection<TalmeRen.Animation.Entity.ItemAnimation> lstAllAnimations = player.Items;
            if (lstAllAnimations == null)
                return;

            // The per-element animation list is built only in Preparing mode, only when the
            // template supplied AnimationView with its AnimationBox, and only once until
            // ReleaseAnimation clears it.
            if (StartupManager.Instance.Mode == AppStartupMode.Preparing && AnimationView != null && AnimationView.AnimationBox != null)
            {
                if (AnimationViewSource == null)
                {
                    AnimationViewSource = new CollectionViewSource();
                    // The filter is attached before Source is set, so the first view already holds
                    // only this element's animations.
                    AnimationViewSource.Filter += new FilterEventHandler(AnimationViewSource_Filter);
                    Binding filterBinding = new Binding();
                    filterBinding.Source = AnimationViewSource;
                    // Binding to a CollectionViewSource gives the list its filtered View rather
                    // than the raw collection.
                    AnimationView.AnimationBox.SetBinding(ItemsControl.ItemsSourceProperty, filterBinding);
                    AnimationViewSource.Source = lstAllAnimations;
                }

            }

            // Counted in every startup mode: only animations that target this element, trigger on
            // click of the item and run at the AsBefore time take part in the click cycle.
            AnimationClickCount = lstAllAnimations.Where(item => item.TargetID == swElement.ID && item.Trigger == TalmeRen.Animation.Enumerates.AnimationTrigger.OnClickItem && item.TriggerTime == TalmeRen.Animation.Enumerates.AnimationTriggerTime.AsBefore).Count();
            // Any re-initialization, such as on Loaded or Unfrozen, restarts the click cycle at
            // the first animation.
            AnimationClickIndex = 0;
        }

        /// <summary>
        /// 规则方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void AnimationViewSource_Filter(object sender, FilterEventArgs e)
        {
            var animation = e.Item as TalmeRen.Animation.Entity.ItemAnimation;
            // Accepts animations whose OwnerID matches this element, while the click count above
            // matches on TargetID.
            e.Accepted = animation.OwnerID == ID;
        }

        /// <summary>
        /// 元素选中时实际是动画选中
        /// </summary>
        void SelectAllAnimation()
        {
            // Only in Preparing mode with the document's item animation view shown does selecting
            // the element select all its listed animations.
            if (AnimationView != null && StartupManager.Instance.Mode == AppStartupMode.Preparing && ServiceRegistry.DocumentVM.ShowItemAnimationView)
            {
                AnimationView.SelectAllAnimation();
            }
        }

        /// <summary>
        /// 非选中即取消选中事件
        /// </summary>
        void UnSelectAllAnimation()
        {
            // Same conditions as SelectAllAnimation; a missing AnimationView is skipped through
            // the null-conditional call.
            if (StartupManager.Instance.Mode == AppStartupMode.Preparing && ServiceRegistry.DocumentVM.ShowItemAnimationView)
            {
                AnimationView?.UnSelectAllAnimation();
            }
        }

        #endregion
    }
}
