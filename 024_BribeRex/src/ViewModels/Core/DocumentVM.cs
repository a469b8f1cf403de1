/*
 * Bundles the designer, page controller and toolbar view models of one document and exposes
 * bindable flags for writing mode, load state and item display. Both constructors create a new
 * designer and toolbar; the page controller is either new or supplied by the caller.
 * WritingStarted and WritingEnd switch the interface into and out of writing mode, reaching the
 * other components through ServiceRegistry.DocumentVM rather than through this instance.
 */
using Microsoft.Practices.Prism.ViewModel;
using BribeRex.UI.Capture;
using BribeRex.Common;

namespace BribeRex.ViewModels.Core
{
    public class DocumentVM : NotificationObject
    {
        #region 属性

        public DesignerVM DesignerVM { get; set; }
        public PageControllerVM PageControllerVM { get; set; }
        public ToolBarVM ToolBarVM { get; set; }

        /// <summary>
        /// Both flags start true, so the UI is enabled and the document counts as loaded until
        /// something sets them false.
        /// </summary>
        private bool isEnableUIByWriting = true;
        private bool isDocumentLoaded = true;

        public bool IsEnableUIByWriting
        {
            get { return isEnableUIByWriting; }
            set
            {
                isEnableUIByWriting = value;
                RaisePropertyChanged("IsEnableUIByWriting");
            }
        }

        /// <summary>
        /// 文档是否加载完成
        /// </summary>
        public bool IsDocumentLoaded
        {
            get { return isDocumentLoaded; }
            set
            {
                isDocumentLoaded = value;
                RaisePropertyChanged("IsDocumentLoaded");
            }
        }

        /// <summary>
        /// 是否显示该组件的动画视图
        /// </summary>
        private bool showItemAnimationView = false;
        /// <summary>
        /// 是否显示该组件的名称
        /// </summary>
        private bool showItemName = false;

        /// <summary>
        /// 是否显示该组件的动画视图
        /// </summary>
        public bool ShowItemAnimationView
        {
            get
            {
                return showItemAnimationView;
            }
            set
            {
                showItemAnimationView = value;
                RaisePropertyChanged("ShowItemAnimationView");
            }
        }

        /// <summary>
        /// 是否显示该组件的名称
        /// </summary>
        public bool ShowItemName
        {
            get { return showItemName; }
            set
            {
                showItemName = value;
                RaisePropertyChanged("ShowItemName");
            }
        }
        #endregion

        public DocumentVM()
        {
            PageControllerVM = new PageControllerVM();
            DesignerVM = new DesignerVM();
            ToolBarVM = new ToolBarVM();
        }

        public DocumentVM(PageControllerVM controllerVM)
        {
            // The given controller is stored as is, so its pages are shared with the caller rather
            // than copied.
            PageControllerVM = controllerVM;
            DesignerVM = new DesignerVM();
            ToolBarVM = new ToolBarVM();
        }

        /// <summary>
        /// 书写工具启动
        /// </summary>
        public void WritingStarted()
        {
            // The flag is cleared first, before popups close and the page container hides.
            IsEnableUIByWriting = false;
            //关闭所有的弹窗
            ServiceRegistry.WinBase.CloseAllPopup();
            ServiceRegistry.DocumentVM.PageControllerVM.HidePageContainer();
            WinChooseCapture wcc = ServiceRegistry.DocumentVM.ToolBarVM.winCapture;
            // The capture window may not exist, hence the null check; when it does exist, it stops
            // taking mouse input during writing.
            if (wcc != null) wcc.IsHitTestVisible = false;
        }

        /// <summary>
        /// 书写工具关闭
        /// </summary>
        public void WritingEnd()
        {
            // Only hit testing and the UI flag are reversed here; popups closed and the page
            // container hidden by WritingStarted are not reopened.
            WinChooseCapture wcc = ServiceRegistry.DocumentVM.ToolBarVM.winCapture;
            if (wcc != null) wcc.IsHitTestVisible = true;
            IsEnableUIByWriting = true;
        }


        public void ReleaseAllData()
        {
            // Empties each page's content but leaves the page list itself in place.
            foreach (var page in PageControllerVM.LstPageVM)
            {
                page.PageContent.DeleteAllItem();
            }
        }
    }
}
