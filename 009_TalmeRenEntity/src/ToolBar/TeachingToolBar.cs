/*
 * Toolbar item that can carry a header title, a gadget type string, two flags and a dictionary of
 * child toolbar items keyed by int. Every setter raises a notification under its property name.
 */
using System.Collections.Generic;

namespace TalmeRen.Entity.ToolBar
{
    public class TeachingToolBar : TeachingToolBarBase
    {
        private string headTitle;

        /// <summary>
        /// 大头针的工具栏标题
        /// </summary>
        public string HeadTitle
        {
            get
            {
                return headTitle;
            }
            set
            {
                headTitle = value;
                RaisePropertyChanged("HeadTitle");
            }
        }

        /// <summary>
        /// Kept as free text; no values are checked here.
        /// </summary>
        private string gadgetType;

        /// <summary>
        /// 小工具的类型
        /// </summary>
        public string GadgetType
        {
            get
            {
                return gadgetType;
            }
            set
            {
                gadgetType = value;
                RaisePropertyChanged("GadgetType");
            }
        }

        /// <summary>
        /// No ratio is computed here; the value is whatever a caller sets.
        /// </summary>
        private bool isRadio;

        /// <summary>
        /// 小工具类型为常规时，是否在显示区的宽高比范围内
        /// </summary>
        public bool IsRadio
        {
            get
            {
                return isRadio;
            }
            set
            {
                isRadio = value;
                RaisePropertyChanged("IsRadio");
            }
        }

        private bool custom;

        /// <summary>
        /// 保存工具栏是否可以自定义
        /// </summary>
        public bool Custom
        {
            get
            {
                return custom;
            }
            set
            {
                custom = value;
                RaisePropertyChanged("Custom");
            }
        }

        /// <summary>
        /// Starts as an empty dictionary; the setter replaces the whole dictionary and notifies,
        /// but adding, removing or changing entries raises nothing, since Dictionary does not
        /// report changes. PrepareToolBar and PrepareCustomizedToolBar hide this property with
        /// their own.
        /// </summary>
        private Dictionary<int, TeachingToolBarBase> dicChildToolBar = new Dictionary<int, TeachingToolBarBase>();
        /// <summary>
        /// 子工具栏状态
        /// </summary>
        public Dictionary<int, TeachingToolBarBase> DicChildToolBar
        {
            get
            {
                return dicChildToolBar;
            }
            set
            {
                dicChildToolBar = value;
                RaisePropertyChanged("DicChildToolBar");
            }
        }
    }
}
