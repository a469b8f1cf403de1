/*
 * Code-behind for a selection user control that holds the selected designer items and a canvas,
 * both passed to its constructor. It exposes five bool dependency properties, for rotating,
 * resizing, moving, showing the decorator frame and a working state, which XAML can bind to.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using BribeRex.Designer;
using BribeRex.Designer.DesignerItems;
using TalmeRen.Entity.Elements.Line;

namespace BribeRex.Designer.SelectorDecorator
{
    /// <summary>
    /// ElementSelector.xaml 的交互逻辑
    /// </summary>
    public partial class ElementSelector : UserControl
    {
        public List<DesignerItem> LstSelectedItem { get; set; }

        private Canvas rootCanvas;

        #region 是否允许旋转
        /// <summary>  
        /// 是否允许旋转
        /// </summary>  
        public bool AllowRotate
        {
            get { return (bool)GetValue(AllowRotateProperty); }
            set { SetValue(AllowRotateProperty, value); }
        }
        /// <summary>
        /// Defaults to true, as do AllowResize, ShowMove and ShowDecorator below; only IsWorking
        /// defaults to false.
        /// </summary>
        public static readonly DependencyProperty AllowRotateProperty = DependencyProperty.Register("AllowRotate", typeof(bool), typeof(ElementSelector), new PropertyMetadata(true));
        #endregion
 
        #region 是否允许改变大小
        /// <summary>  
        /// 是否允许改变大小
        /// </summary>  
        public bool AllowResize
        {
            get { return (bool)GetValue(AllowResizeProperty); }
            set { SetValue(AllowResizeProperty, value); }
        }

        public static readonly DependencyProperty AllowResizeProperty = DependencyProperty.Register("AllowResize", typeof(bool), typeof(ElementSelector), new PropertyMetadata(true));
        #endregion

        #region 是否允许移动
        /// <summary>
        /// 是否允许移动
        /// </summary>
        public bool ShowMove
        {
            get { return (bool)GetValue(ShowMoveProperty); }
            set { SetValue(ShowMoveProperty, value); }
        }

        public static readonly DependencyProperty ShowMoveProperty = DependencyProperty.Register("ShowMove", typeof(bool), typeof(ElementSelector), new PropertyMetadata(true));
        #endregion

        #region 是否显示装饰器框
        /// <summary>
        /// 是否显示装饰器框
        /// </summary>
        public bool ShowDecorator
        {
            get { return (bool)GetValue(ShowDecoratorProperty); }
            set { SetValue(ShowDecoratorProperty, value); }
        }

        public static readonly DependencyProperty ShowDecoratorProperty = DependencyProperty.Register("ShowDecorator", typeof(bool), typeof(ElementSelector), new PropertyMetadata(true));
        #endregion

        #region 是否可以编辑数学条形码
        /// <summary>
        /// 是否开始编辑数学条形码
        /// </summary>
        public bool IsWorking
        {
            get { return (bool)GetValue(IsWorkingProperty); }
            set { SetValue(IsWorkingProperty, value); }
        }

        /// <summary>
        /// Belongs to this selector; the IsWorking that EditDecorator binds to is read from the
        /// DesignerItem, not from here.
        /// </summary>
        public static readonly DependencyProperty IsWorkingProperty = DependencyProperty.Register("IsWorking", typeof(bool), typeof(ElementSelector), new PropertyMetadata(false));
        #endregion

        public ElementSelector(Canvas canvas, List<DesignerItem> items)
        {
            // InitializeComponent runs first so the XAML parts exist; the list is kept by
            // reference, so later changes the caller makes to it show in LstSelectedItem.
            InitializeComponent();
            rootCanvas = canvas;
            LstSelectedItem = items;
        }
    }
}
