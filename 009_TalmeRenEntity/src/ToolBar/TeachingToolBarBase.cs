/*
 * Base item for toolbar buttons: an id, a control type and command given as strings, images for
 * the normal, mouse-over, pressed and disabled states, tooltip title and text, a parameter object,
 * a subject tool name and loading state. Each setter stores the value and raises a notification
 * named after the property, so a bound view updates one item when any field changes. Nothing here
 * validates the strings or turns the command name into an action. The item is also the value type
 * of the child dictionaries in TeachingToolBar, so a toolbar can nest items.
 */
using Microsoft.Practices.Prism.ViewModel;

namespace TalmeRen.Entity.ToolBar
{
    /// <summary>
    /// 主工具栏基类
    /// </summary>
    public class TeachingToolBarBase : NotificationObject
    {
        private int id;

        public int Id
        {
            get { return id; }
            set { id = value; RaisePropertyChanged("Id"); }
        }

        private string controlType;

        /// <summary>
        /// Control type is kept as a string, so unknown or misspelled values pass through
        /// unchanged.
        /// </summary>
        public string ControlType
        {
            get { return controlType; }
            set { controlType = value; RaisePropertyChanged("ControlType"); }
        }


        private string title;

        public string Title
        {
            get { return title; }
            set { title = value; RaisePropertyChanged("Title"); }
        }

        private string command;

        /// <summary>
        /// Holds a command name, not an executable command; whatever runs it must look it up.
        /// </summary>
        public string Command
        {
            get { return command; }
            set { command = value; RaisePropertyChanged("Command"); }
        }

        private string icon;

        public string Icon
        {
            get { return icon; }
            set { icon = value; RaisePropertyChanged("Icon"); }
        }

        private string currentImage;

        /// <summary>
        /// The four image fields hold one string per button state; nothing here switches between
        /// them.
        /// </summary>
        public string CurrentImage
        {
            get { return currentImage; }
            set { currentImage = value; RaisePropertyChanged("CurrentImage"); }
        }

        private string mouseOverImage;

        public string MouseOverImage
        {
            get { return mouseOverImage; }
            set { mouseOverImage = value; RaisePropertyChanged("MouseOverImage"); }
        }

        private string pressedImage;

        public string PressedImage
        {
            get { return pressedImage; }
            set { pressedImage = value; RaisePropertyChanged("PressedImage"); }
        }

        private string disableImage;

        public string DisableImage
        {
            get { return disableImage; }
            set { disableImage = value; RaisePropertyChanged("DisableImage"); }
        }

        private string strToolTipTitle;

        /// <summary>
        /// 气泡标题
        /// </summary>
        public string StrToolTipTitle
        {
            get { return strToolTipTitle; }
            set { strToolTipTitle = value; RaisePropertyChanged("StrToolTipTitle"); }
        }

        private string strToolTipText;

        /// <summary>
        /// 气泡文字
        /// </summary>
        public string StrToolTipText
        {
            get { return strToolTipText; }
            set { strToolTipText = value; RaisePropertyChanged("StrToolTipText"); }
        }

        private object objParameter;

        /// <summary>
        /// 参数
        /// </summary>
        public object ObjParameter
        {
            get { return objParameter; }
            set { objParameter = value; RaisePropertyChanged("ObjParameter"); }
        }

        private string strSubjectName;

        /// <summary>
        /// 学科小工具名称
        /// </summary>
        public string StrSubjectName
        {
            get { return strSubjectName; }
            set { strSubjectName = value; RaisePropertyChanged("StrSubjectName"); }
        }

        private bool _isLoaded;

        /// <summary>
        /// 学科工具箱中两个按钮使用
        /// </summary>
        public bool IsLoaded
        {
            get { return _isLoaded; }
            set { _isLoaded = value; RaisePropertyChanged("IsLoaded"); }
        }

        private double _loadingPrecent;

        /// <summary>
        /// 学科工具箱中两个按钮使用
        /// </summary>
        public double LoadingPrecent
        {
            get { return _loadingPrecent; }
            set { _loadingPrecent = value; RaisePropertyChanged("LoadingPrecent"); }
        }

        private bool _isLoading;

        /// <summary>
        /// 学科工具箱中两个按钮使用
        /// </summary>
        public bool IsLoading
        {
            get { return _isLoading; }
            set { _isLoading = value; RaisePropertyChanged("IsLoading"); }
        }
    }
}
