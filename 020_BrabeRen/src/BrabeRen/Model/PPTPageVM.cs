/*
 * Page model for one slide image taken from a presentation, adding bindable ImagePath and TestNum
 * and a plain NormalPath to PageVM.
 */
using BribeRex.ViewModels.Page;

namespace BrabeRen.Model
{
    /*
     * ppt提取出来的页面数据实体模型
     */
    public class PPTPageVM : PageVM
    {
        /// <summary>
        /// Defaults to a 1920x1080 page.
        /// </summary>
        public PPTPageVM()
            : base(1920, 1080)
        {
        }

        public PPTPageVM(int width, int height) : base(width, height)
        {
        }

        private string imagepath = null;
        private string normalPath = null;

        private int testnum = 1;//用来判断是否是重置页面，n次刷新

        public int TestNum
        {
            get { return testnum; }
            set { testnum = value; RaisePropertyChanged("TestNum"); }
        }
        public string ImagePath
        {
            get
            {
                return imagepath;
            }
            set
            {
                imagepath = value;
                RaisePropertyChanged("ImagePath");
            }
        }
        /// <summary>
        /// Set without a change notification; when it is null, QrCodeHelper calls
        /// ConvertDirectPPTPage and then reads it again.
        /// </summary>
        public string NormalPath
        {
            get
            {
                return normalPath;
            }
            set
            {
                normalPath = value;
            }
        }
    }
}
