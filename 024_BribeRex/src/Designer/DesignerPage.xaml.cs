/*
 * Hosts one editable page of a document: a WPF element bound to an SWPage model, with the model's
 * elements shown as DesignerItems on a DesignerCanvas. Most creation helpers build an item, size
 * and place it (usually centred on the page), add it to both the model list and the canvas through
 * AddDesignerItem, and push a create record to ServiceRegistry.HistoryHelper so undo can reverse
 * it; deletion runs the same path in reverse. The page also rebuilds its context menu from
 * ServiceRegistry.Selection each time it opens, applies the model's background, and switches
 * between frozen and live states. It hosts ruler and drawing tools whose callbacks turn
 * measurements into new items, and it manages a curtain overlay with its own history records.
 * History records take their page ID from ServiceRegistry.DesignerPage rather than from this
 * instance.
 */
using Brasator.Controls.Adorner;
using BribeRex.Common;
using BribeRex.Common.Helpers;
using BribeRex.HistoryCenter;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.HistoryCenter.OperaterParameter.Animations;
using BribeRex.HistoryCenter.OperaterParameter.Stroke;
using BribeRex.UI.MainWindows;
using TalmeRen.Animation.Entity;
using TalmeRen.Common;
using TalmeRen.Entity;
using TalmeRen.Entity.Elements;
using TalmeRen.Entity.Elements.Cloud;
using TalmeRen.Entity.Elements.External;
using TalmeRen.Entity.Elements.Extension;
using TalmeRen.Entity.Elements.Game;
using TalmeRen.Entity.Elements.Geometry;
using TalmeRen.Entity.Elements.Media;
using TalmeRen.Entity.Elements.Pen;
using TalmeRen.Entity.Elements.Shape.ErasableShape;
using TalmeRen.Entity.Elements.Tables;
using TalmeRen.Entity.Elements.WritingPaper;
using TalmeRen.Entity.Game;
using TalmeRen.Entity.Pages;
using TalmeRen.Entity.Pages.Background;
using TalmeRen.Enumerates;
using TalmeRen.Extension.Entity.Chart;
using TalmeRen.Extension.Entity.MathFunction;
using TalmeRen.Game.Controls;
using TalmeRen.Interface.Paint;
using TalmeRen.RulerGauge;
using TalmeRen.RulerGauge.Controls;
using TalmeRen.Utilities;
using TalmeRen.Utilities.Struct;
using TalmeRen.WritingPaper.UserControls;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

using BribeRex.Designer.DesignerItems;
using BribeRex.Designer.DesignerItems.Game;
using BribeRex.HistoryCenter.OperaterParameter.MusicSelPart;
using ElementType = TalmeRen.Entity.Elements.Geometry.GeometryCircleType;
using Point = System.Windows.Point;
using System.Collections.ObjectModel;
using TalmeRen.Tree;
using TalmeRen.ExMessageBox;
using GlobalVariables = TalmeRen.Entity.GlobalVariables;
namespace BribeRex.Designer
{
    /// <summary>
    /// Interaction logic for DesignerPage.xaml
    /// </summary>
    public partial class DesignerPage
    {
        /// <summary>
        /// Dependency property behind BackgroundBrush, so bindings to it update when InitBackground
        /// or ResetBackgroundImage assigns a new brush.
        /// </summary>
        public static readonly DependencyProperty BackgroundBrushProperty = DependencyProperty.Register("BackgroundBrush", typeof(Brush), typeof(DesignerPage));

        /// <summary>
        /// Page rectangle in its host's coordinates, rebuilt from Margin plus the model's width and
        /// height whenever the margin or the size changes; it stays an empty zero rectangle until
        /// the first such change.
        /// </summary>
        public static readonly DependencyProperty PageBoundsProperty = DependencyProperty.Register("PageBounds", typeof(Rect), typeof(DesignerPage), new PropertyMetadata(new Rect(0d, 0d, 0d, 0d)));

        public delegate void AddToolsEventHandler(object sender, UIElement uiElement);

        public delegate void RemoveToolsEventHandler(object sender, UIElement uiElement);

        /// <summary>
        /// The ruler container is never added to this page's own tree; it is only announced through
        /// this event so that a subscriber can place it.
        /// </summary>
        public event AddToolsEventHandler AddToolsEvent;

        public virtual void OnAddTools(UIElement uiElement)
        {
            AddToolsEvent?.Invoke(this, uiElement);
        }

        public event RemoveToolsEventHandler RemoveToolsEvent;

        public virtual void OnRemoveTools(UIElement uiElement)
        {
            RemoveToolsEvent?.Invoke(this, uiElement);
        }

        private double pageScale = 1d;

        public double PageScale
        {
            get
            {
                return pageScale;
            }

            set
            {
                pageScale = value;
            }
        }


        /// <summary>
        /// Holds the open ruler, triangle, protractor and compass tools; it is null while no tool
        /// is open.
        /// </summary>
        private DesignerRulerGauge ucRulerGauge;

        public DesignerRulerGauge UcRulerGauge
        {
            get
            {
                // First access creates the container and raises AddToolsEvent. CreateRulerGauge
                // reaches it through this getter, which is what brings the container into
                // existence.
                if(ucRulerGauge == null)
                {
                    ucRulerGauge = new DesignerRulerGauge();
                    OnAddTools(ucRulerGauge);
                }

                return this.ucRulerGauge;
            }
            private set
            {
                // Only a null assignment raises RemoveToolsEvent, for the container being dropped.
                // CloseRuler does this when its last tool closes, so the next getter call builds
                // and announces a fresh container.
                if(value == null)
                {
                    this.OnRemoveTools(this.ucRulerGauge);
                }
                this.ucRulerGauge = value;
            }
        }

        public HistoryHelper HistoryHelper { get; set; }

        public DesignerCanvas DesignerCanvas
        {
            get
            {
                return designerCanvas;
            }
        }

        public SWPage SwPage { get; set; }

        public Brush BackgroundBrush
        {
            get
            {
                return (Brush)GetValue(BackgroundBrushProperty);
            }
            set
            {
                SetValue(BackgroundBrushProperty, value);
            }
        }

        public Rect PageBounds
        {
            get
            {
                return (Rect)GetValue(PageBoundsProperty);
            }
            set
            {
                SetValue(PageBoundsProperty, value);
            }
        }

        public GameCanvas GameCanvas { get; set; }

        /// <summary>
        /// True only in teaching mode, and only when the background is the resource named
        /// "WinTeachingNormal" or a brush whose colour has a ColorHelper.GrayLevel below 0.5.
        /// Picture, gradient and SVG backgrounds, and every background outside teaching mode, give
        /// false.
        /// </summary>
        public bool IsColorDepth
        {
            get
            {
                bool isColorDepth = false;
                if(StartupManager.Instance.IsTeaching)
                {
                    SWBackground background = SwPage.SwBackground;
                    if(background.SwBackgroundType == SWBackgroundType.Resource && background.StrSourceOrKey == "WinTeachingNormal")
                    {
                        isColorDepth = true;
                    }
                    else if(background.SwBackgroundType == SWBackgroundType.Brush)
                    {
                        isColorDepth = ColorHelper.GrayLevel(ColorHelper.ConvertToColor(background.StrSourceOrKey)) < 0.5;
                    }
                }
                return isColorDepth;
            }
        }

        /// <summary>
        /// This form leaves SwPage null and sets up no bindings, background, size handler or
        /// history, so any member that reads SwPage needs it assigned before use.
        /// </summary>
        public DesignerPage()
        {
            this.InitializeComponent();
            this.DesignerCanvas.currentPage = this;
            this.Loaded += this.DesignerPage_Loaded;
        }

        private PressAndHoldService pressAndHoldService;

        /// <summary>
        /// SwPage must be set before SetBinding and SetBackground, because both read it. Passing
        /// false for setBackground leaves BackgroundBrush unset until SetBackground or
        /// InitBackground is called.
        /// </summary>
        public DesignerPage(SWPage swPage, bool setBackground = true)
        {
            this.InitializeComponent();
            this.DesignerCanvas.currentPage = this;
            this.SwPage = swPage;
            this.SetBinding();

            if(setBackground) this.SetBackground();
            this.SizeChanged += this.DesignerPage_SizeChanged;
            this.Loaded += this.DesignerPage_Loaded;

            // When history is kept per page, each page owns a HistoryHelper whose enabled-state
            // callbacks drive the main window's undo and redo state; otherwise HistoryHelper stays
            // null here.
            if(ServiceRegistry.HistoryByPage)
            {
                this.HistoryHelper = new HistoryHelper();
                this.HistoryHelper.RedoEnabledStateChangedCallback = ServiceRegistry.WinBase.RedoEnableState;
                this.HistoryHelper.UndoEnabledStateChangedCallback = ServiceRegistry.WinBase.UndoEnableState;
            }
            // A game page gets its GameCanvas added to the root panel at construction.
            // InitGameLayout creates one lazily for pages that lack it.
            if(swPage.IsGamePage())
            {
                GameCanvas = new TalmeRen.Game.Controls.GameCanvas();
                plRoot.Children.Add(this.GameCanvas);
            }
        }
        /// <summary>
        /// Two-way binds the element's Width and Height to the model's DblWidth and DblHeight. A
        /// change to the model resizes the page, and a size set on the element is written back into
        /// the model.
        /// </summary>
        private void SetBinding()
        {
            Binding bindingWidth = new Binding();
            bindingWidth.Source = this.SwPage;
            bindingWidth.Path = new PropertyPath("DblWidth");
            bindingWidth.Mode = BindingMode.TwoWay;
            this.SetBinding(DesignerPage.WidthProperty, bindingWidth);

            Binding bindingHeight = new Binding();
            bindingHeight.Source = this.SwPage;
            bindingHeight.Path = new PropertyPath("DblHeight");
            bindingHeight.Mode = BindingMode.TwoWay;
            this.SetBinding(DesignerPage.HeightProperty, bindingHeight);
        }
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            // Margin positions the page inside its host, so a margin change moves PageBounds. Size
            // changes are caught separately by DesignerPage_SizeChanged.
            if(e.Property == FrameworkElement.MarginProperty)
            {
                this.PageBounds = new Rect(this.Margin.Left, this.Margin.Top, this.SwPage.DblWidth, this.SwPage.DblHeight);
            }
        }
        private void DesignerPage_Loaded(object sender, RoutedEventArgs e)
        {
            // In teaching and camera modes the context menu is removed and press-and-hold is never
            // set up, so a long touch opens nothing there.
            if(StartupManager.Instance.IsTeaching
                || StartupManager.Instance.IsCamera)
            {
                plRoot.ContextMenu = null;
                return;
            }
            InitPressAndHoldService();
        }

        /// <summary>
        /// When a touch is held, the service reports the press point and a TouchHoldAdorner plays
        /// an animation there. If the selection adorner moves first, the animation is stopped and
        /// the adorner is removed. If the animation completes, the selection adorner and the hold
        /// adorner are removed and the context menu opens at the page.
        /// </summary>
        private void InitPressAndHoldService()
        {
            pressAndHoldService = new PressAndHoldService(this);

            pressAndHoldService.TouchHold = (downPoint) =>
            {
                AdornerLayer layer = AdornerLayer.GetAdornerLayer(this);
                // Reassigned on every hold, so moving a selection stops only the most recent hold
                // adorner.
                this.designerCanvas.SelectionAdornerMoved = () =>
                {
                    pressAndHoldService.HoldAdorner?.StopHoldAnimation();
                };
                pressAndHoldService.HoldAdorner = new TouchHoldAdorner(downPoint, this);
                pressAndHoldService.HoldAdorner.AnimationStop = () =>
                {
                    pressAndHoldService.RemoveHoldAdorner(layer, this);
                };

                pressAndHoldService.HoldAdorner.AnimationComplete = () =>
                {
                    this.designerCanvas.RemoveSelctionAdorner();
                    pressAndHoldService.RemoveHoldAdorner(layer, this);
                    // The menu's DataContext is filled from DocumentVM on the first touch-opened
                    // menu, and later opens reuse it.
                    if(this.contextMenu.DataContext == null)
                    {
                        this.contextMenu.DataContext = ServiceRegistry.DocumentVM;
                    }
                    this.contextMenu.IsOpen = true;
                };

                layer.Add(pressAndHoldService.HoldAdorner);
            };
        }

        private void DesignerPage_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Built from the model's sizes rather than from e.NewSize; because Width and Height
            // are bound to those sizes, the two normally agree.
            this.PageBounds = new Rect(this.Margin.Left, this.Margin.Top, this.SwPage.DblWidth, this.SwPage.DblHeight);
        }

        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseDown(e);
            // In teaching mode every press, whatever the button, closes all popups and hides the
            // page container. The base handler runs first, so normal preview handling is not
            // skipped.
            if(StartupManager.Instance.IsTeaching)
            {
                ServiceRegistry.WinBase.CloseAllPopup();
                ServiceRegistry.DocumentVM.PageControllerVM.HidePageContainer();
            }
        }

        protected override void OnDrop(DragEventArgs e)
        {
            base.OnDrop(e);
            DesignerItem designerItem = null;
            SWElementType copySWElementType = SWElementType.Default;
            IDataObject data = e.Data;
            // Only drags that carry an SWElementType create an item; any other payload leaves
            // designerItem null and nothing happens. The value goes through ToString and
            // Enum.Parse, so the payload only has to print as a member name or number.
            if(data.GetDataPresent(typeof(SWElementType)))
            {
                copySWElementType = (SWElementType)Enum.Parse(typeof(SWElementType), data.GetData(typeof(SWElementType)).ToString());
                designerItem = DesignerItem.CreateDesignerItemByType(copySWElementType);
            }

            if(designerItem != null)
            {
                // 鼠标模式设置为拖出的第一个元素
                DesignerMode.ExecuteSelector();
                // The drop point becomes the item's centre. Dropping at (500, 300) an item whose
                // default size is 200 by 100 gives left 400 and top 250.
                Point itemCenterPosition = e.GetPosition(this.DesignerCanvas);
                Size defaultSize = designerItem.GetDefaultSize();
                double left = itemCenterPosition.X - defaultSize.Width / 2.0;
                double top = itemCenterPosition.Y - defaultSize.Height / 2.0;

                // Line-like types lay out their end points through DrawDefaultLine inside the same
                // box, while every other type simply takes the rectangle.
                switch(copySWElementType)
                {
                    case SWElementType.Line:
                    case SWElementType.SingleArrowLine:
                    case SWElementType.DoubleArrowLine:
                    case SWElementType.CurveArrow:
                        (designerItem as ArrowLineItem).DrawDefaultLine(left, top, defaultSize.Width, defaultSize.Height);
                        break;
                    case SWElementType.TeachingLine:
                    case SWElementType.TeachingSingleArrowLine:
                    case SWElementType.TeachingDoubleArrowLine:
                    case SWElementType.TeachingCurveArrow:
                    case SWElementType.TeachingWaveArrowLine:
                        (designerItem as TeachingArrowLineItem).DrawDefaultLine(left, top, defaultSize.Width, defaultSize.Height);
                        break;
                    default:
                        designerItem.SetItemRect(left, top, defaultSize.Width, defaultSize.Height);
                        break;
                }

                // The item is added, selected and given its option panel before the creation is
                // recorded. The history snapshot is a deep clone, so undo can rebuild the item
                // after the live element changes.
                this.AddDesignerItem(designerItem);
                this.DesignerCanvas.SelectionService.SelectItem(designerItem);
                ServiceRegistry.DocumentVM.ToolBarVM.AutoOpenOptionPanel?.Invoke();
                ServiceRegistry.Get<ElementManager>().Get<WinBase>().CloseAllPopup();
                ServiceRegistry.HistoryHelper.AddHistory(new CreateDeleteItemOperaterParam()
                {
                    ID = designerItem.ID,
                    PageID = ServiceRegistry.DesignerPage.SwPage.Guid,
                    Type = designerItem.SwElement.SwElementType,
                    SWElementOld = null,
                    SWElementNew = designerItem.SwElement.Clone(true)
                });
            }
        }
        private void ContextMenu_Opened(object sender, RoutedEventArgs e)
        {
            // Rebuilds every entry's visibility from the live selection on each open, and records
            // where a later paste should land. It returns early in two cases: a selection made
            // only of images, custom shapes, formulas and chemistry shows just the local-image
            // entry, and an empty selection or one holding any GameItem keeps the common entries
            // hidden. Later steps overwrite earlier ones, so their order decides what finally
            // shows.
            ServiceRegistry.Clipboard.PastePoint = Mouse.GetPosition(this);
            HiddenCommonMenu();
            SetClearAnimationMenu();
            this.menuPaste.Visibility = CheckPasteEnable() ? Visibility.Visible : Visibility.Collapsed;
            // Select all appears only when the active page's canvas holds more than one unlocked
            // item. One unlocked item plus any number of locked ones hides it.
            this.menuSelectAll.Visibility = ServiceRegistry.DesignerPage.DesignerCanvas.Children.OfType<DesignerItem>().Where(p => !p.IsLock).Count() > 1 ? Visibility.Visible : Visibility.Collapsed;
            menuLocalImg.Visibility = Visibility.Collapsed;
            if(ServiceRegistry.Selection.Count > 0)
            {
                // All returns true on an empty sequence, so a non-empty selection that holds no
                // DesignerItem also takes this branch.
                if(ServiceRegistry.Selection.OfType<DesignerItem>().All(i =>
                    i.SwElement.SwElementType == SWElementType.Image
                    || i.SwElement.SwElementType == SWElementType.CustomShape
                    || i.SwElement.SwElementType == SWElementType.Formula
                    || i.SwElement.SwElementType == SWElementType.Chemistry
                ))
                {
                    this.menuLocalImg.Visibility = Visibility.Visible;
                    return;
                }
            }
            if(!(this.DesignerCanvas.SelectionService.CurrentSelection.Count > 0)
                || ServiceRegistry.Selection.OfType<GameItem>().Any())
            {
                return;
            }

            // SetCommonMenu makes the common entries visible and disables them when exactly one
            // locked item is selected.
            this.SetCommonMenu();

            // If any selected item cannot be copied, Copy is hidden; otherwise paste availability
            // is checked again.
            if(ServiceRegistry.Selection.OfType<DesignerItem>().Count(i => !i.CanCopy) > 0)
            {
                this.menuCopy.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.menuPaste.Visibility = CheckPasteEnable() ? Visibility.Visible : Visibility.Collapsed;
            }

            menuAddShadeLayer.Visibility = Visibility.Collapsed;
            menuRemoveShadeLayer.Visibility = Visibility.Collapsed;
            this.menuExport.Visibility = Visibility.Visible;
            // A group anywhere in the selection hides export and both 2D/3D entries. The switch at
            // the end of this method sets the 2D/3D entries again, so that final block decides
            // them.
            if(ServiceRegistry.Selection.Count(o => (o as DesignerItem).IsGroup) > 0)
            {
                this.menuExport.Visibility = Visibility.Collapsed;
                this.menuTo2D.Visibility = Visibility.Collapsed;
                this.menuTo3D.Visibility = Visibility.Collapsed;
            }

            // Any mind-map tree in the selection hides the four layer-order entries, their
            // separator and export.
            if(ServiceRegistry.Selection.OfType<TreeBaseItem>().Count() > 0)
            {
                this.separator1.Visibility = Visibility.Collapsed;

                this.menuBringForward.Visibility = Visibility.Collapsed;
                this.menuSendBackward.Visibility = Visibility.Collapsed;
                this.menuBringToFront.Visibility = Visibility.Collapsed;
                this.menuSendToBack.Visibility = Visibility.Collapsed;

                this.menuExport.Visibility = Visibility.Collapsed;
            }

            // For a single ungrouped item, each Set...Menu helper inspects Selection[0] and shows
            // only the entries that apply to that kind. Several helpers collapse export or the
            // link entry, so they must run after the general settings above.
            if(ServiceRegistry.Selection.Count == 1 && !(ServiceRegistry.Selection[0] as DesignerItem).IsGroup)
            {
                this.menuClearLink.Visibility = (ServiceRegistry.Selection[0] as DesignerItem).HasHyperLink
                    ? Visibility.Visible
                    : Visibility.Collapsed;

                SetNodeRemarkMenu();
                SetMapTreeMenu();
                SetTableMenu();
                SetPolygonMenu();
                SetCurveShapeMenu();
                SetGeometryCircleMenu();
                SetLineSegmentItemMenu();
                SetSingleSelectionMaskedLayerMenu();
            }
            else
            {
                // With several items or a group, every single-item entry is hidden. Delete and
                // Delete table then swap, so that only an all-table selection offers the table
                // form.
                this.menuClearLink.Visibility = Visibility.Collapsed;
                this.menuResetPoint.Visibility = Visibility.Collapsed;
                this.menuResetCurvePoint.Visibility = Visibility.Collapsed;
                this.menuResetAngle.Visibility = Visibility.Collapsed;
                this.menuEditGeometryCircle.Visibility = Visibility.Collapsed;
                this.menuSetGeometryCircleAngle.Visibility = Visibility.Collapsed;

                this.menuAddMapTreeNode.Visibility = Visibility.Collapsed;
                this.menuNodeMoveUpDown.Visibility = Visibility.Collapsed;
                this.menuNodeAddInfo.Visibility = Visibility.Collapsed;
                this.menuResetNodeRemark.Visibility = Visibility.Collapsed;
                this.menuHiddenNodeRemark.Visibility = Visibility.Collapsed;

                this.tableMenuSparator.Visibility = Visibility.Collapsed;
                this.menuInsertRowColumn.Visibility = Visibility.Collapsed;
                this.menuDeleteTable.Visibility = Visibility.Collapsed;
                this.menuMergeCell.Visibility = Visibility.Collapsed;
                this.menuUnMergeCell.Visibility = Visibility.Collapsed;

                this.menuSetLineSegmentPoint.Visibility = Visibility.Collapsed;
                SetMultipleSelectionMaskedLayerMenu();
                var allTable = ServiceRegistry.Selection.All(p => p is TableItem);
                this.delete.Visibility = allTable ? Visibility.Collapsed : Visibility.Visible;
                this.deleteTable.Visibility = allTable ? Visibility.Visible : Visibility.Collapsed;
                if(ServiceRegistry.Selection.Any(p => p is TableItem || p is NodeRemarkItem))
                {
                    this.menuExport.Visibility = Visibility.Collapsed;
                }
            }
            // The clone entries start hidden. They appear only when the selection holds no tree or
            // music items and every top-level item (ParentID empty) has the same IsClone value.
            // Example: two clones form one group and show Clear clone; a clone plus a plain item
            // form two groups and show neither.
            this.menuClearClone.Visibility = Visibility.Collapsed;
            this.menuClone.Visibility = Visibility.Collapsed;
            this.tableMenuClone.Visibility = Visibility.Collapsed;
            if(ServiceRegistry.Selection.OfType<TreeBaseItem>().Count() <= 0
                && ServiceRegistry.Selection.OfType<MusicSelPartItem>().Count() <= 0
                && ServiceRegistry.Selection.OfType<MusicListItem>().Count() <= 0)
            {
                var lstItem = ServiceRegistry.Selection.OfType<DesignerItem>().Where(p => p.ParentID == Guid.Empty);
                var groupelements = lstItem.GroupBy(p => p.SwElement.IsClone);
                if(1 == groupelements.Count())
                {
                    var firstItem = lstItem.FirstOrDefault();
                    if(firstItem != null)
                    {
                        this.tableMenuClone.Visibility = Visibility.Visible;
                        if(firstItem.SwElement.IsClone)
                        {
                            this.menuClearClone.Visibility = Visibility.Visible;
                            this.menuClone.Visibility = Visibility.Collapsed;
                        }
                        else
                        {
                            this.menuClearClone.Visibility = Visibility.Collapsed;
                            this.menuClone.Visibility = Visibility.Visible;
                        }
                    }
                }
            }
            // The 2D/3D choice runs last and overrides everything above it. Null, which means no
            // chart is selected, hides both entries.
            bool? is3DMenu = this.IsShow3DMenu();
            switch(is3DMenu)
            {
                case true:
                    menuTo3D.Visibility = Visibility.Visible;
                    menuTo2D.Visibility = Visibility.Collapsed;
                    break;
                case false:
                    menuTo3D.Visibility = Visibility.Collapsed;
                    menuTo2D.Visibility = Visibility.Visible;
                    break;
                default:
                    menuTo3D.Visibility = Visibility.Collapsed;
                    menuTo2D.Visibility = Visibility.Collapsed;
                    break;
            }
        }

        /// <summary>
        /// Returns null without charts, false when every selected chart is already 3D (offer 2D),
        /// and true when all are 2D or they are mixed (offer 3D). Example: one 3D chart and one 2D
        /// chart give true. Each ChartItem's element is cast to SWChart, and its Data is cast to
        /// SWExtensionChart.
        /// </summary>
        private bool? IsShow3DMenu()
        {
            var showTo3D = true;
            var charts = ServiceRegistry.Selection.OfType<ChartItem>().ToList();
            if(charts.Count <= 0)
            {
                return null;
            }

            bool first = ((charts[0].SwElement as SWChart).Data as SWExtensionChart).Is3D;
            var isAll3D = true;
            for(int i = 1; i < charts.Count(); i++)
            {
                if(((charts[i].SwElement as SWChart).Data as SWExtensionChart).Is3D != first)
                {
                    isAll3D = false;
                    break;
                }
            }

            if(isAll3D)
            {
                if(first)
                {
                    showTo3D = false;
                }
                else
                {
                    showTo3D = true;
                }
            }
            else
            {
                showTo3D = true;
            }
            return showTo3D;
        }

        private void SetClearAnimationMenu()
        {
            // With a selection, Clear animation appears if any selected item owns at least one
            // animation. With nothing selected, it appears if the active page has an animation
            // player attached to a page.
            Visibility status = Visibility.Collapsed;
            if(ServiceRegistry.Selection.Count > 0)
            {
                var items = ServiceRegistry.Selection.OfType<DesignerItem>();

                foreach(var item in items)
                {
                    var animation = ServiceRegistry.Animation.GetAnimationByOwner(item.ID);
                    if(animation != null && animation.Count > 0)
                    {
                        status = Visibility.Visible;
                        break;
                    }
                }
            }
            else
            {
                var animation = ServiceRegistry.Animation.GetAnimationPlayer(ServiceRegistry.DesignerPage.SwPage.Guid);
                if(animation != null && animation.Page != null)
                {
                    status = Visibility.Visible;
                }
            }
            this.menuClearAnimation.Visibility = status;
        }
        /// <summary>
        /// True when the system clipboard holds a non-empty string, an interop bitmap or a
        /// non-empty string array, or when the app's own clipboard list has entries. Any other
        /// system clipboard content falls through to the internal list check.
        /// </summary>
        public bool CheckPasteEnable()
        {
            var copyValue = SystemClipboardHelper.Instance.GetClipboard();
            if(copyValue != null)
            {
                if(copyValue is string && copyValue.ToString() != "")
                {
                    return true;
                }
                if(copyValue is System.Windows.Interop.InteropBitmap)
                {
                    return true;
                }
                var items = copyValue as string[];
                if(items != null && items.Length > 0)
                {
                    return true;
                }
            }
            if(ServiceRegistry.Clipboard.LstClipboardData.Count > 0)
            {
                return true;
            }
            return false;
        }
        private void SetNodeRemarkMenu()
        {
            // A node remark shows its hide and reset entries and loses export; any other item
            // hides both entries.
            if(ServiceRegistry.Selection[0] is NodeRemarkItem)
            {
                this.menuHiddenNodeRemark.Visibility = Visibility.Visible;
                this.menuResetNodeRemark.Visibility = Visibility.Visible;
                this.menuExport.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.menuHiddenNodeRemark.Visibility = Visibility.Collapsed;
                this.menuResetNodeRemark.Visibility = Visibility.Collapsed;
            }
        }
        private void SetTableMenu()
        {
            // Row and column insertion and deletion appear only while a cell is selected, and
            // merge and unmerge follow the table's own checks. Shading entries follow the selected
            // cells: mixed shading shows both Add and Remove, uniformly visible shading shows
            // Remove, and uniformly hidden shading shows Add. Example: three cells with one shaded
            // show both entries.
            TableItem tableItem = ServiceRegistry.Selection[0] as TableItem;
            if(tableItem != null)
            {
                this.menuExport.Visibility = Visibility.Collapsed;
                this.menuClearLink.Visibility = Visibility.Collapsed;
                this.tableMenuSparator.Visibility = tableItem.IsAnyCellSelected ? Visibility.Visible : Visibility.Collapsed;
                this.menuInsertRowColumn.Visibility = tableMenuSparator.Visibility;
                this.menuDeleteTable.Visibility = tableMenuSparator.Visibility;
                this.menuMergeCell.Visibility = tableItem.CanMergeCell ? Visibility.Visible : Visibility.Collapsed;
                this.menuUnMergeCell.Visibility = tableItem.CanUmMergeCell ? Visibility.Visible : Visibility.Collapsed;
                var allTable = ServiceRegistry.Selection.All(p => p is TableItem);
                this.delete.Visibility = allTable ? Visibility.Collapsed : Visibility.Visible;
                this.deleteTable.Visibility = allTable ? Visibility.Visible : Visibility.Collapsed;
                List<SWTableCell> cells = tableItem.SelectedCellDataItems;
                if(cells != null && cells.Count > 0)
                {
                    if(cells.Any(a => a.ShadeVisibility != cells[0].ShadeVisibility))
                    {
                        menuAddShadeLayer.Visibility = Visibility.Visible;
                        menuRemoveShadeLayer.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        if(cells[0].ShadeVisibility == Visibility.Visible)
                        {
                            menuRemoveShadeLayer.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            menuAddShadeLayer.Visibility = Visibility.Visible;
                        }
                    }
                }
            }
            else
            {
                this.menuInsertRowColumn.Visibility = Visibility.Collapsed;
                this.menuDeleteTable.Visibility = Visibility.Collapsed;
                this.menuMergeCell.Visibility = Visibility.Collapsed;
                this.menuUnMergeCell.Visibility = Visibility.Collapsed;
                this.tableMenuSparator.Visibility = Visibility.Collapsed;
                this.deleteTable.Visibility = Visibility.Collapsed;
            }
        }

        private void SetMapTreeMenu()
        {
            // A tree with exactly one selected node shows the link, add-node and info entries and
            // sets the shade toggle from that node's ShadeVisibility. Peer, parent, summary and
            // move entries are hidden for the root node. Any other case falls through to hiding
            // add, move and info.
            if(ServiceRegistry.Selection[0] is TreeBaseItem)
            {
                TreeBaseItem item = ServiceRegistry.Selection[0] as TreeBaseItem;
                if(item.AllSelection.Count == 1)
                {
                    this.menuClearLink.Visibility = item.AllSelection[0].SwNode.BlHasHyperlink ? Visibility.Visible : Visibility.Collapsed;
                    this.menuAddMapTreeNode.Visibility = Visibility.Visible;
                    this.menuNodeAddInfo.Visibility = this.Visibility;

                    Visibility nodeVisibility = item.IsSelectedRootNode() ? Visibility.Collapsed : Visibility.Visible;
                    this.menuNodeMoveUpDown.Visibility = nodeVisibility;
                    this.menuAddPeerNode.Visibility = nodeVisibility;
                    this.menuAddParentNode.Visibility = nodeVisibility;
                    this.menuNodeSummary.Visibility = nodeVisibility;

                    this.menuAddShadeLayer.Visibility = Visibility.Collapsed;
                    this.menuRemoveShadeLayer.Visibility = Visibility.Collapsed;


                    NodeBase node = item.AllSelection[0] as NodeBase;
                    if(node != null)
                    {
                        if(node.SwNode.ShadeVisibility == Visibility.Visible)
                        {
                            menuRemoveShadeLayer.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            menuAddShadeLayer.Visibility = Visibility.Visible;
                        }
                    }

                    return;
                }
            }
            {
                this.menuAddMapTreeNode.Visibility = Visibility.Collapsed;
                this.menuNodeMoveUpDown.Visibility = Visibility.Collapsed;
                this.menuNodeAddInfo.Visibility = Visibility.Collapsed;
            }
        }

        private void SetCommonMenu()
        {
            // Walks the top-level menu entries: menu items and separators whose Tag prints as
            // "Common" become visible. The entries are disabled only for a single locked item, so
            // a multiple selection leaves them enabled even if some items are locked.
            var isLock = ServiceRegistry.Selection.Count == 1 && (ServiceRegistry.Selection[0] as DesignerItem).SwElement.IsLock;

            foreach(var item in this.contextMenu.Items)
            {
                var menuItem = item as MenuItem;
                if(menuItem == null)
                {
                    var separator = item as Separator;
                    if(separator != null && separator.Tag != null && separator.Tag.ToString() == "Common")
                    {
                        separator.Visibility = Visibility.Visible;
                    }
                    continue;
                }

                if(menuItem.Tag != null && menuItem.Tag.ToString() == "Common")
                {
                    menuItem.Visibility = Visibility.Visible;
                    menuItem.IsEnabled = !isLock;
                }
            }
        }

        private void SetPolygonMenu()
        {
            // Reset point and reset angle appear together, and only for a polygon.
            this.menuResetPoint.Visibility = ServiceRegistry.Selection[0] is PolygonItem
                ? Visibility.Visible
                : Visibility.Collapsed;

            this.menuResetAngle.Visibility = ServiceRegistry.Selection[0] is PolygonItem
                ? Visibility.Visible
                : Visibility.Collapsed;
        }


        private void SetCurveShapeMenu()
        {
            var curveShapeItem = ServiceRegistry.Selection[0] as CurveShapeItem;

            // Reset curve point needs a curve shape that is not masked.
            if(curveShapeItem != null && !curveShapeItem.IsMasked)
            {
                this.menuResetCurvePoint.Visibility = Visibility.Visible;
            }
            else
            {
                this.menuResetCurvePoint.Visibility = Visibility.Collapsed;
            }
        }

        private void SetGeometryCircleMenu()
        {
            // Both circle entries start hidden, so any other item kind keeps them hidden. With
            // exactly one circle, the angle entry appears, and the edit entry appears only when
            // that circle's Angle is within 0.01 of 361. With several circles, only the edit entry
            // appears.
            this.menuSetGeometryCircleAngle.Visibility = Visibility.Collapsed;
            this.menuEditGeometryCircle.Visibility = Visibility.Collapsed;
            if(ServiceRegistry.Selection[0] is GeometryCircleItem)
            {
                var model = (ServiceRegistry.Selection[0] as GeometryCircleItem).SwElement as SWGeometryCircle;

                if(model.CircleList.Count == 1)
                {
                    this.menuSetGeometryCircleAngle.Visibility = Visibility.Visible;

                    if(Math.Abs(model.CircleList[0].Angle - 361) > 0.01)
                    {
                        this.menuEditGeometryCircle.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        this.menuEditGeometryCircle.Visibility = Visibility.Visible;
                    }
                }
                else
                {
                    this.menuSetGeometryCircleAngle.Visibility = Visibility.Collapsed;
                    this.menuEditGeometryCircle.Visibility = Visibility.Visible;
                }
            }
        }


        private void SetLineSegmentItemMenu()
        {
            // Set line segment point needs an unlocked line segment that has sub-lines.
            this.menuSetLineSegmentPoint.Visibility = Visibility.Collapsed;

            var lineSegmentItem = ServiceRegistry.Selection[0] as LineSegmentItem;

            if(lineSegmentItem == null)
            {
                return;
            }

            if(!lineSegmentItem.IsLock && lineSegmentItem.HasSubLine)
            {
                this.menuSetLineSegmentPoint.Visibility = Visibility.Visible;
            }
            else
            {
                this.menuSetLineSegmentPoint.Visibility = Visibility.Collapsed;
            }
        }

        private void SetSingleSelectionMaskedLayerMenu()
        {
            // Mask entries apply only to maskable text, image, shape, custom-shape and
            // vertical-text items. Among those, a masked item offers removal and an unmasked one
            // offers adding.
            this.menuAddMaskedLayer.Visibility = Visibility.Collapsed;
            this.menuRemoveMaskedLayer.Visibility = Visibility.Collapsed;

            var maskableDesignerItem = ServiceRegistry.Selection[0] as MaskableDesignerItem;
            if(maskableDesignerItem == null || !(maskableDesignerItem is TextItem || maskableDesignerItem is ImageItem || maskableDesignerItem is ShapeItem || maskableDesignerItem is CustomShapeItem || maskableDesignerItem is VerticalTextItem))
            {
                return;
            }

            if(maskableDesignerItem.IsMasked)
            {
                this.menuRemoveMaskedLayer.Visibility = Visibility.Visible;
            }
            else
            {
                this.menuAddMaskedLayer.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Every selected object must be maskable, or both entries stay hidden. If all are masked,
        /// only removal is offered. Add is offered only when all are of the five supported kinds
        /// and none is masked, so a mix of masked and unmasked items shows neither entry.
        /// </summary>
        private void SetMultipleSelectionMaskedLayerMenu()
        {
            this.menuAddMaskedLayer.Visibility = Visibility.Collapsed;
            this.menuRemoveMaskedLayer.Visibility = Visibility.Collapsed;

            var selects = ServiceRegistry.Selection;

            if(selects.Any(a => !(a is MaskableDesignerItem)))
            {
                return;
            }

            if(selects.All(a => (a as MaskableDesignerItem).IsMasked))
            {
                this.menuRemoveMaskedLayer.Visibility = Visibility.Visible;
                return;
            }

            if(selects.All(a => (a is TextItem || a is ImageItem || a is ShapeItem || a is CustomShapeItem || a is VerticalTextItem) && !(a as MaskableDesignerItem).IsMasked))
            {
                this.menuAddMaskedLayer.Visibility = Visibility.Visible;
            }
        }

        private void HiddenCommonMenu()
        {
            // Resets only Visibility. IsEnabled keeps whatever SetCommonMenu last set, and
            // SetCommonMenu sets it again whenever it shows the entries.
            foreach(var item in this.contextMenu.Items)
            {
                var menuItem = item as MenuItem;
                if(menuItem == null)
                {
                    var separator = item as Separator;
                    if(separator != null && separator.Tag != null && separator.Tag.ToString() == "Common")
                    {
                        separator.Visibility = Visibility.Collapsed;
                    }
                    continue;
                }
                if(menuItem.Tag != null && menuItem.Tag.ToString() == "Common")
                {
                    menuItem.Visibility = Visibility.Collapsed;
                }
            }
        }


        public bool IsGamePage()
        {
            return SwPage.IsGamePage();
        }

        /// <summary>
        /// Puts the page into a static state: it clips the root, clears the selection, freezes the
        /// canvas, suspends the game in student mode, and switches a picture background to its
        /// preview brush. Errors are shown in a message box and not thrown.
        /// </summary>
        public void Frozen()
        {
            try
            {
                ConsoleHelper.WriteLine("Frozen" + SwPage.IntPageNumber.ToString());
                this.plRoot.ClipToBounds = true;
                this.DesignerCanvas.SelectionService.ClearSelection();
                this.DesignerCanvas.Frozen();
                if(SwPage.IsGamePage() && StartupManager.Instance.Mode == AppStartupMode.StudentMode)
                {
                    ServiceRegistry.GameService.HangUp(this);
                }
                this.ResetBackgroundImage(true);
            }
            catch(Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }

        /// <summary>
        /// Reverses Frozen. The game type is set from GameData, or Other when there is none, before
        /// the canvas is unfrozen. The extend panel is cleared before the page's curtain is
        /// rebuilt, and the rebuild goes through the active page's GetCurtain rather than this
        /// instance's.
        /// </summary>
        public void Unfrozen()
        {
            try
            {
                ConsoleHelper.WriteLine("Unfrozen" + SwPage.IntPageNumber.ToString());

                if(SwPage.GameData == null)
                {
                    ServiceRegistry.GameService.SetGameType(SWGameType.Other);
                }
                else
                {
                    ServiceRegistry.GameService.SetGameType(SwPage.GameData.Type);
                }

                this.plRoot.ClipToBounds = false;
                this.DesignerCanvas.Unfrozen();
                ServiceRegistry.Get<ElementManager>()?.Get<PageExtendPanel>()?.Clear();
                var curtain = SwPage.LstSwElement.FirstOrDefault(item => item.SwElementType == SWElementType.Curtain);
                if(curtain != null)
                {
                    if(curtain is SWCurtain sWCurtain)
                    {
                        ServiceRegistry.DesignerPage.GetCurtain(sWCurtain);
                    }
                }
                if(SwPage.IsGamePage() && StartupManager.Instance.Mode == AppStartupMode.StudentMode)
                {
                    ServiceRegistry.GameService.Activate(this);
                }
                this.ResetBackgroundImage(false);
            }
            catch(Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }

        /// <summary>
        /// Acts only on picture backgrounds. Preview mode takes the brush from
        /// ImageResourceManager; the full path scales the image file to the page's width and height
        /// and stretches it to fill.
        /// </summary>
        public void ResetBackgroundImage(bool isPreview = false)
        {
            if(SwPage.SwBackground.SwBackgroundType == SWBackgroundType.Picture)
            {
                if(isPreview)
                {
                    BackgroundBrush = ImageResourceManager.Instance.GetImageBrushForBackground(SwPage.SwBackground.StrSourceOrKey);
                }
                else
                {
                    var backgroundBrush = new ImageBrush(ImageHelper.ScaleImage(SwPage.SwBackground.StrSourceOrKey, SwPage.DblWidth, SwPage.DblHeight));
                    backgroundBrush.Stretch = Stretch.Fill;
                    BackgroundBrush = backgroundBrush;
                }
            }
        }

        public void AddToolsToWindow()
        {
            // Announces an existing tool container again without creating one.
            if(this.ucRulerGauge != null)
                this.OnAddTools(this.ucRulerGauge);
        }

        /// <summary>
        /// Centres the default size on the page: a 1280 by 720 page and a 400 by 300 default give
        /// left 440 and top 210. The item is added and selected through AddItemByRect, but no
        /// history is recorded, so callers add their own.
        /// </summary>
        public DesignerItem AddDesignerItemByType(SWElementType swElementType)
        {
            DesignerItem designerItem = DesignerItem.CreateDesignerItemByType(swElementType);
            Size defaultSize = designerItem.GetDefaultSize();
            double left = (this.SwPage.DblWidth - defaultSize.Width) / 2.0;
            double top = (this.SwPage.DblHeight - defaultSize.Height) / 2.0;
            this.AddItemByRect(designerItem, new Rect(new Point(left, top), defaultSize));
            return designerItem;
        }

        public void AddItemByRect(DesignerItem newItem, Rect rect)
        {
            this.AddItemByRect(newItem, rect.X, rect.Y, rect.Width, rect.Height);
        }

        /// <summary>
        /// This is the shared placement path: it sets the rectangle, adds the item to the model and
        /// the canvas, and selects it except in camera mode. It records no history.
        /// </summary>
        public void AddItemByRect(DesignerItem newItem, double dblLeft, double dblTop, double width, double height)
        {
            newItem.SetItemRect(dblLeft, dblTop, width, height);
            this.AddDesignerItem(newItem);
            switch(StartupManager.Instance.Mode)
            {
                case AppStartupMode.Camera:
                    break;
                default:
                    this.DesignerCanvas.SelectionService.SelectItem(newItem);
                    break;
            }
            ServiceRegistry.DocumentVM.ToolBarVM.AutoOpenOptionPanel?.Invoke();
            ServiceRegistry.Get<ElementManager>().Get<WinBase>().CloseAllPopup();
        }

        public void AddDesignerItem(DesignerItem item)
        {
            // The model list changes first and the canvas second. RemoveDesignerItem undoes both
            // in the same order, which keeps LstSwElement and the canvas children paired.
            this.SwPage.LstSwElement.AddInPage(item.SwElement);
            this.DesignerCanvas.AddItem(item);
        }

        /// <summary>
        /// Deletes selected items that are neither DontRemove nor locked. Each record is built from
        /// a clone taken before removal; node remarks produce their own record through Remove, and
        /// tree items also take their linked remarks. Animation records are appended after the
        /// loop, and everything is pushed as one history entry, so a single undo restores it all.
        /// </summary>
        public void DeleteCurrentSelection()
        {
            List<OperaterParamBase> historyItems = new List<OperaterParamBase>();
            // items is a deferred query over CurrentSelection. RemoveDesignerItem is called with
            // false, so the selection is not changed while the query is enumerated; the selection
            // is cleared once at the end.
            IEnumerable<DesignerItem> items = this.DesignerCanvas.SelectionService.CurrentSelection.OfType<DesignerItem>().Where((DesignerItem item) => !item.DontRemove && !item.SwElement.IsLock);
            List<Guid> Ids = new List<Guid>();
            foreach(DesignerItem item in items)
            {
                if(item.SwElement.SwElementType == SWElementType.NodeRemark)
                {
                    OperaterParamBase operater = (item as NodeRemarkItem).Remove();
                    if(operater != null)
                    {
                        historyItems.Add(operater);
                    }
                }
                else
                {
                    RemoveNodeRemarkByTreeItem(historyItems, items, item);
                    historyItems.Add(new CreateDeleteItemOperaterParam()
                    {
                        ID = item.ID,
                        PageID = ServiceRegistry.DesignerPage.SwPage.Guid,
                        Type = item.SwElement.SwElementType,
                        SWElementNew = null,
                        SWElementOld = item.SwElement.Clone(false)
                    });
                }

                Ids.Add(item.ID);
                var musicListItem = item as MusicListItem;
                if(musicListItem != null)
                {
                    // Music lists stop playing before they are removed from the page.
                    musicListItem.StopMedia();
                }

                RemoveDesignerItem(item, false);
            }

            // Animation cleanup receives the IDs of all removed items, both as animation owners
            // and as animation targets. Either call may return null, and then nothing is appended.
            var removeAnimationhis = ServiceRegistry.Animation.RemoveAnimationByOwner(Ids);
            if(removeAnimationhis != null)
            {
                historyItems.AddRange(removeAnimationhis);
            }

            var updateAnimationhis = ServiceRegistry.Animation.UpdateAnimationByTargetRemoved(Ids);
            if(updateAnimationhis != null)
            {
                historyItems.AddRange(updateAnimationhis);
            }

            //----  再将删除历史加入历史对象中
            ServiceRegistry.HistoryHelper.AddHistory(historyItems);
            this.DesignerCanvas.SelectionService.ClearAndCallSelectionChanged();

        }

        private void RemoveNodeRemarkByTreeItem(List<OperaterParamBase> historyItem, IEnumerable<DesignerItem> lstRemoveItem, DesignerItem item)
        {
            // When a tree is deleted, every NodeRemarkItem whose MapTreeID equals the tree's
            // element ID goes with it. A remark that is itself being deleted is skipped here, and
            // the main loop records it. ToList snapshots Children because RemoveDesignerItem
            // removes from that collection during the loop.
            if(item is TreeBaseItem)
            {
                ServiceRegistry.DesignerCanvas.Children.OfType<NodeRemarkItem>().ToList().ForEach(remarkItem =>
                {
                    if(remarkItem.SwNodeRemark.MapTreeID == item.SwElement.ID && !lstRemoveItem.Contains(remarkItem))
                    {
                        {
                            historyItem.Add(new CreateDeleteItemOperaterParam()
                            {
                                ID = remarkItem.ID,
                                PageID = ServiceRegistry.DesignerPage.SwPage.Guid,
                                Type = remarkItem.SwElement.SwElementType,
                                SWElementNew = null,
                                SWElementOld = remarkItem.SwElement.Clone(false)
                            });
                        }
                        RemoveDesignerItem(remarkItem, false);
                    }
                });
            }
        }

        public void RemoveDesignerItem(DesignerItem item, bool removeInSelection = true)
        {
            // The selection step is optional, so callers that are iterating the selection can pass
            // false and clear it afterwards.
            this.SwPage.LstSwElement.RemoveInPage(item.SwElement);
            this.DesignerCanvas.RemoveItem(item);

            if(removeInSelection)
                this.DesignerCanvas.SelectionService.RemoveFromSelection(item);
        }

        public void DeleteAllItem()
        {
            // Removes the child at index, because RemoveDesignerItem takes it out of Children
            // and the next item moves into that slot. Children that are not DesignerItems are
            // skipped. The loop ends once no candidates remain.
            int index = 0;
            while(designerCanvas.Children.Count > index)
            {
                DesignerItem item = designerCanvas.Children[index] as DesignerItem;
                if(item != null)
                {
                    RemoveDesignerItem(item, true);
                }
                else
                {
                    index++;
                }
            }
        }

        public void DeleteAllItem(DesignerItem ignoreItem)
        {
            // Wraps the single item in a list and reuses the list overload, so that item and every
            // child that is not a DesignerItem stay on the canvas.
            List<DesignerItem> ignoreItems = new List<DesignerItem>();
            ignoreItems.Add(ignoreItem);
            this.DeleteAllItem(ignoreItems);
        }

        public void DeleteAllItem(List<DesignerItem> lstIgnoreItem)
        {
            int index = 0;
            // The loop stops when index has moved past every remaining child, all of which are
            // kept. Example: 5 items with 1 ignored ends with 1 child left.
            while(designerCanvas.Children.Count > index)
            {
                DesignerItem item = designerCanvas.Children[index] as DesignerItem;
                if(item != null && !lstIgnoreItem.Contains(item))
                {
                    RemoveDesignerItem(item, true);
                }
                else
                {
                    index++;
                }
            }
        }

        public void SetBackgroundByColor(string strBrush)
        {
            // Each SetBackgroundBy method replaces the model's background with a new object of the
            // matching type and key, then reapplies it through InitBackground.
            SWPage page = this.SwPage;
            SWBrushBackground background = new SWBrushBackground()
            {
                SwBackgroundType = SWBackgroundType.Brush,
                StrSourceOrKey = strBrush
            };
            page.SwBackground = background;
            InitBackground();
        }
        public void SetBackgroundByImage(string strPath)
        {
            SWPage page = this.SwPage;
            SWImageBackground background = new SWImageBackground()
            {
                SwBackgroundType = SWBackgroundType.Picture,
                StrSourceOrKey = strPath
            };
            page.SwBackground = background;
            InitBackground();
        }
        public void SetBackgroundBySvg(string resourceKey)
        {
            SWPage page = this.SwPage;
            SWImageBackground background = new SWImageBackground()
            {
                SwBackgroundType = SWBackgroundType.Svg,
                StrSourceOrKey = resourceKey
            };
            page.SwBackground = background;
            InitBackground();
        }
        public void SetBackgroundByImgKey(string key)
        {
            SWPage page = this.SwPage;
            SWImageBackground background = new SWImageBackground()
            {
                SwBackgroundType = SWBackgroundType.Resource,
                StrSourceOrKey = key
            };
            page.SwBackground = background;
            InitBackground();
        }

        public void SetBackground()
        {
            InitBackground();
        }

        public void InitBackground()
        {
            // Turns the model's background into BackgroundBrush according to its type. Exceptions
            // are shown in a message box. The finally block runs on every path, including the
            // early returns, and forces a full garbage collection that waits for finalizers.
            try
            {
                string strSourceOrKey = this.SwPage.SwBackground.StrSourceOrKey;
                switch(this.SwPage.SwBackground.SwBackgroundType)
                {
                    case SWBackgroundType.Brush:
                        if(strSourceOrKey != null)
                        {
                            // Any key that contains "Transparent" becomes a transparent brush
                            // before parsing is tried. A null key leaves the current brush
                            // unchanged.
                            if(strSourceOrKey.Contains("Transparent"))
                            {
                                BackgroundBrush = Brushes.Transparent;
                                break;
                            }

                            // ColorConverter accepts named colours and hex strings. A string it
                            // cannot parse throws, and the catch below reports it.
                            object color = ColorConverter.ConvertFromString(strSourceOrKey);

                            if(color == null)
                            {
                                return;
                            }

                            BackgroundBrush = new SolidColorBrush((Color)color);
                        }


                        break;
                    case SWBackgroundType.Picture:
                        if(string.IsNullOrEmpty(strSourceOrKey))
                        {
                            return;
                        }
                        ImageResourceManager.Instance.GetImageBrushForBackground(this.SwPage.SwBackground.StrSourceOrKey);
                        // Only the active page gets the full-resolution scaled image; any other
                        // page being initialised gets the preview brush.
                        this.ResetBackgroundImage(!ServiceRegistry.DesignerPage.Equals(this));

                        break;
                    case SWBackgroundType.Resource:
                        // A resource key that is not found yields null, which clears the
                        // background brush.
                        ImageBrush backgroundImage = ImageResourceManager.Instance.GetBackgroundImageResourceByKey(strSourceOrKey);
                        if(backgroundImage != null)
                        {
                            backgroundImage.Stretch = Stretch.Fill;
                        }
                        BackgroundBrush = backgroundImage;

                        break;
                    case SWBackgroundType.Gradient:
                        BackgroundBrush = ImageResourceManager.Instance.GetGradientBrushBySource(this.SwPage.SwBackground as SWGradientBrushBackground);
                        break;
                    case SWBackgroundType.Svg:
                        // FindResource throws when the key is missing, so an unknown SVG key is
                        // reported by the catch and not set.
                        var svg = System.Windows.Application.Current.FindResource(strSourceOrKey);
                        if(svg != null)
                        {
                            BackgroundBrush = new ImageBrush(svg as ImageSource);
                        }
                        break;
                }
            }
            catch(Exception ce)
            {
                ShowMessageBox.ShowError(ce.Message, ce, "", "", "");
            }
            finally
            {
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
        }

        public List<DesignerItem> CreateMultiMediaItem(FilePathOldAndNew[] filepaths, SWElementType type, params string[] args)
        {
            List<DesignerItem> lstItem = new List<DesignerItem>();

            // Each file becomes one item, and its index staggers the item 30 right and 30 down
            // from centre, so the third file sits at +60, +60. Music files all go into the one
            // list item, so the returned list can hold that same item several times.
            if(filepaths != null && filepaths.Count() >= 1)
            {
                for(int index = 0; index < filepaths.Count(); index++)
                {
                    lstItem.Add(this.CreateSingleMediaItem(type, filepaths[index], index, args));
                }
            }
            return lstItem;
        }
        //提供给外部工具，编辑图模块
        public void EditExternalImage(string imgConfigId, string path)
        {
            // Only the current selection is searched, and the first external image with a matching
            // config ID wins. Its config ID is then replaced by the new file name without
            // extension (a path ending in sketch.png gives "sketch"), so later calls must pass
            // that new ID.
            ExternalImageItem item = this.DesignerCanvas.SelectionService.CurrentSelection.FirstOrDefault((ISelectable o) => o is ExternalImageItem && ((o as ExternalImageItem).SwElement as SWExternalImage).StrImgConfigID == imgConfigId) as ExternalImageItem;
            if(item != null)
            {
                SWExternalImage swExternalImage = item.SwElement as SWExternalImage;
                swExternalImage.StrPath = path;
                swExternalImage.StrImgConfigID = IOHelper.Instance.GetFileNameWithoutExtension(path);
            }
        }

        public void CreateExternalImage(string appName, string path, int index)
        {
            DesignerItem designerItem = DesignerItem.CreateDesignerItemByType(SWElementType.Image);
            if(designerItem != null)
            {
                (designerItem as ImageItem).SetSource(path, path);

                Size size = designerItem.GetDefaultSize();
                index++;
                // The index is incremented first, then mapped onto four slots: index 0 gives (20,
                // 20), 1 gives (960, 20), 2 gives (20, 540), 3 gives (960, 540), and index 4
                // returns to (20, 20). The size is the item's default size, not the image's.
                double left = index % 2 == 0 ? 960 : 20;
                double top = index % 4 == 0 || index % 4 == 3 ? 540 : 20;
                this.AddItemByRect(designerItem, left, top, size.Width, size.Height);
            }
        }

        public DesignerItem CreateImageItem(string strPath, int intOffsetIndex = 0)
        {
            return this.CreateImageItem(strPath, strPath, intOffsetIndex);
        }
        public DesignerItem CreateImageItem(string strOriginalPath, string strPath, int intOffsetIndex = 0)
        {
            DesignerItem designerItem = DesignerItem.CreateDesignerItemByType(SWElementType.Image);
            if(designerItem != null)
            {
                (designerItem as ImageItem).SetSource(strOriginalPath, strPath);

                // The image size is scaled down so neither side exceeds half the screen width. On
                // a 1920-wide screen the limit is 960, so a 1200 by 600 image gets scale 0.8 and
                // becomes 960 by 480. The result is then centred and offset 30 per index.
                Size size = ImageHelper.Instance.GetScaleSize(strPath);

                double windowWidth = ScreenHelper.Instance.ScreenWidth / 2;
                if(size.Width > windowWidth || size.Height > windowWidth)
                {
                    double scale = windowWidth / Math.Max(size.Width, size.Height);
                    size.Width = size.Width * scale;
                    size.Height = size.Height * scale;
                }

                double left = (this.SwPage.DblWidth - size.Width) / 2 + intOffsetIndex * 30;
                double top = (this.SwPage.DblHeight - size.Height) / 2 + intOffsetIndex * 30;

                this.AddItemByRect(designerItem, left, top, size.Width, size.Height);
            }

            return designerItem;
        }

        public DesignerItem CreateImageItemWithPageSize(string strOriginalPath, string strPath, BitmapSource imageSource, int intOffsetIndex = 0)
        {
            DesignerItem designerItem = DesignerItem.CreateDesignerItemByType(SWElementType.Image);
            if(designerItem != null)
            {
                (designerItem as ImageItem).SetSource(strOriginalPath, strPath, imageSource);

                // Uses the bitmap's own Width and Height, with no cap, then centres the item and
                // offsets it 30 per index.
                Size size = new Size(imageSource.Width, imageSource.Height);

                double left = (this.SwPage.DblWidth - size.Width) / 2 + intOffsetIndex * 30;
                double top = (this.SwPage.DblHeight - size.Height) / 2 + intOffsetIndex * 30;
                this.AddItemByRect(designerItem, left, top, size.Width, size.Height);
            }

            return designerItem;
        }


        public DesignerItem CreateMusicSelPart()
        {
            // Always creates a new, centred music-part list item. The overloads below look for an
            // existing item first.
            MusicSelPartItem designerItem = DesignerItem.CreateDesignerItemByType(SWElementType.MusicSelPart) as MusicSelPartItem;
            Size size = designerItem.GetDefaultSize();
            double left = (this.SwPage.DblWidth - size.Width) / 2;
            double top = (this.SwPage.DblHeight - size.Height) / 2;
            this.AddItemByRect(designerItem, left, top, size.Width, size.Height);
            return designerItem;
        }



        public DesignerItem CreateMusicSelPart(SWMusicPart model, bool isRecordHistory = true)
        {
            MusicSelPartItem designerItem = ServiceRegistry.DesignerCanvas.FindMusicSelPartItem();
            if(designerItem == null)
            {
                designerItem = this.CreateMusicSelPart() as MusicSelPartItem;
            }
            var musicPartList = designerItem.SwElement as SWMusicPartList;
            // A negative IntIndex appends the part and sets its index to the current count, so a
            // list of 3 gives IntIndex 3. Any other index inserts the part at that position and
            // refreshes the list, while the append path does not refresh. The model itself is
            // stored, and the history snapshot is a clone.
            if(model.IntIndex < 0)//说明是复制操作或者没有设置Index
            {
                model.IntIndex = musicPartList.LstSwMusicPart.Count;
                musicPartList.LstSwMusicPart.Add(model);
            }
            else
            {
                musicPartList.LstSwMusicPart.Insert(model.IntIndex, model);
                designerItem.RefreshList();
            }
            if(isRecordHistory)
            {
                CreateDeleteMusicSelPartItemOperaterParam operaterParam = new CreateDeleteMusicSelPartItemOperaterParam
                {
                    ID = model.ID,
                    Type = model.SwElementType,
                    OldItem = null,
                    NewItem = model.Clone(false) as SWMusicPart
                };
                ServiceRegistry.HistoryHelper.AddHistory(operaterParam);
            }
            return designerItem;
        }

        public DesignerItem CreateMusicSelPart(List<SWMusicPart> lstModel)
        {
            MusicSelPartItem designerItem = ServiceRegistry.DesignerCanvas.FindMusicSelPartItem();
            if(designerItem == null)
            {
                designerItem = this.CreateMusicSelPart() as MusicSelPartItem;
            }
            var musicPartList = designerItem.SwElement as SWMusicPartList;
            List<OperaterParamBase> operaterParam = new List<OperaterParamBase>();
            for(int i = 0; i < lstModel.Count; i++)
            {
                // Each part is stored as a deep clone and numbered by its append position. All
                // creations are pushed as one history entry, and an empty input pushes nothing.
                SWMusicPart musicModel = lstModel[i].Clone(true) as SWMusicPart;
                musicModel.IntIndex = musicPartList.LstSwMusicPart.Count;
                musicPartList.LstSwMusicPart.Add(musicModel);

                operaterParam.Add(new CreateDeleteMusicSelPartItemOperaterParam
                {
                    ID = musicModel.ID,
                    Type = musicModel.SwElementType,
                    OldItem = null,
                    NewItem = musicModel.Clone(false) as SWMusicPart
                });

            }

            if(operaterParam.Count > 0)
            {
                ServiceRegistry.HistoryHelper.AddHistory(operaterParam);
            }

            return designerItem;
        }


        public void RemoveMusicSelPart(Guid Id, bool isRecordHistory = true)
        {
            // Nothing happens when there is no list item or no part with that ID. Playback stops
            // when the current play index equals the removed part's IntIndex. Removing the last
            // part takes the whole list item off the page, without touching the selection and
            // without a record for the item itself.
            MusicSelPartItem designerItem = ServiceRegistry.DesignerCanvas.FindMusicSelPartItem();
            if(designerItem == null)
            {
                return;
            }
            var musicPartList = designerItem.SwElement as SWMusicPartList;
            var musicModel = musicPartList.LstSwMusicPart.FirstOrDefault(p => p.ID == Id);
            if(musicModel == null)
            {
                return;
            }
            musicPartList.LstSwMusicPart.Remove(musicModel);
            if(isRecordHistory)
            {
                CreateDeleteMusicSelPartItemOperaterParam operaterParam = new CreateDeleteMusicSelPartItemOperaterParam
                {
                    ID = musicModel.ID,
                    Type = musicModel.SwElementType,
                    OldItem = musicModel.Clone(false) as SWMusicPart,
                    NewItem = null
                };
                ServiceRegistry.HistoryHelper.AddHistory(operaterParam);
            }
            if(musicPartList.IntCurrentPlayIndex == musicModel.IntIndex)
            {
                designerItem.Stop();
            }

            if(musicPartList.LstSwMusicPart.Count <= 0)
            {
                ServiceRegistry.DesignerPage.RemoveDesignerItem(designerItem, false);
            }
            else
            {
                designerItem.RefreshList();
            }
        }

        private DesignerItem CreateSingleMediaItem(SWElementType type, FilePathOldAndNew pathInfo, int offsetIndex = 0, params string[] args)
        {
            // Music files go to InitMusicListItem. Video takes both the real and the copied path;
            // a zipped Flash file gets an icon key and args[1], so args needs at least two entries
            // there. A zipped Flash item is centred with no stagger, every other type is offset 30
            // per index, and the creation is recorded with a deep clone.
            if(type == SWElementType.MusicList)
            {
                return InitMusicListItem(pathInfo);
            }

            DesignerItem designerItem = DesignerItem.CreateDesignerItemByType(type);
            if(designerItem != null)
            {
                if(type == SWElementType.Video)
                {
                    (designerItem as VideoItem).SetSource(pathInfo.RealPath, pathInfo.NewCopyedPath);
                }
                else if(type == SWElementType.Flash && Path.GetExtension(pathInfo.RealPath) == ".zip")
                {
                    (designerItem as FlashItem).SetSource(pathInfo.RealPath, "drawingImage_icon_fla", args[1]);
                }
                else
                {
                    designerItem.SetSource(pathInfo.NewCopyedPath);
                }

                Size size = designerItem.GetDefaultSize();

                double left = 0, top = 0;
                if(type == SWElementType.Flash && Path.GetExtension(pathInfo.RealPath) == ".zip")
                {
                    left = (this.SwPage.DblWidth - size.Width) / 2;
                    top = (this.SwPage.DblHeight - size.Height) / 2;
                }
                else
                {
                    left = (this.SwPage.DblWidth - size.Width) / 2 + offsetIndex * 30;
                    top = (this.SwPage.DblHeight - size.Height) / 2 + offsetIndex * 30;
                }

                this.AddItemByRect(designerItem, left, top, size.Width, size.Height);
            }
            ServiceRegistry.HistoryHelper.AddHistory(new CreateDeleteItemOperaterParam()
            {
                ID = designerItem.ID,
                PageID = ServiceRegistry.DesignerPage.SwPage.Guid,
                Type = designerItem.SwElement.SwElementType,
                SWElementOld = null,
                SWElementNew = designerItem.SwElement.Clone(true)
            });
            return designerItem;
        }
        private DesignerItem InitMusicListItem(FilePathOldAndNew path)
        {
            // The existing music list is reused when there is one, and the new track's name is
            // then made unique by GetMusicFileName. IntIndex counts from one, so the first track
            // gets 1, while the add record stores the zero-based list position. A new list is
            // recorded as a creation; an existing list gets a MusicAdd record.
            SWMusic music = new SWMusic();
            music.StrPath = path.NewCopyedPath;
            music.StrOriginalPath = path.RealPath;
            music.StrFileName = IOHelper.Instance.GetFileName(path.RealPath);
            music.LstLocation = new ObservableCollection<double>();
            MusicListItem musicListItem = this.DesignerCanvas.FindMusicListItem();
            bool isNew = false;
            if(musicListItem == null)
            {
                musicListItem = this.CreateMusicListItem();
                isNew = true;
            }
            else
            {
                SWMusicList sWMusicList = musicListItem.SwElement as SWMusicList;
                if(sWMusicList != null)
                {
                    List<string> lstName = sWMusicList.LstSwMusic.Select(p => p.StrFileName).ToList();

                    string name = GetMusicFileName(lstName, music.StrFileName);

                    music.StrFileName = name;
                }
            }
            SWMusicList model = musicListItem.SwElement as SWMusicList;
            music.IntIndex = model.LstSwMusic.Count + 1;
            model.LstSwMusic.Add(music);

            if(isNew)
            {
                ServiceRegistry.HistoryHelper.AddHistory(new CreateDeleteItemOperaterParam()
                {
                    ID = musicListItem.ID,
                    PageID = ServiceRegistry.DesignerPage.SwPage.Guid,
                    Type = musicListItem.SwElement.SwElementType,
                    SWElementOld = null,
                    SWElementNew = musicListItem.SwElement.Clone(true)
                });
            }
            else
            {
                MusicSourceOperaterParam operaterParam = new MusicSourceOperaterParam
                {
                    ID = model.ID,
                    Type = SWElementType.MusicList,
                    Action = SWOperationAction.MusicAdd,
                    newName = music.StrFileName,
                    newLocation = model.LstSwMusic.IndexOf(music),
                    newPath = path.RealPath
                };
                ServiceRegistry.HistoryHelper.AddHistory(operaterParam);
            }
            return musicListItem;
        }

        private string GetMusicFileName(List<string> lstName, string name)
        {
            // Inserts "-副本" before the extension, which starts at the last dot, and repeats until
            // the name is unused. If "song.mp3" is taken, the result is "song-副本.mp3"; if that is
            // also taken, it becomes "song-副本-副本.mp3".
            if(lstName.Contains(name))
            {
                int i = name.LastIndexOf(".");
                string extension = name.Substring(i, name.Length - i);
                name = name.Replace(extension, "") + "-副本" + extension;
                return GetMusicFileName(lstName, name);
            }
            else
            {
                return name;
            }
        }
        private MusicListItem CreateMusicListItem()
        {
            DesignerItem designerItem = DesignerItem.CreateDesignerItemByType(SWElementType.MusicList);
            Size size = designerItem.GetDefaultSize();
            // The music list sits at the page's left edge and is centred vertically.
            double left = 0;
            double top = (this.SwPage.DblHeight - size.Height) / 2;
            this.AddItemByRect(designerItem, left, top, size.Width, size.Height);
            return designerItem as MusicListItem;
        }

        /// <summary>
        /// 创建作业图片元素
        /// </summary>
        public DesignerItem CreateHomeworkItem(string strOriginalPath, string strPath, BitmapSource imageSource,string homeworkName,string studentName, int intOffsetIndex, int homeworknum, int totalhomeworknum)
        {
            DesignerItem designerItem = DesignerItem.CreateDesignerItemByType(SWElementType.Homework);
            if(designerItem != null)
            {
                (designerItem as HomeworkItem).SetSource(strOriginalPath, strPath, imageSource);
                var homework = (designerItem as HomeworkItem).SwElement as SWHomework;
                homework.StrOriginalPath = strOriginalPath;
                homework.StrHomeworkName = homeworkName;
                homework.StrStudentName = studentName;
                homework.IntHomeworkNum = homeworknum;
                homework.IntTotalHomeworkNum = totalhomeworknum;
                Size size = designerItem.GetDefaultSize();
                // The offset combines the caller's index with the homework number: index 0 and
                // homework 3 give 2, which moves the item 80 right (step 40) and 60 down (step 30)
                // from centre.
                intOffsetIndex = intOffsetIndex + homeworknum - 1;
            double left = (this.SwPage.DblWidth - size.Width) / 2 + intOffsetIndex * 40;
                double top = (this.SwPage.DblHeight - size.Height) / 2 + intOffsetIndex * 30;
                this.AddItemByRect(designerItem, left, top, size.Width, size.Height);
            }

            return designerItem;
        }

        /// <summary>
        /// 创建导图
        /// </summary>
        public void AddMindMapTree()
        {
            DesignerItem mindMapItem = this.AddDesignerItemByType(SWElementType.MindMap);
            // Tree setup is queued at Background priority, so it runs after the item is added and
            // after higher-priority dispatcher work such as layout. The history record is taken
            // inside the callback, so its snapshot includes the initialised tree.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
            {
                (mindMapItem as TreeBaseItem).InitNewMapTree();
                ServiceRegistry.HistoryHelper.AddHistory(new CreateDeleteItemOperaterParam()
                {
                    ID = mindMapItem.ID,
                    PageID = ServiceRegistry.DesignerPage.SwPage.Guid,
                    Type = mindMapItem.SwElement.SwElementType,
                    SWElementOld = null,
                    SWElementNew = mindMapItem.SwElement.Clone(false)
                });
            }));
        }

        /// <summary>
        /// 创建语文田字格
        /// </summary>
        public void AddChsTable()
        {
            DesignerItem designerItem = this.AddDesignerItemByType(SWElementType.ChsTable);
            // AddDesignerItemByType centres, adds and selects the table, and the creation is
            // recorded right after.
            ServiceRegistry.HistoryHelper.AddHistory(new CreateDeleteItemOperaterParam()
            {
                ID = designerItem.ID,
                PageID = ServiceRegistry.DesignerPage.SwPage.Guid,
                Type = designerItem.SwElement.SwElementType,
                SWElementOld = null,
                SWElementNew = designerItem.SwElement.Clone(true)
            });
        }

        /// <summary>
        /// 新建古诗创建
        /// </summary>
        /// <param name="poetryId">古诗词标识符</param>
        public void AddPoetry(string poetryId)
        {
            DesignerItem designerItem = this.AddDesignerItemByType(SWElementType.Poetry);
            ServiceRegistry.HistoryHelper.AddHistory(new CreateDeleteItemOperaterParam()
            {
                ID = designerItem.ID,
                PageID = ServiceRegistry.DesignerPage.SwPage.Guid,
                Type = designerItem.SwElement.SwElementType,
                SWElementOld = null,
                SWElementNew = designerItem.SwElement.Clone(true)
            });
        }

        /// <summary>
        /// 发送元素创建
        /// </summary>
        /// <param name="swp">swp元素类型</param>
        public void AddPoetry(SWPoetry swp)
        {
            // The factory builds the item from the given model, so its content arrives with it;
            // the item is then centred by its default size and recorded.
            DesignerItem designerItem = DesignerItemFactory.Create(swp);
            Size size = designerItem.GetDefaultSize();
            double left = (this.SwPage.DblWidth - size.Width) / 2;
            double top = (this.SwPage.DblHeight - size.Height) / 2;
            this.AddItemByRect(designerItem, new Rect(new Point(left, top), size));
            ServiceRegistry.HistoryHelper.AddHistory(new CreateDeleteItemOperaterParam()
            {
                ID = designerItem.ID,
                PageID = ServiceRegistry.DesignerPage.SwPage.Guid,
                Type = designerItem.SwElement.SwElementType,
                SWElementOld = null,
                SWElementNew = designerItem.SwElement.Clone(true)
            });
        }
        /// <summary>
        /// 新建英语四线三格创建
        /// </summary>
        public void AddEnTable()
        {
            DesignerItem designerItem = this.AddDesignerItemByType(SWElementType.EnTable);
            ServiceRegistry.HistoryHelper.AddHistory(new CreateDeleteItemOperaterParam()
            {
                ID = designerItem.ID,
                PageID = ServiceRegistry.DesignerPage.SwPage.Guid,
                Type = designerItem.SwElement.SwElementType,
                SWElementOld = null,
                SWElementNew = designerItem.SwElement.Clone(true)
            });
        }

        /// <summary>
        /// 添加自定义的表格
        /// </summary>
        public void AddTable(int row, int column)
        {
            TableItem tableItem = DesignerItem.CreateDesignerItemByType(SWElementType.Table) as TableItem;
            tableItem.InitRowColumn(row, column);
            Size defaultSize = tableItem.GetDefaultSize();
            // ActualWidth divided by 10 is used for both coordinates: a 1200-wide canvas places
            // the table at (120, 120). Before the first layout ActualWidth is 0, which gives (0,
            // 0).
            double left = this.DesignerCanvas.ActualWidth / 10d;

            this.AddItemByRect(tableItem, new Rect(new Point(left, left), defaultSize));
            ServiceRegistry.HistoryHelper.AddHistory(new CreateDeleteItemOperaterParam()
            {
                ID = tableItem.ID,
                PageID = ServiceRegistry.DesignerPage.SwPage.Guid,
                Type = tableItem.SwElement.SwElementType,
                SWElementOld = null,
                SWElementNew = tableItem.SwElement.Clone(true)
            });
        }

        public void AddExternalFormula(string document, Brush formulaColor, double width, double height)
        {
            // The item is first centred by its default size, then its model position is recomputed
            // from the given size. On a 1280-wide page, width 400 gives X 440, and width 1500
            // gives -110, which is clamped to 0. UpdateFormula runs after all the model fields are
            // set.
            ServiceRegistry.DocumentVM.ToolBarVM.TryToSwitchToPathSelectionMode();
            DesignerItem designerItem = this.AddDesignerItemByType(SWElementType.Formula);

            SWExternalFormula swExternalFormula = designerItem.SwElement as SWExternalFormula;
            swExternalFormula.FormulaContent = document;
            swExternalFormula.FormulaColor = formulaColor;
            swExternalFormula.DblWidth = width;
            swExternalFormula.DblHeight = height;
            swExternalFormula.DblX = (ServiceRegistry.DesignerPage.SwPage.DblWidth - width) / 2.0;
            swExternalFormula.DblX = swExternalFormula.DblX > 0 ? swExternalFormula.DblX : 0;
            swExternalFormula.DblY = (ServiceRegistry.DesignerPage.SwPage.DblHeight - height) / 2.0;

            (designerItem as ExternalFormulaItem).UpdateFormula();
            ServiceRegistry.HistoryHelper.AddHistory(new CreateDeleteItemOperaterParam()
            {
                ID = designerItem.ID,
                PageID = ServiceRegistry.DesignerPage.SwPage.Guid,
                Type = designerItem.SwElement.SwElementType,
                SWElementOld = null,
                SWElementNew = designerItem.SwElement.Clone(true)
            });
        }

        public void AddExternalChemistry(string document, Brush formulaColor, double width, double height)
        {
            ServiceRegistry.DocumentVM.ToolBarVM.TryToSwitchToPathSelectionMode();
            ExternalChemistryItem designerItem = this.AddDesignerItemByType(SWElementType.Chemistry) as ExternalChemistryItem;
            SWExternalChemistry swExternalFormula = designerItem.SwElement as SWExternalChemistry;
            swExternalFormula.FormulaContent = document;
            swExternalFormula.FormulaColor = formulaColor;
            swExternalFormula.DblWidth = width;
            swExternalFormula.DblHeight = height;
            // UpdateFormula runs before centring because the centre is computed from the item's
            // ActualWidth and ActualHeight; UpdateDecorator then refreshes the decoration at the
            // new place.
            designerItem.UpdateFormula();
            swExternalFormula.DblX = (ServiceRegistry.DesignerPage.SwPage.DblWidth - designerItem.ActualWidth) / 2.0;
            swExternalFormula.DblY = (ServiceRegistry.DesignerPage.SwPage.DblHeight - designerItem.ActualHeight) / 2.0;
            designerItem.UpdateDecorator(false);
            ServiceRegistry.HistoryHelper.AddHistory(new CreateDeleteItemOperaterParam()
            {
                ID = designerItem.ID,
                PageID = ServiceRegistry.DesignerPage.SwPage.Guid,
                Type = designerItem.SwElement.SwElementType,
                SWElementOld = null,
                SWElementNew = designerItem.SwElement.Clone(true)
            });
        }

        public void AddMathFunctionItem(SWMathFunctionEntity entity)
        {
            ServiceRegistry.DocumentVM.ToolBarVM.TryToSwitchToPathSelectionMode();
            var item = this.AddDesignerItemByType(SWElementType.MathFunction) as MathFunctionItem;
            // The function data is applied before the history snapshot, so the recorded element
            // includes it.
            item.UpdateData(entity);
            var opt = new CreateDeleteItemOperaterParam()
            {
                ID = item.ID,
                PageID = ServiceRegistry.DesignerPage.SwPage.Guid,
                Type = item.SwElement.SwElementType,
                SWElementOld = null,
                SWElementNew = item.SwElement.Clone(true)
            };
            ServiceRegistry.HistoryHelper.AddHistory(opt);
        }

        public void UpdateMathFunctionItem(MathFunctionItem designerItem, SWMathFunctionEntity entity)
        {
            SWMathFunction model = designerItem.SwElement as SWMathFunction;
            // The record is built before UpdateData, so OldData holds the JSON from before the
            // change.
            MathFunctionOperaterParam operaterParam = new MathFunctionOperaterParam();
            operaterParam.ID = designerItem.ID;
            operaterParam.Type = designerItem.SwElement.SwElementType;
            operaterParam.OldData = model.Data.ToJson();
            operaterParam.NewData = entity.ToJson();

            ServiceRegistry.HistoryHelper.AddHistory(operaterParam);
            designerItem.UpdateData(entity);
        }

        public List<DesignerItem> CreateMultiTextItem(FilePathOldAndNew[] filepaths)
        {
            List<DesignerItem> lstItem = new List<DesignerItem>();
            if(filepaths != null && filepaths.Count() >= 1)
            {
                for(int i = 0; i < filepaths.Count(); i++)
                {
                    // Each copied file is read with encoding detection and becomes one text item,
                    // staggered by its index.
                    string strText = IOHelper.Instance.ReadAutoEncoding(filepaths[i].NewCopyedPath);
                    lstItem.Add(this.CreateTextItemByText(strText, i)); ;
                }
            }
            return lstItem;
        }

        public void CreateTextItemByXML(string strXML)
        {
            // The text item is placed from the XML content; unlike CreateTextItemByText, this
            // records no history.
            TextItem designerItem = DesignerItem.CreateDesignerItemByType(SWElementType.Text) as TextItem;
            designerItem.LoadXmlDocument(strXML);

            this.InitTextItemRect(designerItem);
        }

        public DesignerItem CreateTextItemByText(string strText, int intOffsetIndex = 0)
        {
            TextItem designerItem = DesignerItem.CreateDesignerItemByType(SWElementType.Text) as TextItem;
            designerItem.LoadTextContent(strText);
            // The font size is applied before placement, so InitTextItemRect measures the text at
            // size 21.
            designerItem.SetFontSize(21);
            InitTextItemRect(designerItem, intOffsetIndex);

            ServiceRegistry.HistoryHelper.AddHistory(new CreateDeleteItemOperaterParam()
            {
                ID = designerItem.ID,
                PageID = ServiceRegistry.DesignerPage.SwPage.Guid,
                Type = designerItem.SwElement.SwElementType,
                SWElementOld = null,
                SWElementNew = designerItem.SwElement.Clone(true)
            });


            return designerItem;
        }

        private void InitTextItemRect(TextItem newItem, int intOffsetIndex = 0)
        {
            // Sizing takes two passes. The item is first placed centred at its default size;
            // UpdateLayout then forces a layout so that GetExtentSize reflects the loaded content,
            // and the item is resized to that extent at the same top-left. Example: a 300 by 100
            // default and 520 by 80 of content give a 520 by 80 item.
            Size size = newItem.GetDefaultSize();

            double left = (this.SwPage.DblWidth - size.Width) / 2 + intOffsetIndex * 30;
            double top = (this.SwPage.DblHeight - size.Height) / 2 + intOffsetIndex * 30;
            var rect = new Rect(new Point(left, top), size);
            this.AddItemByRect(newItem, rect);
            this.UpdateLayout();
            size = newItem.GetExtentSize();
            newItem.SetItemRect(left, top, size.Width, size.Height);
        }

        #region 画笔操作
        internal PenStrokeItem AddPenStrokeItemAndHistory(Stroke stroke)
        {
            var item = AddPenStrokeItem(stroke);
            // The offset is applied before the snapshot so the record includes it. The snapshot's
            // ID is then set to the live element's ID so undo and redo refer to the same element.
            AspectRatioHelper.AppendOffset(item.SwElement);
            var operater = new CreateOrDeleteStrokeOperaterParam
            {
                ID = item.SwElement.ID,
                Type = item.SwElement.SwElementType,
                NewSWStroke = item.SwElement.Clone(true) as SWStroke
            };
            operater.NewSWStroke.ID = item.SwElement.ID;
            ServiceRegistry.HistoryHelper.AddHistory(operater);
            return item;
        }
        internal PenStrokeItem AddPenStrokeItem(Stroke stroke)
        {
            // The caller's stroke is only read, for width and colour; the translation below is
            // applied to the clone.
            Stroke cloneStroke = stroke.Clone();

            PenStrokeItem penStrokeItem = DesignerItem.CreateDesignerItemByType(SWElementType.PenStroke) as PenStrokeItem;
            SWStroke swStroke = penStrokeItem.SwElement as SWStroke;
            return InitPenStrokeItem(stroke, cloneStroke, penStrokeItem, swStroke);
        }

        internal PenStrokeItem AddTexturePenStrokeItem(Stroke stroke, string penFile)
        {
            Stroke cloneStroke = stroke.Clone();

            PenStrokeItem penStrokeItem = DesignerItem.CreateDesignerItemByType(SWElementType.TexturePenStroke) as PenStrokeItem;
            SWTextureStroke swStroke = penStrokeItem.SwElement as SWTextureStroke;
            swStroke.StrPenFile = penFile;

            return InitPenStrokeItem(stroke, cloneStroke, penStrokeItem, swStroke);
        }

        internal PenStrokeItem AddImagePenStrokeItem(Stroke stroke, string penFile)
        {
            Stroke cloneStroke = stroke.Clone();

            PenStrokeItem penStrokeItem = DesignerItem.CreateDesignerItemByType(SWElementType.ImagePenStroke) as PenStrokeItem;
            SWImageStroke swStroke = penStrokeItem.SwElement as SWImageStroke;
            swStroke.StrPenFile = penFile;

            return InitPenStrokeItem(stroke, cloneStroke, penStrokeItem, swStroke);
        }

        private PenStrokeItem InitPenStrokeItem(Stroke stroke, Stroke penStroke, PenStrokeItem penStrokeItem, SWStroke swStroke)
        {
            // Thickness is truncated to an int, so a width of 3.7 becomes 3. The stroke is shifted
            // so its bounds start at the origin: bounds at (120, 80) move every point by (-120,
            // -80). The item is then placed at the original bounds, so the points are local to the
            // item.
            swStroke.IntStrokeThickness = (int)stroke.DrawingAttributes.Width;
            swStroke.StrStrokeColor = stroke.DrawingAttributes.Color.ToString();

            Rect bounds = penStroke.GetBounds();
            Matrix translatematrix = new Matrix();
            translatematrix.Translate(-bounds.Left, -bounds.Top);

            penStroke.Transform(translatematrix, true);

            swStroke.DrawingAttributes = penStroke.DrawingAttributes;
            swStroke.StylusPoints = penStroke.StylusPoints;

            this.AddItemByRect(penStrokeItem, bounds);

            penStrokeItem.UpdateStrokeVisual();

            return penStrokeItem;
        }

        internal void AddTexturePenStrokeItemAndHistory(Stroke stroke, string penFile)
        {
            // Same sequence as AddPenStrokeItemAndHistory, for a textured pen file.
            var item = AddTexturePenStrokeItem(stroke, penFile);
            AspectRatioHelper.AppendOffset(item.SwElement);
            var operater = new CreateOrDeleteStrokeOperaterParam
            {
                ID = item.SwElement.ID,
                Type = item.SwElement.SwElementType,
                NewSWStroke = item.SwElement.Clone(true) as SWStroke
            };
            operater.NewSWStroke.ID = item.SwElement.ID;
            ServiceRegistry.HistoryHelper.AddHistory(operater);
        }
        internal void AddImagePenStrokeItemAndHistory(Stroke stroke, string penFile)
        {
            // Same sequence as AddPenStrokeItemAndHistory, for an image pen file.
            var item = AddImagePenStrokeItem(stroke, penFile);
            AspectRatioHelper.AppendOffset(item.SwElement);
            var operater = new CreateOrDeleteStrokeOperaterParam
            {
                ID = item.SwElement.ID,
                Type = item.SwElement.SwElementType,
                NewSWStroke = item.SwElement.Clone(true) as SWStroke
            };
            operater.NewSWStroke.ID = item.SwElement.ID;
            ServiceRegistry.HistoryHelper.AddHistory(operater);
        }

        internal void AddLaserPenStrokeItem(Stroke stroke)
        {
            // Laser strokes are built directly as SWStroke through the factory, with the same
            // origin shift as other strokes, and no history is recorded.
            Stroke cloneStroke = stroke.Clone();
            SWStroke swStroke = new SWStroke();

            swStroke.SwElementType = SWElementType.LaserPenStroke;
            swStroke.IntStrokeThickness = (int)stroke.DrawingAttributes.Width;
            swStroke.StrStrokeColor = stroke.DrawingAttributes.Color.ToString();

            Rect bounds = cloneStroke.GetBounds();
            Matrix translatematrix = new Matrix();
            translatematrix.Translate(-bounds.Left, -bounds.Top);
            cloneStroke.Transform(translatematrix, true);

            swStroke.DrawingAttributes = cloneStroke.DrawingAttributes;
            swStroke.StylusPoints = cloneStroke.StylusPoints;

            var item = DesignerItemFactory.Create(swStroke);

            this.AddItemByRect(item, bounds);
            AspectRatioHelper.AppendOffset(item.SwElement);
            (item as LaserPenStrokeItem).UpdateStrokeVisual();
        }

        public CameraItem AddCameraItem()
        {
            // The camera item is centred; AddItemByRect skips selecting it when the app runs in
            // camera mode.
            DesignerItem designerItem = this.AddDesignerItemByType(SWElementType.Camera);
            return designerItem as CameraItem;
        }
        #endregion

        public void AddControl(int index, Control control)
        {
            // The index sets where the control sits among the root panel's existing children, and
            // so its stacking.
            this.plRoot.Children.Insert(index, control);
        }

        public void RemoveControl(Control control)
        {
            if(this.plRoot.Children.Contains(control))
            {
                this.plRoot.Children.Remove(control);
            }
        }

        public void AddRuler()
        {
            UcRuler ucRuler = new UcRuler();
            this.CreateRulerGauge(ucRuler);
        }

        public void Add45TriangleRuler()
        {
            var ucTriangleRuler = new UcTriangleRuler();
            ucTriangleRuler.Is45TriangleRuler = true;
            this.CreateRulerGauge(ucTriangleRuler);

        }

        public void Add30TriangleRuler()
        {
            var ucTriangleRuler = new UcTriangleRuler();
            ucTriangleRuler.Is30TriangleRuler = true;
            this.CreateRulerGauge(ucTriangleRuler);
        }

        public void AddProtractor()
        {
            UcProtractor ucProtractor = new UcProtractor();
            this.CreateRulerGauge(ucProtractor);
        }

        public void AddCompasses()
        {
            UcCompasses ucCompasses = new UcCompasses();
            // The compass colour follows the page-based pen colour, or black when that colour is
            // null.
            ucCompasses.DefaultBrush = new SolidColorBrush(ServiceRegistry.DocumentVM.ToolBarVM.GetPenColorByPageBackground(ServiceRegistry.DesignerPage.SwPage) ?? Colors.Black);
            this.CreateRulerGauge(ucCompasses);
        }

        private void CreateRulerGauge(UcRulerGauge uc)
        {
            // Callbacks are wired by tool kind: rulers and triangles draw lines, protractors draw
            // arcs, and compasses draw circles. Adding the tool through the UcRulerGauge getter
            // creates and announces the container for the first tool.
            ServiceRegistry.DocumentVM.ToolBarVM.TryToSwitchToPathSelectionMode();
            uc.CloseRuler = this.CloseRuler;
            if(uc is UcRuler || uc is UcTriangleRuler)
            {
                uc.DrawlineData = this.Drawline;
                uc.DrawLineSetting = this.DrawLineSetting;
            }
            else if(uc is UcProtractor)
            {
                uc.DrawingAngularArcData = DrawingAngularArcSetting;
            }
            else if(uc is UcCompasses)
            {
                uc.DrawingCircleData = DrawingCircleSetting;
            }
            uc.AspectOffset = AspectRatioHelper.AspectOffset;
            this.UcRulerGauge.Children.Add(uc);
            ServiceRegistry.WinBase.CloseAllPopup();
        }

        private void DrawLineSetting(out Color penColor, out double dblPenSize)
        {
            // Lines drawn with rulers take the toolbar's current pen colour and size.
            penColor = ServiceRegistry.DocumentVM.ToolBarVM.PenColor;
            dblPenSize = ServiceRegistry.DocumentVM.ToolBarVM.DblPenSize;
        }

        private void CloseRuler(UcRulerGauge uc)
        {
            if(this.UcRulerGauge.Children.Contains(uc))
            {
                this.UcRulerGauge.Children.Remove(uc);
            }

            // When the last tool closes, the container is dropped through the setter, which raises
            // RemoveToolsEvent.
            if(this.UcRulerGauge.Children.Count == 0)
            {
                this.UcRulerGauge = null;
            }
        }

        private void Drawline(Point startPoint, Point endPoint)
        {
            // Tool points are divided by ScreenAreaRatio to get page units: with a ratio of 1.5,
            // (300, 150) becomes (200, 100). Point is a struct, so the caller's values are
            // unchanged. The item is added before its rectangle is set from the two points.
            startPoint.X = startPoint.X / ScreenHelper.ScreenAreaRatio;
            startPoint.Y = startPoint.Y / ScreenHelper.ScreenAreaRatio;
            endPoint.X = endPoint.X / ScreenHelper.ScreenAreaRatio;
            endPoint.Y = endPoint.Y / ScreenHelper.ScreenAreaRatio;
            DesignerItem designerItem = DesignerItem.CreateDesignerItemByType(SWElementType.Line);
            designerItem.SwElement.StrStrokeColor = ServiceRegistry.DocumentVM.ToolBarVM.PenColor.ToString();
            designerItem.SwElement.IntStrokeThickness = ServiceRegistry.DocumentVM.ToolBarVM.DblPenSize.ToInt32();
            this.AddDesignerItem(designerItem);
            (designerItem as ArrowLineItem).SetItemRect(startPoint, endPoint);

            ServiceRegistry.HistoryHelper.AddHistory(new CreateDeleteItemOperaterParam()
            {
                ID = designerItem.ID,
                PageID = ServiceRegistry.DesignerPage.SwPage.Guid,
                Type = designerItem.SwElement.SwElementType,
                SWElementOld = null,
                SWElementNew = designerItem.SwElement.Clone(true)
            });

        }

        private void DrawingAngularArcSetting(SWAngular angular)
        {
            // Copies the tool model's size, position, vertex, end points, direction and angle into
            // a fresh element of the same type. The stroke colour is the page-based pen colour, or
            // the element's own default when that is null.
            DesignerItem designerItem = DesignerItem.CreateDesignerItemByType(angular.SwElementType);
            designerItem.Width = angular.DblWidth;
            designerItem.Height = angular.DblHeight;
            designerItem.SwElement.DblX = angular.DblX;
            designerItem.SwElement.DblY = angular.DblY;

            SWAngular model = designerItem.SwElement as SWAngular;

            if(angular.SwElementType == SWElementType.Arc)
            {
                model = designerItem.SwElement as SWArc;
            }
            Color? dftColor = ServiceRegistry.DocumentVM.ToolBarVM.GetPenColorByPageBackground(ServiceRegistry.DesignerPage.SwPage);
            Color defaultColor = dftColor != null ? (Color)dftColor : designerItem.SwElement.StrStrokeColor.ConvertToColor();
            designerItem.SwElement.StrStrokeColor = defaultColor.ToString();
            model.AngleSwPoint.DblX = angular.AngleSwPoint.DblX;
            model.AngleSwPoint.DblY = angular.AngleSwPoint.DblY;

            model.StartSwPoint.DblX = angular.StartSwPoint.DblX;
            model.StartSwPoint.DblY = angular.StartSwPoint.DblY;

            model.EndSwPoint.DblX = angular.EndSwPoint.DblX;
            model.EndSwPoint.DblY = angular.EndSwPoint.DblY;

            model.AngleSwPoint.ClockWise = angular.AngleSwPoint.ClockWise;
            model.AngleSwPoint.IntAngle = angular.AngleSwPoint.IntAngle;

            ServiceRegistry.DesignerPage.AddDesignerItem(designerItem);
            ServiceRegistry.HistoryHelper.AddHistory(new CreateDeleteItemOperaterParam()
            {
                ID = designerItem.ID,
                PageID = ServiceRegistry.DesignerPage.SwPage.Guid,
                Type = designerItem.SwElement.SwElementType,
                SWElementOld = null,
                SWElementNew = designerItem.SwElement.Clone(true)
            });
        }

        private void DrawingCircleSetting(SWCircle CircleModel)
        {
            // Builds a one-circle element from the compass result and resets rotation. The element
            // is placed at the circle's bounds, and all points are shifted by minus those bounds,
            // so bounds starting at (200, 150) move every point by (-200, -150). DrawUI runs
            // before the item is added to the page.
            GeometryCircleItem item = DesignerItem.CreateDesignerItemByType(SWElementType.GeometryCircle) as GeometryCircleItem;
            SWGeometryCircle model = item.SwElement as SWGeometryCircle;
            model.CircleList.Add(CircleModel);
            model.GeeometryCircleType = ElementType.Circle;
            model.PointPathRadius = 2;
            model.Angle = CircleModel.Angle;

            Rect rect = model.GetBounds();
            item.SwElement.DblRotate = 0;//reset angle 
            item.SwElement.DblX = rect.X;
            item.SwElement.DblY = rect.Y;
            item.SwElement.DblWidth = rect.Width;
            item.SwElement.DblHeight = rect.Height;
            Color? dftColor = ServiceRegistry.DocumentVM.ToolBarVM.GetPenColorByPageBackground(ServiceRegistry.DesignerPage.SwPage);
            Color defaultColor = dftColor != null ? (Color)dftColor : item.SwElement.StrStrokeColor.ConvertToColor();
            item.SwElement.StrStrokeColor = defaultColor.ToString();
            model.TransformAllPoints(-rect.X, -rect.Y, 0);
            item.DrawUI(model);

            ServiceRegistry.DesignerPage.AddDesignerItem(item);
            ServiceRegistry.HistoryHelper.AddHistory(new CreateDeleteItemOperaterParam()
            {
                ID = item.ID,
                PageID = ServiceRegistry.DesignerPage.SwPage.Guid,
                Type = model.SwElementType,
                SWElementOld = null,
                SWElementNew = model.Clone(true)
            });
        }
        internal void MirrorClone(Orientation orientation)
        {
            // Each selected item is mirrored, and only non-null copies are kept. The originals
            // stay, the selection is replaced by the copies, and all creations go into one history
            // entry.
            List<DesignerItem> lstNewItem = new List<DesignerItem>();
            ServiceRegistry.Selection.OfType<DesignerItem>().ToList().ForEach(item =>
             {
                 var newItem = orientation == Orientation.Horizontal ? item.MirrorHorizontal() : item.MirrorVertically();
                 if (newItem != null)
                 {
                     lstNewItem.Add(newItem);
                 }
             });

            if(lstNewItem.Count > 0)
            {
                ServiceRegistry.SelectionService.ClearSelection();
                List<OperaterParamBase> operaterParams = new List<OperaterParamBase>();
                lstNewItem.ForEach(newItem =>
                {
                    ServiceRegistry.SelectionService.AddToSelection(newItem);
                    operaterParams.Add(new CreateDeleteItemOperaterParam()
                    {
                        ID = newItem.ID,
                        PageID = ServiceRegistry.DesignerPage.SwPage.Guid,
                        Type = newItem.SwElement.SwElementType,
                        SWElementOld = null,
                        SWElementNew = newItem.SwElement.Clone(true)
                    });
                });
                ServiceRegistry.HistoryHelper.AddHistory(operaterParams);
            }
        }

        public DesignerItem CreateSubjectItem(string icon)
        {
            ServiceRegistry.Get<ElementManager>().Get<WinBase>().CloseAllPopup();
            ErasableShapeItem shapeItem = DesignerItem.CreateDesignerItemByType(SWElementType.ErasableShape) as ErasableShapeItem;
            var swEntity = shapeItem.DataContext as SWErasableShape;
            Color? dftColor = ServiceRegistry.DocumentVM.ToolBarVM.GetPenColorByPageBackground(ServiceRegistry.DesignerPage.SwPage);
            Color defaultColor = dftColor != null ? (Color)dftColor : swEntity.StrStrokeColor.ConvertToColor();
            swEntity.StrStrokeColor = defaultColor.ToString();
            // The icon key has "_min" replaced by "_max" to pick the drawing resource. The size is
            // scaled so the longer side is 300: 600 by 200 becomes 300 by 100, and 150 by 400
            // becomes 112.5 by 300. The item is added before ShowGeometries places it centred on
            // the page.
            DrawingImage drawingImage = Application.Current.FindResource(icon.Replace("_min", "_max")) as DrawingImage;
            this.AddDesignerItem(shapeItem);
            Size sizePage = GeometryHelper.GetRealSizeByDrawingImage(drawingImage);
            if(sizePage.Width > sizePage.Height)
            {
                double scale = 300 / sizePage.Width;
                sizePage.Width = 300;
                sizePage.Height = scale * sizePage.Height;
            }
            else
            {
                double scale = 300 / sizePage.Height;
                sizePage.Height = 300;
                sizePage.Width = scale * sizePage.Width;
            }
            double left = (this.SwPage.DblWidth - sizePage.Width) / 2;
            double top = (this.SwPage.DblHeight - sizePage.Height) / 2;
            shapeItem.ShowGeometries(drawingImage, new Rect(left, top, sizePage.Width, sizePage.Height));
            this.DesignerCanvas.SelectionService.SelectItem(shapeItem);
            ServiceRegistry.DocumentVM.ToolBarVM.AutoOpenOptionPanel?.Invoke();
            ServiceRegistry.HistoryHelper.AddHistory(new CreateDeleteItemOperaterParam()
            {
                ID = shapeItem.ID,
                PageID = ServiceRegistry.DesignerPage.SwPage.Guid,
                Type = shapeItem.SwElement.SwElementType,
                SWElementOld = null,
                SWElementNew = shapeItem.SwElement.Clone(true)
            });
            return shapeItem;
        }

        public DesignerItem CreateSubjectFlashItem(string icon, string subjectName, string iconName)
        {
            FlashItem designerItem = DesignerItem.CreateDesignerItemByType(SWElementType.Flash) as FlashItem;
            // Throws when the cached file cannot be found after GetFlashSourceByIconName, which
            // writes it from embedded resources when it is missing.
            string strPath = this.GetFlashSourceByIconName(icon, subjectName);
            if(!File.Exists(strPath))
            {
                throw new Exception("系统资源丢失");
            }
            designerItem.SetSource(strPath, icon, iconName);
            Size size = designerItem.GetDefaultSize();

            double left = (this.SwPage.DblWidth - size.Width) / 2;
            double top = (this.SwPage.DblHeight - size.Height) / 2;
            this.AddItemByRect(designerItem, left, top, size.Width, size.Height);
            ServiceRegistry.HistoryHelper.AddHistory(new CreateDeleteItemOperaterParam()
            {
                ID = designerItem.ID,
                PageID = ServiceRegistry.DesignerPage.SwPage.Guid,
                Type = designerItem.SwElement.SwElementType,
                SWElementOld = null,
                SWElementNew = designerItem.SwElement.Clone(true)
            });
            return designerItem;
        }

        public void CreateExperimentFlashItem(string LocalFolderName, string iconPath, string titleName)
        {
            FlashItem designerItem = DesignerItem.CreateDesignerItemByType(SWElementType.Flash) as FlashItem;

            if(designerItem != null)
            {
                // The experiment folder is copied into the imported-files folder before the source
                // is set. Afterwards the tool mode switches to AnimSelector and the selector
                // button is checked.
                IOHelper.Instance.CopyFileToTargetFolder(LocalFolderName, ImportFileHelper.DocumentImportedFolder);
                designerItem.SetSource(LocalFolderName, iconPath, titleName);

                Size size = designerItem.GetDefaultSize();
                double left = (this.SwPage.DblWidth - size.Width) / 2;
                double top = (this.SwPage.DblHeight - size.Height) / 2;

                this.AddItemByRect(designerItem, left, top, size.Width, size.Height);
            }
            ServiceRegistry.HistoryHelper.AddHistory(new CreateDeleteItemOperaterParam()
            {
                ID = designerItem.ID,
                PageID = ServiceRegistry.DesignerPage.SwPage.Guid,
                Type = designerItem.SwElement.SwElementType,
                SWElementOld = null,
                SWElementNew = designerItem.SwElement.Clone(true)
            });
            ServiceRegistry.DesignerMode.SetOperationType(SWOperationType.AnimSelector);
            ServiceRegistry.DocumentVM.ToolBarVM.IsCheckedSelector = true;
        }

        /// <summary>
        /// 获取学科工具的flash文件路径，如果不存在则创建缓存文件
        /// </summary>
        /// <param name="icoName"></param>
        /// <returns></returns>
        private string GetFlashSourceByIconName(string icoName, string subjectName)
        {
            // The cache file is named after the icon with no extension, while the embedded
            // resource it is copied from adds ".swf".
            string strPath = Path.Combine(GlobalVariables.SWAppPath.SubjectToolFlash, icoName);
            if(!IOHelper.Instance.ExistsFile(strPath))
            {
                this.WriteResourceToCache(icoName + ".swf", strPath, subjectName);
            }
            return strPath;
        }

        private void WriteResourceToCache(string resourceName, string path, string subjectName)
        {
            // Copies an embedded resource into the cache file. The subject name picks the resource
            // subfolder, and an unmatched name leaves it empty. On failure the stream is closed,
            // the partial file is deleted and the exception is rethrown; the finally block then
            // disposes the stream again, which FileStream allows.
            FileStream _FileStream = new FileStream(path, FileMode.OpenOrCreate, FileAccess.Write);
            try
            {
                //资源名字转换为各个学科对应的英文名
                string subjectToolName = "";
                switch(subjectName)
                {
                    case "语文":
                        subjectToolName = "S1YuWen";
                        break;
                    case "数学":
                        subjectToolName = "S2ShuXue";
                        break;
                    case "英语":
                        subjectToolName = "S3YingYu";
                        break;
                    case "物理":
                        subjectToolName = "S4WuLi";
                        break;
                    case "化学":
                        subjectToolName = "S5HuaXue";
                        break;
                    case "生物":
                        subjectToolName = "S6ShengWu";
                        break;
                    case "地理":
                        subjectToolName = "S7DiLi";
                        break;
                    case "历史":
                        subjectToolName = "S8LiShi";
                        break;
                    case "音乐":
                        subjectToolName = "S9YinYue";
                        break;
                    case "美术":
                        subjectToolName = "SAMeiShu";
                        break;
                    case "信息技术":
                        subjectToolName = "SBXinXiJiShu";
                        break;
                }

                Stream flashStream = Application.GetResourceStream(new Uri("pack://application:,,,/TalmeRen;component/Resources/SubjectTool/"
                    + subjectToolName + "/" + resourceName, UriKind.Absolute)).Stream;
                // The whole resource is buffered into an array sized to the stream's length, then
                // written to the cache file in one call.
                byte[] fileContent = new byte[flashStream.Length];
                flashStream.Read(fileContent, 0, fileContent.Length);
                flashStream.Seek(0, SeekOrigin.Begin);
                _FileStream.Write(fileContent, 0, fileContent.Length);
                flashStream.Dispose();
            }
            catch(Exception ex)
            {
                _FileStream.Dispose();
                File.Delete(path);
                throw ex;
            }
            finally
            {
                _FileStream.Dispose();
            }
        }

        /// <summary>
        /// The curtain control is reused across GetCurtain calls until RemoveCurtain clears it.
        /// </summary>
        public CurtainPaper CurtainPaperTool { get; set; }
        /// <summary>
        /// 获取工具箱窗帘
        /// </summary>
        /// <param name="sWCurtain"></param>
        public void GetCurtain(SWCurtain sWCurtain)
        {
            // A curtain is added only when the page extend panel has none. An existing
            // CurtainPaperTool is reused, so the model passed later does not rebuild it. Erase
            // begin starts a fresh record list, EraseStrokeHistoryEnd appends records for each
            // erased stroke, and erase end pushes the list when it is non-empty.
            PageExtendPanel pageContainer = ServiceRegistry.Get<ElementManager>()?.Get<PageExtendPanel>();
            if(!new List<CurtainPaper>(pageContainer?.Children.OfType<CurtainPaper>()).Any())
            {
                if(sWCurtain != null)
                {
                    if(CurtainPaperTool == null)
                    {
                        CurtainPaperTool = new CurtainPaper(sWCurtain)
                        {
                            CloseAction = RemoveCurtain,
                            DragOverAction = MoveCurtainOver,
                            DragStartedAction = MoveCurtainStarted,
                            AddPenStrokeHistory = AddCurtainPenStrokeHistory,
                            RemovePenStrokeHistory = RemoveCurtainPenStrokeHistory,
                            EraseStrokeHistory = EraseStrokeHistoryEnd,
                            EraseStrokeHistoryBegin = () =>
                            {
                                CurtainOperaterParamList = new List<OperaterParamBase>();
                            },
                            EraseStrokeHistoryEnd = () =>
                            {
                                if(CurtainOperaterParamList != null && CurtainOperaterParamList.Any())
                                {
                                    ServiceRegistry.HistoryHelper.AddHistory(CurtainOperaterParamList);
                                }
                            }
                        };
                        CurtainPaperTool.MouseDown += (s, e) =>
                       {
                           ServiceRegistry.Get<ElementManager>()?.Get<WinBase>()?.CloseAllPopup();
                       };
                    }
                    pageContainer?.Children.Add(CurtainPaperTool);
                }
            }
        }

        /// <summary>
        /// Filled with the old position and size by MoveCurtainStarted and completed by
        /// MoveCurtainOver.
        /// </summary>
        private MoveResizeCurtainOperaterParam moveResizeCurtainOperaterParam { get; set; }

        /// <summary>
        /// 移动窗帘结束
        /// </summary>
        public void MoveCurtainOver()
        {
            if(moveResizeCurtainOperaterParam != null)
            {
                // A record is pushed only when the position or size differs from the start. A drag
                // from (100, 50) back to (100, 50) at the same size records nothing. A missing
                // curtain reads as zeros.
                if(moveResizeCurtainOperaterParam.DblLocationXOld != CurtainPaperTool?.X ||
                    moveResizeCurtainOperaterParam.DblLocationYOld != CurtainPaperTool?.Y ||
                    moveResizeCurtainOperaterParam.DblHeightOld != CurtainPaperTool?.Height ||
                    moveResizeCurtainOperaterParam.DblWidthOld != CurtainPaperTool?.Width)
                {
                    moveResizeCurtainOperaterParam.DblLocationXNew = CurtainPaperTool?.X ?? 0;
                    moveResizeCurtainOperaterParam.DblLocationYNew = CurtainPaperTool?.Y ?? 0;
                    moveResizeCurtainOperaterParam.DblHeightNew = CurtainPaperTool?.Height ?? 0;
                    moveResizeCurtainOperaterParam.DblWidthNew = CurtainPaperTool?.Width ?? 0;
                    ServiceRegistry.HistoryHelper.AddHistory(moveResizeCurtainOperaterParam);
                }
            }
        }

        /// <summary>
        /// 开始移动窗帘
        /// </summary>
        public void MoveCurtainStarted()
        {
            moveResizeCurtainOperaterParam = new MoveResizeCurtainOperaterParam()
            {
                Action = SWOperationAction.MoveResizeCurtain,
                ID = CurtainPaperTool?.SWCurtainModel?.ID ?? Guid.Empty,
                DblLocationXOld = CurtainPaperTool?.X ?? 0,
                DblLocationYOld = CurtainPaperTool?.Y ?? 0,
                DblHeightOld = CurtainPaperTool?.Height ?? 0,
                DblWidthOld = CurtainPaperTool?.Width ?? 0
            };
        }

        /// <summary>
        /// 移除所有窗帘
        /// </summary>
        public void RemoveCurtain()
        {
            // Removes every curtain on the extend panel. Each one gets a delete record, its model
            // is removed from the page list by ID, and its control is removed. CurtainPaperTool is
            // then cleared, so the next GetCurtain builds a new control, and all records go into
            // one history entry.
            PageExtendPanel pageContainer = ServiceRegistry.Get<ElementManager>()?.Get<PageExtendPanel>();
            List<CurtainPaper> ucCurtainPapers = new List<CurtainPaper>(pageContainer != null ? pageContainer.Children.OfType<CurtainPaper>() : null);
            List<OperaterParamBase> operaterParams = new List<OperaterParamBase>();
            foreach(var item in ucCurtainPapers)
            {
                operaterParams.Add(new CreateDeleteCurtainOperaterParam()
                {
                    ID = item.SWCurtainModel.ID,
                    Type = item.SWCurtainModel.SwElementType,
                    SWElementOld = item.SWCurtainModel.Clone(false),
                    SWElementNew = null
                });
                var removeModel = ServiceRegistry.DesignerPage.SwPage.LstSwElement.FirstOrDefault(s => s.ID == item.SWCurtainModel.ID);
                if(removeModel != null)
                {
                    ServiceRegistry.DesignerPage.SwPage.LstSwElement.RemoveInPage(removeModel);
                }
                pageContainer.Children.Remove(item);
            }
            CurtainPaperTool = null;
            ServiceRegistry.HistoryHelper.AddHistory(operaterParams);
        }

        /// <summary>
        /// 窗帘画笔撤销重做
        /// </summary>
        /// <param name="penStrokeItem"></param>
        public void AddCurtainPenStrokeHistory(StrokeItem penStrokeItem)
        {
            // The snapshot is a deep clone whose ID is set back to the live stroke's ID.
            var operater = new CreateOrDeleteStrokeCurtainOperaterParam
            {
                ID = penStrokeItem.Element.ID,
                NewStroke = penStrokeItem.Element.Clone(true),
            };
            operater.NewStroke.ID = penStrokeItem.Element.ID;
            ServiceRegistry.HistoryHelper.AddHistory(operater);
        }
        /// <summary>
        /// 窗帘画笔撤销重做
        /// </summary>
        /// <param name="penStrokeItem"></param>
        public void RemoveCurtainPenStrokeHistory(StrokeItem penStrokeItem)
        {
            var operater = new CreateOrDeleteStrokeCurtainOperaterParam
            {
                ID = penStrokeItem.Element.ID,
                OldStroke = penStrokeItem.Element.Clone(true),
            };
            operater.OldStroke.ID = penStrokeItem.Element.ID;
            ServiceRegistry.HistoryHelper.AddHistory(operater);
        }

        /// <summary>
        /// Collects the curtain's erase records between the begin and end callbacks.
        /// </summary>
        private List<OperaterParamBase> CurtainOperaterParamList { get; set; }

        /// <summary>
        /// 擦除笔迹
        /// </summary>
        /// <param name="strokeItemOld">被擦除的笔迹</param>
        /// <param name="lstEraser"></param>
        public void EraseStrokeHistoryEnd(StrokeElement strokeItemOld, List<IEraser> lstEraser)
        {
            // The number of pieces left decides the records. One piece gives a point-and-rectangle
            // change record. Several pieces give a creation record for each piece plus removal of
            // the original. No pieces gives only the removal. The removal record holds
            // strokeItemOld itself, not a clone. A null list adds nothing, and the record list is
            // created here if begin never ran.
            try
            {
                if(CurtainOperaterParamList == null)
                {
                    CurtainOperaterParamList = new List<OperaterParamBase>();
                }

                if(lstEraser != null)
                {
                    bool isModifyState = false;

                    if(lstEraser.Count == 1)//擦除没有完全截断
                    {
                        var strokeItemNew = (lstEraser[0] as StrokeItem).Element;
                        EraseStrokeCurtainOperaterParam eraseStrokeHistoryParam = new EraseStrokeCurtainOperaterParam()
                        {
                            ID = strokeItemNew.ID,
                            OldPoints = strokeItemOld.StylusPoints.Clone(),
                            OldRect = new Rect(strokeItemOld.X, strokeItemOld.Y, strokeItemOld.Width, strokeItemOld.Height),
                            NewPoints = strokeItemNew.StylusPoints.Clone(),
                            NewRect = new Rect(strokeItemNew.X, strokeItemNew.Y, strokeItemNew.Width, strokeItemNew.Height)
                        };

                        CurtainOperaterParamList.Add(eraseStrokeHistoryParam);
                    }
                    else if(lstEraser.Count > 1)//截断
                    {
                        isModifyState = true;
                        foreach(var erase in lstEraser)
                        {
                            var strokeItemNew = erase as StrokeItem;
                            var operater = new CreateOrDeleteStrokeCurtainOperaterParam
                            {
                                ID = strokeItemNew.Element.ID,
                                NewStroke = strokeItemNew.Element.Clone(true),
                            };
                            operater.NewStroke.ID = strokeItemNew.Element.ID;
                            CurtainOperaterParamList.Add(operater);
                        }
                    }
                    else
                    {
                        isModifyState = true;
                    }

                    if(isModifyState)
                    {
                        var operater = new CreateOrDeleteStrokeCurtainOperaterParam
                        {
                            ID = strokeItemOld.ID,
                            OldStroke = strokeItemOld,
                        };
                        CurtainOperaterParamList.Add(operater);
                    }
                }
            }
            catch(Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }


        public void AddTestQuestions(List<SWQuestion> questions)
        {
            List<OperaterParamBase> operaterParams = new List<OperaterParamBase>();
            // Question fields are copied into each new element, and SetDynamicAssignment runs
            // before the default size is read. Items are staggered 40 right and 30 down per index,
            // and all creations go into one history entry.
            for(int i = 0; i < questions.Count; i++)
            {
                DesignerItem question = DesignerItem.CreateDesignerItemByType(SWElementType.EditorQuestion);
                if(question != null)
                {
                    SWQuestion model = question.SwElement as SWQuestion;
                    model.question = questions[i].question;
                    model.type = questions[i].type;
                    model.choice = questions[i].choice;
                    model.options = questions[i].options;
                    model.analysis = questions[i].analysis;
                    model.answer = questions[i].answer;


                    question.SetDynamicAssignment();
                    Size size = question.GetDefaultSize();
                    double left = (this.SwPage.DblWidth - size.Width) / 2 + i * 40;
                    double top = (this.SwPage.DblHeight - size.Height) / 2 + i * 30;
                    this.AddItemByRect(question, left, top, size.Width, size.Height);
                    CreateDeleteItemOperaterParam operater = new CreateDeleteItemOperaterParam()
                    {
                        ID = question.ID,
                        PageID = ServiceRegistry.DesignerPage.SwPage.Guid,
                        Type = question.SwElement.SwElementType,
                        SWElementOld = null,
                        SWElementNew = question.SwElement.Clone(true)
                    };
                    operaterParams.Add(operater);
                }
            }

            ServiceRegistry.HistoryHelper.AddHistory(operaterParams);
        }

        public void CreateChart(SWChart swChartModel)
        {
            // The factory builds the item from the given model, and the history snapshot is cloned
            // from that same model.
            DesignerItem designerItem = DesignerItemFactory.Create(swChartModel);
            Size size = designerItem.GetDefaultSize();

            double left = (this.SwPage.DblWidth - size.Width) / 2;
            double top = (this.SwPage.DblHeight - size.Height) / 2;

            this.AddItemByRect(designerItem, left, top, size.Width, size.Height);

            ServiceRegistry.HistoryHelper.AddHistory(new CreateDeleteItemOperaterParam()
            {
                ID = designerItem.ID,
                PageID = ServiceRegistry.DesignerPage.SwPage.Guid,
                Type = swChartModel.SwElementType,
                SWElementOld = null,
                SWElementNew = swChartModel.Clone(true)
            });
        }


        /// <summary>
        /// 创建游戏元素
        /// </summary>
        /// <param name="lstSWGame"></param>
        /// <returns></returns>
        public List<DesignerItem> CreateGameItem(List<SWGameItemBase> lstSWGame)
        {
            List<DesignerItem> lstDesignerItem = new List<DesignerItem>();

            // Questions are added before answers whatever the input order, so answers come later
            // among the canvas children. Other kinds are ignored, and no placement or history
            // happens here.
            foreach(var item in lstSWGame.Where(p => p is SWGameQuestion))
            {
                DesignerItem designerItem = DesignerItemFactory.Create(item);
                designerItem.SetDynamicAssignment();
                lstDesignerItem.Add(designerItem);
                ServiceRegistry.DesignerPage.AddDesignerItem(designerItem);
            }
            foreach(var item in lstSWGame.Where(p => p is SWGameAnswer))
            {

                var designerItem = DesignerItemFactory.Create(item);
                designerItem.SetDynamicAssignment();
                lstDesignerItem.Add(designerItem);
                ServiceRegistry.DesignerPage.AddDesignerItem(designerItem);
            }
            return lstDesignerItem;
        }

        public void RemoveGameItem(List<SWGameItemBase> lstSWGame)
        {
            // Items are matched by element ID. RemoveDesignerItem's default also takes each item
            // out of the selection.
            var lstGameItem = ServiceRegistry.DesignerCanvas.Children.OfType<GameItem>();

            foreach(var item in lstSWGame)
            {
                var gameItem = lstGameItem.FirstOrDefault(o => o.SwElement.ID == item.ID);
                ServiceRegistry.DesignerPage.RemoveDesignerItem(gameItem);
            }
        }

        public void InitGameLayout()
        {
            // Creates and adds a GameCanvas when there is none; otherwise it clears the existing
            // canvas's children.
            if(GameCanvas == null)
            {
                GameCanvas = new GameCanvas();
                plRoot.Children.Add(GameCanvas);
            }
            else
            {
                GameCanvas.Children.Clear();
            }
        }
    }
}
