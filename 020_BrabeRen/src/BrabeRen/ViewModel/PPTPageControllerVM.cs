/*
 * View model for the PowerPoint page list. It creates one PPTPageVM per slide and keeps the
 * selection in step with the page list control and with PowerPoint through App.PPTController.
 * Slide images are exported as a large JPEG at a screen-fitted size plus a 142-pixel-wide
 * thumbnail scaled from it. The exports run on a background thread or BackgroundWorker, working
 * outward from the current slide. The conversion methods set the PPTWidth and PPTHeight fields
 * before exporting. ApplyPPTImage writes the image paths into LstPageVM, and convertFinishFlag
 * stops further conversion once every slide has been visited.
 */
using Microsoft.Office.Interop.PowerPoint;
using Microsoft.Practices.Prism.Commands;
using BribeRex.Common;
using BribeRex.ViewModels.Core;
using BribeRex.ViewModels.Page;
using TalmeRen.Entity;
using TalmeRen.ExMessageBox;
using TalmeRen.Utilities;
using BrasatorLog;
using BrabeRen.Model;
using BrabeRen.PPTCore;
using BrabeRen.UserControls.PageList;
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Media.Imaging;

namespace BrabeRen.ViewModel
{
    /// <summary>
    /// PPT页面控制器viewmodel
    /// </summary>
    public class PPTPageControllerVM : PageControllerVM
    {
        /// <summary>
        /// LoadData assigns this field directly, so no PageCount change notification is raised
        /// while the list is built.
        /// </summary>
        private int pageCount;

        /// <summary>
        /// These hold the pixel size of the large export. It is the largest rectangle with the
        /// slide's aspect ratio that fits the virtual screen, and it is recomputed before each
        /// conversion run.
        /// </summary>
        public int PPTWidth;
        public int PPTHeight;

        /// <summary>
        /// 幻灯片总页数
        /// </summary>
        public  int PageCount
        {
            get { return pageCount; }
            set { pageCount = value; RaisePropertyChanged("PageCount"); }
        }

        private string stringPreviousPageIndex = "0";

        public string StringPreviousPageIndex
        {
            get { return stringPreviousPageIndex; }
            set
            {
                stringPreviousPageIndex = value;
                RaisePropertyChanged("StringPreviousPageIndex");
            }
        }

        private string _previousSlidePicName;

        public string PreviousSlidePicName
        {
            get { return _previousSlidePicName; }
            set { _previousSlidePicName = value; RaisePropertyChanged("PreviousSlidePicName"); }
        }

        private string _previousSlideBigPicName;

        public string PreviousSlideBigPicName
        {
            get { return _previousSlideBigPicName; }
            set { _previousSlideBigPicName = value; RaisePropertyChanged("PreviousSlideBigPicName"); }
        }


        private bool isMultipleMonitors;

        public bool IsMultipleMonitors
        {
            get { return isMultipleMonitors; }
            set { isMultipleMonitors = value; RaisePropertyChanged("IsMultipleMonitors"); }
        }

        BitmapImage bitmap = null;
        private int canvas_width, canvas_height;

        public DelegateCommand<object> ShowHideUcPageCommand { get; set; }

        /// <summary>
        /// LoadData reads its argument as an int[] of width then height, the same shape as the
        /// array passed to the base here. The defaults give 1920 by 1080.
        /// </summary>
        public PPTPageControllerVM(int width = 1920, int height = 1080) : base(new int[2] { width, height })
        {
            canvas_width = width;
            canvas_height = height;
        }

        /// <summary>
        /// Page numbers are 1-based to match PowerPoint. InitialFinished stays false until
        /// ApplyPPTImage fills in that page's images.
        /// </summary>
        protected override void LoadData(object obj)
        {
            int[] arr = (int[])obj;
            pageCount = App.PPTController.GetSlideCount();

            for (int i = 1; i <= pageCount; i++)
            {
                PPTPageVM ppt = new PPTPageVM(arr[0], arr[1]);
                ppt.SwPage.IntPageNumber = i;
                ppt.InitialFinished = false;
                LstPageVM.Add(ppt);
            }
            // SlideIndex is 1-based, so slide 3 in the running show gives list index 2. An index
            // outside the list falls back to the first page.
            int curSlideIndex = App.PPTController.GetActivePresentation().SlideShowWindow.View.Slide.SlideIndex - 1;

            // 选中原本的页
            if (curSlideIndex >= 0 && curSlideIndex < LstPageVM.Count)
            {
                SelectedPageVM = LstPageVM[curSlideIndex];
            }
            else
            {
                SelectedPageVM = LstPageVM[0];
            }
        }

        protected override void InitEvent()
        {
            ShowHideUcPageCommand  = new DelegateCommand<object>(new Action<object>(ShowUcPageExecuted));

            // Unsubscribing before subscribing keeps exactly one handler attached even if
            // InitEvent runs more than once.
            ServiceRegistry.Get<ElementManager>().Get<UcPPTPageController>().SelectionChanged -= PPTPageControllerVM_SelectionChanged;
            ServiceRegistry.Get<ElementManager>().Get<UcPPTPageController>().SelectionChanged += PPTPageControllerVM_SelectionChanged;
        }

        /// <summary>
        /// Selecting the page that is already selected does nothing. When needCOM is true,
        /// PowerPoint is first told to jump to the chosen slide number. When it is false, only the
        /// view model's selection changes.
        /// </summary>
        private void PPTPageControllerVM_SelectionChanged(object page, bool needCOM)
        {
            PageVM pageVM = page as PageVM;
            if (!pageVM.Equals(SelectedPageVM))
            {
                if (needCOM)
                {
                    App.PPTController.QuickPositioning(pageVM.SwPage.IntPageNumber);
                }

                UpdateSelected(pageVM);
            }
        }

        /// <summary>
        /// The event is raised before the old IsSelected flags are cleared. Refreshing the previous
        /// and next commands afterwards lets their enabled state follow the new page.
        /// </summary>
        private void UpdateSelected(PageVM pageVM)
        {
            SelectionChanged?.Invoke(pageVM);

            foreach (var page in LstPageVM)
            {
                page.IsSelected = false;
            }
            SelectedPageVM = pageVM;

            PreviousPageCommand.RaiseCanExecuteChanged();
            NextPageCommand.RaiseCanExecuteChanged();
        }

        #region 启动/终止转换线程
        private void StartConvertPPTThread()
        {
            convertPPTTHread = new Thread(ConvertRangePPTtoPage);
            // A background thread does not keep the process alive after the main window closes.
            convertPPTTHread.IsBackground = true;
            convertPPTTHread.Start();
        }

        /// <summary>
        /// Aborting leaves convertFinishFlag false, so the next ShowUcPageExecuted starts a fresh
        /// run from the current slide. That run skips files that already exist unless it forces
        /// reconversion.
        /// </summary>
        private void StopConvertPPTThread()
        {
            if (convertPPTTHread != null)
            {
                convertPPTTHread.Abort();
                convertPPTTHread = null;
            }
        }

        public override event PageControllerVM.SelectedEventHandler SelectionChanged;

        /// <summary>
        /// 启动线程转换PPT
        /// </summary>
        /// <param name="ac"></param>
        public void StartConvertPPTThreadMM(Action ac)
        {
            bw = new BackgroundWorker();
            bw.DoWork += DoConvertPPTWork;
            bw.RunWorkerCompleted += (s, e) => 
            { 
                
                // 完成
                ac?.Invoke();
            };
            bw.RunWorkerAsync();
        }

        private void DoConvertPPTWork(object sender, DoWorkEventArgs e) 
        {
            ConvertRangePPTtoPage();
        }


        /// <summary>
        /// Fits the slide's aspect ratio inside the virtual screen. For a 3840 by 1080 desktop and
        /// a 960 by 540 slide, 1080/540 = 2 is not greater than 3840/960 = 4. The height is
        /// therefore kept at 1080 and the width becomes 1080 × 960 / 540 = 1920.
        /// </summary>
        public System.Drawing.Size GetPPTSize()
        {
            double screenHeight = System.Windows.SystemParameters.VirtualScreenHeight;
            double screenWidth = System.Windows.SystemParameters.VirtualScreenWidth;
            double picSaveWidth = 0;
            double picSaveHeight = 0;
            var presentation = App.PPTController.GetActivePresentation();
            if (screenHeight / presentation.SlideMaster.Height > screenWidth / presentation.SlideMaster.Width)
            {
                picSaveWidth = screenWidth;
                picSaveHeight = picSaveWidth * presentation.SlideMaster.Height / presentation.SlideMaster.Width;
            }
            else
            {
                picSaveHeight = screenHeight;
                picSaveWidth = picSaveHeight * presentation.SlideMaster.Width / presentation.SlideMaster.Height;
            }
            return new System.Drawing.Size((int)picSaveWidth, (int)picSaveHeight);
        }

        /// <summary>
        /// 转换指定ppt页面
        /// </summary>
        /// <param name="pagenum">页码</param>
        /// <returns>大小两张pptshot的路径</returns>
        public Tuple<string, string> ConvertDirectPPTPage(int pagenum)
        {
            Tuple<string, string> paths = null;
            string imgpath = "";
            string bigImgPath = "";
            try
            {
                var folder = GlobalVariables.SWAppPath.TempPPTPath + "\\";
                string savePath = "";
                string saveBigImg = "";

                //计算截图长宽
                double screenHeight = System.Windows.SystemParameters.VirtualScreenHeight;
                double screenWidth = System.Windows.SystemParameters.VirtualScreenWidth;
                double picSaveWidth = 0;
                double picSaveHeight = 0;
                Presentation presentation = App.PPTController.GetActivePresentation();
                if (screenHeight / presentation.SlideMaster.Height > screenWidth / presentation.SlideMaster.Width)
                {
                    picSaveWidth = screenWidth;
                    picSaveHeight = picSaveWidth * presentation.SlideMaster.Height / presentation.SlideMaster.Width;
                }
                else
                {
                    picSaveHeight = screenHeight;
                    picSaveWidth = picSaveHeight * presentation.SlideMaster.Width / presentation.SlideMaster.Height;
                }
                var tempSlideScale = (double)presentation.SlideMaster.Height / presentation.SlideMaster.Width;
                var w = 142.0;
                // The thumbnail is 142 wide with the slide's aspect ratio, so a 16:9 slide gives a
                // height of 142 × 9 / 16 = 79.875.
                var h = w * tempSlideScale;

                PPTWidth = (int)Math.Round(picSaveWidth, MidpointRounding.AwayFromZero);
                PPTHeight = (int)Math.Round(picSaveHeight, MidpointRounding.AwayFromZero);

                var guid = Guid.NewGuid().ToString("N");

                imgpath = savePath = folder + guid + ".jpg";

                bigImgPath = saveBigImg = folder + guid + "_big.jpg";

                // PowerPoint's Slides collection is 1-based, so pagenum is a slide number, not a
                // list index. The large image is exported first because the thumbnail is scaled
                // from that file.
                presentation.Slides[pagenum].Export(saveBigImg, "jpg", PPTWidth, PPTHeight);

                var bitmap = ImageHelper.Instance.GetScaleBitmapSource(saveBigImg, w, h);

                using (FileStream stream = new FileStream(savePath, FileMode.Create, FileAccess.Write))
                {
                    ImageHelper.Instance.GenerateImage(bitmap, ImageHelper.ImageFormat.Jpeg, stream);
                    stream.Flush();
                }

                ApplyPPTImage(pagenum, savePath, saveBigImg);

            }
            catch (Exception)
            {
            }
            finally
            {
                paths = new Tuple<string, string>(imgpath, bigImgPath);
            }

            return paths;
        }

        #region token: 工具方法
        /// <summary>
        /// Converts every slide into a cache folder named by the MD5 of App.PPTKey, so the same key
        /// reuses earlier images. It uses GetCurrentIndex as a 1-based slide number for the
        /// starting point.
        /// </summary>
        private void ConvertRangePPTtoPage()
        {

            int currentNum = App.PPTController.GetCurrentIndex();

            int TotalPageNum = App.PPTController.GetSlideCount();
            int prevNum = currentNum;
            int nextNum = currentNum + 1;
            bool forceConvert = false;

            // theMd5 keeps the first hash computed and is not overwritten by later runs.
            var structMd5 = DTHasher.GetMD5Hash(App.PPTKey);
            if (string.IsNullOrEmpty(theMd5))
            {
                theMd5 = structMd5;
            }

            //创建临时文件夹
            var folder = GlobalVariables.SWAppPath.TempPPTPath + "\\" + structMd5 + "\\";

            if (!Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }
            else
            {
                var files = Directory.EnumerateFiles(folder);
                if (files != null)
                {
                    // A complete cache holds two files per slide, one large and one small. For 10
                    // slides, any count other than 20 forces every slide to be re-exported.
                    if (files.Count() != TotalPageNum*2)
                    {
                        forceConvert = true;
                    }
                }
            }

            //计算截图长宽
            double screenHeight = System.Windows.SystemParameters.VirtualScreenHeight;
            double screenWidth = System.Windows.SystemParameters.VirtualScreenWidth;
            double picSaveWidth = 0;
            double picSaveHeight = 0;
            Presentation presentation = App.PPTController.GetActivePresentation();
            if (screenHeight / presentation.SlideMaster.Height > screenWidth / presentation.SlideMaster.Width)
            {
                picSaveWidth = screenWidth;
                picSaveHeight = picSaveWidth * presentation.SlideMaster.Height / presentation.SlideMaster.Width;
            }
            else
            {
                picSaveHeight = screenHeight;
                picSaveWidth = picSaveHeight * presentation.SlideMaster.Width / presentation.SlideMaster.Height;
            }

            var tempSlideScale = (double)presentation.SlideMaster.Height / presentation.SlideMaster.Width;
            var w = 142.0;
            var h = w * tempSlideScale;

            PPTWidth = (int)Math.Round(picSaveWidth, MidpointRounding.AwayFromZero);
            PPTHeight = (int)Math.Round(picSaveHeight, MidpointRounding.AwayFromZero);

            // Each pass converts one slide behind and one ahead of the current slide. With slide 5
            // of 8 current, the order is 5, 6, 4, 7, 3, 8, 2, 1. The loop ends once both
            // directions have run out. Setting the flag also stops ShowUcPageExecuted from
            // starting another run.
            while (!convertFinishFlag)
            {
                if (prevNum > 0)
                {
                    ConvertDirectPage(prevNum, folder, w, h, forceConvert);
                    prevNum--;
                }
                if (nextNum <= TotalPageNum)
                {
                    ConvertDirectPage(nextNum, folder, w, h, forceConvert);
                    nextNum++;
                }
                if (prevNum <= 0 && nextNum > TotalPageNum)
                {
                    convertFinishFlag = true;
                }
            }

        }


        /// <summary>
        /// The thumbnail size arrives through the parameters named screenWidth and screenHeight.
        /// Existing files are kept unless forceConvert is set. Each export failure is swallowed,
        /// and ApplyPPTImage is still called, so the page is marked finished with its paths even if
        /// a file is missing.
        /// </summary>
        private void ConvertDirectPage(int i, string folder, double screenWidth, double screenHeight, bool forceConvert)
        {
            Presentation presentation = App.PPTController.GetActivePresentation();
            var savepath = folder + i.ToString() + ".jpg";
            var saveBigImg = folder + i.ToString() + "_big.jpg";
            if (!System.IO.File.Exists(saveBigImg) || forceConvert)
            {
                try
                {
                    presentation.Slides[i].Export(saveBigImg, "jpg", PPTWidth, PPTHeight);
                }
                catch
                {

                }

            }


            if (!System.IO.File.Exists(savepath) || forceConvert)
            {
                try
                {
                    var bitmap = ImageHelper.Instance.GetScaleBitmapSource(saveBigImg, screenWidth, screenHeight);

                    using (FileStream stream = new FileStream(savepath, FileMode.Create, FileAccess.Write))
                    {
                        ImageHelper.Instance.GenerateImage(bitmap, ImageHelper.ImageFormat.Jpeg, stream);
                        stream.Flush();
                    }
                }
                catch
                {
                    
                }
               
            }

            ApplyPPTImage(i, savepath, saveBigImg);

        }

        public string theMd5 = null;

        /// <summary>
        /// token:当大图转换完成后应用图片地址到lstPageVM
        /// </summary>
        /// <param name="pageNum"></param>
        /// <param name="path"></param>
        /// <param name="savePath"></param>
        private void ApplyPPTImage(int pageNum, string path, string savePath)
        {
            (LstPageVM[pageNum - 1] as PPTPageVM).InitialFinished = true;
            (LstPageVM[pageNum - 1] as PPTPageVM).ImagePath = path;
            (LstPageVM[pageNum - 1] as PPTPageVM).NormalPath = savePath;
        }
        #endregion

        /// <summary>
        /// token: 展开分页窗口时启动转换PPT
        /// </summary>
        /// <param name="obj"></param>
        private void ShowUcPageExecuted(object obj)
        {
            // Conversion starts only while the flag is still false, so after a complete run the
            // page list opens without exporting anything again.
            if (!convertFinishFlag)
            {
                StartConvertPPTThread();
            }
            ServiceRegistry.Get<ElementManager>().Get<UcPPTPageController>().ShowPageContainer(obj);
        }

        private Thread convertPPTTHread;

        private bool convertFinishFlag = false;
        private BackgroundWorker bw;

        #endregion

        #region token:　通过COM选择页面
        public void SelectPageByCOM(int num)
        {
            // Matches on IntPageNumber, not on list position. A number with no matching page is
            // ignored.
            PageVM pageVM = LstPageVM.FirstOrDefault(o => o.SwPage.IntPageNumber == num);
            if (pageVM != null)
            {
                ServiceRegistry.Get<ElementManager>().Get<UcPPTPageController>().UpdateSelectedObject(pageVM, false);
            }
        }

        #endregion

        /// <summary>
        /// token:重写从ppthelper切换页面
        /// </summary>
        protected override void PreviousPageExecuted()
        {
            // Only PowerPoint is moved here; SelectedPageVM is not changed.
            App.PPTController.PreviousPage();
        }
        /// <summary>
        /// token:重写从ppthelper切换页面
        /// </summary>

        protected override void NextPageExecuted()
        {
            App.PPTController.NextPage();
        }

        public override void SelectPageByIdx(int pageIndex)
        {
            // pageIndex is compared with the 1-based IntPageNumber, so it behaves the same as
            // SelectPageByCOM.
            PageVM pageVM = LstPageVM.FirstOrDefault(o => o.SwPage.IntPageNumber == pageIndex);
            if (pageVM != null)
            {
                ServiceRegistry.Get<ElementManager>().Get<UcPPTPageController>().UpdateSelectedObject(pageVM, false);
            }
        }

        /// <summary>
        /// The conversion thread is aborted before the container is hidden. A slide being exported
        /// at that moment may be left without its images until the next run.
        /// </summary>
        public override void HidePageContainer()
        {
            // 隐藏时终止转换PPT线程
            StopConvertPPTThread();
            ServiceRegistry.Get<ElementManager>().Get<UcPPTPageController>().HidePageContainer();
        }

        public override void RefreshSelected()
        {
            // Raises SelectionChanged again for the current page without changing the selection or
            // any IsSelected flags.
            SelectionChanged?.Invoke(SelectedPageVM);
        }
    }
}
