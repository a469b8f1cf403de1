/*
 * Wraps one SWPage for the page list and pairs it with a DesignerPage built from it; PageVisual
 * points at that same DesignerPage for previews. The constructors either create a fresh page with
 * a new Guid, page number 1 and a background, or adopt an existing SWPage as given. The background
 * of a fresh page is a clone of the default, a clone of a supplied one, or an image. CloneVM
 * deep-copies SwPage through a JSON round trip and rebuilds the copy's designer items with
 * InitBySwPage. Every setter except PageContent raises a change notification for binding, and
 * setting InitialFinished to true also raises LoadCompleted.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using BribeRex.Common;
using BribeRex.Designer;
using BribeRex.Designer.DesignerItems;
using TalmeRen.Entity.Elements.WritingPaper;
using TalmeRen.Utilities;
using System;
using System.Windows.Media;

namespace BribeRex.ViewModels.Page
{
    public class PageVM : NotificationObject
    {
        #region 页面信息

        private TalmeRen.Entity.Pages.SWPage swPage;

        /// <summary>
        /// 每一页中画板内容
        /// </summary>
        public TalmeRen.Entity.Pages.SWPage SwPage
        {
            get
            {
                return swPage;
            }
            set
            {
                swPage = value;
                this.RaisePropertyChanged("SwPage");
            }
        }

        private Visual pageVisual;

        /// <summary>
        /// 预览页面内容
        /// </summary>
        public Visual PageVisual
        {
            get
            {
                return pageVisual;
            }
            set
            {
                pageVisual = value;
                this.RaisePropertyChanged("PageVisual");
            }
        }

        private DesignerPage pageContent;
        /// <summary>
        /// 页码内容
        /// </summary>
        public DesignerPage PageContent
        {
            get
            {
                return pageContent;
            }
            set
            {
                // Unlike the other setters, this one raises no change notification, so bindings to
                // PageContent do not see a replaced value.
                pageContent = value;
            }
        }
        #endregion

        private bool isSelected;

        /// <summary>
        /// 每一页是否被选中
        /// </summary>
        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                isSelected = value;
                this.RaisePropertyChanged("IsSelected");
            }
        }

        private bool initialFinished = true;
        public bool InitialFinished
        {
            get { return initialFinished; }
            set
            {
                initialFinished = value;
                this.RaisePropertyChanged("InitialFinished");
                // Fires on every assignment of true, even when the value was already true, and
                // passes null as the event argument.
                if (initialFinished)
                {
                    LoadCompleted?.Invoke(this, null);
                }
            }
        }

        public event EventHandler<object> LoadCompleted;

        private bool blHidden;

        /// <summary>
        /// 每一页是否溢出显示区域
        /// </summary>
        public bool BlHidden
        {
            get
            {
                return blHidden;
            }
            set
            {
                blHidden = value;
                this.RaisePropertyChanged("BlHidden");
            }
        }

        private bool blMoving;

        /// <summary>
        /// 用于判断每一页是否正在被移动,主要用于修复页面被拖出之后虚线框不会消失的问题
        /// </summary>
        public bool BlMoving
        {
            get
            {
                return blMoving;
            }
            set
            {
                blMoving = value;
                this.RaisePropertyChanged("BlMoving");
            }
        }
        #region 命令

        public DelegateCommand CloneCommnad { get; set; }

        #endregion

        #region 方法 - 克隆该对象(重写克隆方法)
        /// <summary>
        /// 默认创建方法
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        public PageVM(double width = 1920, double height = 1080)
        {
            SwPage = new TalmeRen.Entity.Pages.SWPage(width, height);
            SwPage.Guid = Guid.NewGuid();
            SwPage.IntPageNumber = 1;
            // A clone of the registry's default background is assigned, not the shared object
            // itself.
            SwPage.SwBackground = BribeRex.Common.ServiceRegistry.DefaultBackground.Clone();
            // Clears the PageExtendPanel element when both the ElementManager and the panel are
            // registered; the null-conditional calls make this a no-op otherwise.
            ServiceRegistry.Get<ElementManager>()?.Get<PageExtendPanel>()?.Clear();
            PageContent = new DesignerPage(SwPage, true);
            PageVisual = PageContent;
            this.InitCommand();

        }
        /// <summary>
        /// 将背景传入其中
        /// </summary>
        /// <param name="swBackground"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        public PageVM(TalmeRen.Entity.Pages.Background.SWBackground swBackground, double width = 1920, double height = 1080)
        {
            SwPage = new TalmeRen.Entity.Pages.SWPage(width, height);
            SwPage.Guid = Guid.NewGuid();
            SwPage.IntPageNumber = 1;
            // A null background falls back to a clone of the default, the same as in the size-only
            // constructor.
            if (swBackground == null)
                SwPage.SwBackground = BribeRex.Common.ServiceRegistry.DefaultBackground.Clone();
            else
                SwPage.SwBackground = swBackground.Clone();
            ServiceRegistry.Get<ElementManager>()?.Get<PageExtendPanel>()?.Clear();
            PageContent = new DesignerPage(SwPage, true);
            PageVisual = PageContent;
            this.InitCommand();

        }

        /// <summary>
        /// 通过URL 创建 VM
        /// </summary>
        public PageVM(string strImage, double width = 1920, double height = 1080)
        {
            SwPage = new TalmeRen.Entity.Pages.SWPage(width, height);
            SwPage.Guid = Guid.NewGuid();
            SwPage.IntPageNumber = 1;
            // SwBackground is not set here. The DesignerPage is built first, and its background
            // then comes from SetBackgroundByImage with the given string.
            PageContent = new DesignerPage(SwPage, true);
            PageContent.SetBackgroundByImage(strImage);
            PageVisual = PageContent;
            this.InitCommand();
        }

        /// <summary>
        /// 通过swpage的构造函数
        /// </summary>
        /// <param name="swPage"></param>
        public PageVM(TalmeRen.Entity.Pages.SWPage swPage)
        {
            // The page is used as given: its Guid, page number and background are kept, unlike in
            // the constructors that build a new SWPage.
            SwPage = swPage;
            //设计器页面初始化
            PageContent = new DesignerPage(SwPage, true);
            //每一页可视区域的内容
            PageVisual = PageContent;
            this.InitCommand();
        }

        /// <summary>
        /// 通过swpage的构造函数
        /// </summary>
        /// <param name="swpage"></param>
        /// <param name="blSetBackgound"></param>
        public PageVM(TalmeRen.Entity.Pages.SWPage swpage, bool blSetBackgound)
        {
            this.SwPage = swpage;
            // blSetBackgound is passed straight to DesignerPage, whereas the other constructors
            // always pass true.
            PageContent = new DesignerPage(SwPage, blSetBackgound);
            PageVisual = PageContent;
            this.InitCommand();
        }

        /// <summary>
        /// Every constructor calls this last, so CloneCommnad is set once construction finishes.
        /// </summary>
        private void InitCommand()
        {
            this.CloneCommnad = new DelegateCommand(CloneExecuted);
        }
        /// <summary>
        /// 更新背景图片
        /// </summary>
        public void UpdateVisual()
        {
            //根据每一页的背景属性重绘
            PageContent.InitBackground();
            // The background is rebuilt from SwPage's current settings, and layout is then run
            // again so the change is measured and arranged.
            PageContent.UpdateLayout();

        }

        /// <summary>
        /// 克隆当前Page里的 designerpage 
        /// </summary>
        private void CloneDesignerPage()
        {
        }

        /// <summary>
        /// 克隆
        /// </summary>
        private void CloneExecuted()
        {
        }

        /// <summary>
        /// 克隆一个当前的VM
        /// </summary>
        /// <returns></returns>
        public PageVM CloneVM()
        {
            // Serializing to JSON and back yields an SWPage that shares no object references with
            // this one. The copy then gets its own Guid so the two pages can be told apart.
            var swpage = JsonHelper.ToObject<TalmeRen.Entity.Pages.SWPage>(JsonHelper.ToJson(SwPage));
            swpage.Guid = Guid.NewGuid();
            // InitBySwPage clears whatever the new DesignerPage holds and recreates its items and
            // curtains from the copied element list.
            var result = new PageVM(swpage);
            result.InitBySwPage();
            return result;
        }
        /// <summary>
        /// 根据SwPage初始化designpage
        /// </summary>
        public void InitBySwPage()
        {
            // Existing items are removed first, so calling this twice does not duplicate the
            // elements.
            PageContent.DeleteAllItem();
            PageContent.InitBackground();
            foreach (var v in this.swPage.LstSwElement)
            {
                //如果是幕布  放到幕布工厂去创建
                if (v.SwElementType == TalmeRen.Enumerates.SWElementType.SWCurtain)
                {
                    // Curtains are handed to ServiceRegistry.DesignerPage rather than to this
                    // PageContent, so they go to whichever page the registry currently holds.
                    ServiceRegistry.DesignerPage.GetCurtain(v as SWCurtain);
                }
                else
                {
                    var designerItem = DesignerItemFactory.Create(v);
                    // Elements for which the factory returns null are skipped and stay in SwPage
                    // without a designer item.
                    if (designerItem != null)
                    {
                        designerItem.SetDynamicAssignment();
                        PageContent.AddDesignerItem(designerItem);
                    }
                }

            }

        }

        #endregion

    }
}
