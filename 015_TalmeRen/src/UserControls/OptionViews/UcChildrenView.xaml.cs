/*
 * Hosts the option panels shown beside the designer, creating each panel on first use and
 * switching its visibility. Page-wide panels live in the plRoot grid and element-specific panels
 * in plElement. Each typed property fetches a panel by finding a child of that exact class in its
 * grid, or by asking ChildrenViewFactory for one and adding it to the grid. OpenOtherView picks a
 * panel from an OptionPanelType, and ShowElementView picks one from the selected element's type.
 * Both record the panel in CurrentView, load the selection through InitData where they call it,
 * and make the panel visible. Collapsing earlier panels is left to HiddenAllViews and
 * HiddenAllElementViews.
 */
using BribeRex.Designer.DesignerItems;
using TalmeRen.Entity.Elements.Extension;
using TalmeRen.Entity.Elements.Geometry;
using TalmeRen.Entity.Elements.Line;
using TalmeRen.Entity.Elements.Media;
using TalmeRen.Entity.Elements.NodeTree.MindMap;
using TalmeRen.Entity.Elements.Shape;
using TalmeRen.Entity.Elements.Tables;
using TalmeRen.Enumerates;
using TalmeRen.UserControls.OptionViews.Children;
using TalmeRen.UserControls.OptionViews.Interface;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace TalmeRen.UserControls.OptionViews
{
    /// <summary>
    /// UcChildrenView.xaml 的交互逻辑
    /// </summary>
    public partial class UcChildrenView : UserControl
    {
        /// <summary>
        /// 当前视图
        /// </summary>
        internal IOptionView CurrentView;

        /// <summary>
        /// 常用选项视图
        /// </summary>
        UcCommonOption commonOption
        {
            // Reading any of these properties has a side effect: the first read creates the panel
            // and adds it to its grid, and later reads return that same instance.
            get { return (UcCommonOption)GetOtherView(typeof(UcCommonOption)); }
        }

        /// <summary>
        /// 页面背景选项视图
        /// </summary>
        UcPageOption pageOption
        {
            get { return (UcPageOption)GetOtherView(typeof(UcPageOption)); }
        }

        /// <summary>
        /// 版面设置选项视图
        /// </summary>
        UcLayoutOption layoutOption
        {
            get { return (UcLayoutOption)GetOtherView(typeof(UcLayoutOption)); }
        }

        /// <summary>
        /// 动画效果选项视图
        /// </summary>
        UcAnimationOption animationOption
        {
            get { return (UcAnimationOption)GetOtherView(typeof(UcAnimationOption)); }
        }
        /// <summary>
        /// 文字格式选项视图
        /// </summary>
        UcTextFormatOption textFormatOption
        {
            get { return (UcTextFormatOption)GetOtherView(typeof(UcTextFormatOption)); }
        }

        /// <summary>
        /// 小游戏属性选项视图
        /// </summary>
        UcGameOption gameOption
        {
            get { return (UcGameOption)GetOtherView(typeof(UcGameOption)); }
        }

        /// <summary>
        /// 视频属性选项视图
        /// </summary>
        UcVideoOption videoOption
        {
            // From here on the panels describe a selected element and are kept in plElement rather
            // than plRoot.
            get { return (UcVideoOption)GetElementView(typeof(UcVideoOption)); }
        }

        /// <summary>
        /// 音乐属性选项视图
        /// </summary>
        UcMusicOption musicOption
        {
            get { return (UcMusicOption)GetElementView(typeof(UcMusicOption)); }
        }

        /// <summary>
        /// 图片属性选项视图
        /// </summary>
        UcImageOption imageOption
        {
            get { return (UcImageOption)GetElementView(typeof(UcImageOption)); }
        }

        /// <summary>
        /// 形状属性选项视图
        /// </summary>
        UcShapeOption shapeOption
        {
            get { return (UcShapeOption)GetElementView(typeof(UcShapeOption)); }
        }

        /// <summary>
        /// 多边形属性选项视图
        /// </summary>
        UcPolygonOption polygonOption
        {
            get { return (UcPolygonOption)GetElementView(typeof(UcPolygonOption)); }
        }

        /// <summary>
        /// 圆形属性选项视图
        /// </summary>
        UcGeometryCircleOption geometryCircleOption
        {
            get { return (UcGeometryCircleOption)GetElementView(typeof(UcGeometryCircleOption)); }
        }

        /// <summary>
        /// 自定义形状属性选项视图
        /// </summary>
        UcCustomShapeOption customShapeOption
        {
            get { return (UcCustomShapeOption)GetElementView(typeof(UcCustomShapeOption)); }
        }

        /// <summary>
        /// 带箭头属性选项视图
        /// </summary>
        UcArrowLineOption arrowLineOption
        {
            get { return (UcArrowLineOption)GetElementView(typeof(UcArrowLineOption)); }
        }

        /// <summary>
        /// 表格属性选项视图
        /// </summary>
        UcTableOption tableOption
        {
            get { return (UcTableOption)GetElementView(typeof(UcTableOption)); }
        }

        /// <summary>
        /// 思维导图属性选项视图
        /// </summary>
        UcMapTreeOption mapTreeOption
        {
            get { return (UcMapTreeOption)GetElementView(typeof(UcMapTreeOption)); }
        }
        /// <summary>
        /// 线段属性选项视图
        /// </summary>
        UcLineSegmentOption lineSegmentOption
        {
            get { return (UcLineSegmentOption)GetElementView(typeof(UcLineSegmentOption)); }
        }

        /// <summary>
        /// 3D视图属性选项视图
        /// </summary>
        UcGeometry3DOption geometry3DOption
        {
            get { return (UcGeometry3DOption)GetElementView(typeof(UcGeometry3DOption)); }
        }
        /// <summary>
        /// 图表属性选项视图
        /// </summary>
        UcChartOption chartOption
        {
            get { return (UcChartOption)GetElementView(typeof(UcChartOption)); }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public UcChildrenView()
        {
            // Builds the plRoot and plElement grids from the XAML; every panel property reads one
            // of them, so none may be used before this call.
            InitializeComponent();
        }

        /// <summary>
        /// 得到OtherView
        /// </summary>
        private FrameworkElement GetOtherView(Type type)
        {
            return GetView(type, plRoot);
        }

        /// <summary>
        /// 得到Element的View
        /// </summary>
        private FrameworkElement GetElementView(Type type)
        {
            return GetView(type, plElement);
        }

        /// <summary>
        /// 得到对应的视图
        /// </summary>
        private FrameworkElement GetView(Type type, Grid grid)
        {
            // Matching uses exact runtime type equality, so a child whose class derives from the
            // requested type is not found and a second panel would be created.
            var listViews = grid.Children.OfType<FrameworkElement>().Where(item => { return item.GetType() == type; });
            if (listViews == null || listViews.Count() == 0)
            {
                // The factory is keyed by the simple class name. For example, a first read of
                // imageOption finds no UcImageOption in plElement, asks the factory for
                // UcImageOption, adds the result to plElement and returns it. The next read takes
                // the else branch and gets that same child.
                var view = ChildrenViewFactory.GetOptionView(type.Name);
                // The factory result must be a UIElement or this cast throws InvalidCastException;
                // adding it to the grid is what lets later lookups find it instead of creating
                // another.
                grid.Children.Add((UIElement)view);
                return (FrameworkElement)view;
            }
            else
            {
                // If several children share the type, the first in the grid's child order is
                // returned.
                return listViews.FirstOrDefault();
            }
        }

        /// <summary>
        /// 隐藏所有的视图
        /// </summary>
        public void HiddenAllViews()
        {
            // Only direct children of plRoot are collapsed here; children of plElement are
            // collapsed by HiddenAllElementViews.
            foreach (var item in plRoot.Children)
            {
                (item as FrameworkElement).Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 隐藏所有Element的视图
        /// </summary>
        public void HiddenAllElementViews()
        {
            foreach (var item in plElement.Children)
            {
                (item as FrameworkElement).Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 打开相应的视图
        /// </summary>
        public void OpenOtherView(OptionPanelType optionPanelType, List<ISelectable> lstSelection)
        {
            // CurrentView is shared with ShowElementView and holds whichever panel was shown last.
            // Resetting it first means an unmatched panel type leaves it null and shows nothing,
            // instead of showing the previous panel again.
            CurrentView = null;

            switch (optionPanelType)
            {
                // The page and layout panels are shown without InitData, so they never receive
                // lstSelection; the other four cases load the selection before the panel is made
                // visible.
                case OptionPanelType.Page:
                    CurrentView = pageOption;
                    break;
                case OptionPanelType.Layout:
                    CurrentView = layoutOption;
                    break;
                case OptionPanelType.Common:
                    CurrentView = commonOption;
                    CurrentView.InitData(lstSelection);
                    break;
                case OptionPanelType.Animation:
                    CurrentView = animationOption;
                    CurrentView.InitData(lstSelection);
                    break;
                case OptionPanelType.TextFormat:
                    CurrentView = textFormatOption;
                    CurrentView.InitData(lstSelection);
                    break;
                case OptionPanelType.Game:
                    CurrentView = gameOption;
                    CurrentView.InitData(lstSelection);
                    break;
            }
            // Only the chosen panel is made visible; other panels in plRoot keep whatever
            // visibility they had before this call.
            if (CurrentView != null)
                (CurrentView as FrameworkElement).Visibility = Visibility.Visible;
        }

        /// <summary>
        /// 显示Element的视图
        /// </summary>
        public void ShowElementView(Type elementType, List<ISelectable> lstSelection)
        {
            // The element grid is made visible even when no case below matches elementType and no
            // panel is shown in it.
            plElement.Visibility = Visibility.Visible;

            CurrentView = null;

            // Each test compares Type objects for equality, so an element class that merely
            // derives from one of these, without being listed, gets no panel.
            if (elementType == typeof(SWImage))
            {
                CurrentView = imageOption;
            }
            else if (elementType == typeof(SWLine))
            {
                CurrentView = arrowLineOption;
            }
            else if (elementType == typeof(SWVideo))
            {
                CurrentView = videoOption;
            }
            else if (elementType == typeof(SWMusicList))
            {
                CurrentView = musicOption;
            }
            else if (elementType == typeof(SWShape) || elementType == typeof(SWCurveShape) || elementType == typeof(SWCube2DShape))
            {
                // Three shape classes share one panel, so its InitData is given selections of any
                // of these three types.
                CurrentView = shapeOption;
            }
            else if (elementType == typeof(SWPolygon))
            {
                CurrentView = polygonOption;
            }
            else if (elementType == typeof(SWGeometryCircle))
            {
                CurrentView = geometryCircleOption;
            }
            else if (elementType == typeof(SWCustomShape))
            {
                CurrentView = customShapeOption;
            }
            else if (elementType == typeof(SWTable))
            {
                CurrentView = tableOption;
            }
            else if (elementType == typeof(SWMindMapTree))
            {
                CurrentView = mapTreeOption;
            }
            else if (elementType == typeof(SWLineSegment))
            {
                CurrentView = lineSegmentOption;
            }
            else if (elementType == typeof(SWGeometry3D))
            {
                CurrentView = geometry3DOption;
            }
            else if (elementType == typeof(SWChart))
            {
                CurrentView = chartOption;
            }
            // InitData runs before the panel becomes visible, so the selection is loaded before
            // the panel appears.
            if (CurrentView != null)
            {
                CurrentView.InitData(lstSelection);
                (CurrentView as FrameworkElement).Visibility = Visibility.Visible;
            }
        }
    }
}
