/*
 * Places an SWSubjectTool element on the page as an image item. SetSource treats the element as an
 * SWImage and writes its stored path, original path, file name and bitmap. Both mirror methods
 * clone the item as an ImageItem and write a mirrored copy of the image file into the temp folder.
 * They copy this item's position and size onto the clone, add it to the page, then set its
 * rotation and apply a mirror offset.
 */
#region using
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using static BribeRex.Common.ServiceRegistry;
using TalmeRen.Enumerates;
using TalmeRen.Utilities;
using TalmeRen.History;
using TalmeRen.Extension.Enums;
using TalmeRen.Entity.Elements;
using TalmeRen.Entity.GlobalVariables;
using TalmeRen.Entity.Elements.Subject;
using TalmeRen.Entity.Elements.Media;
#endregion
namespace BribeRex.Designer.DesignerItems
{
    /// <summary>
    /// 学科图像容器
    /// </summary>
    public partial class SubjectPicItem : DesignerItem
    {
        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="swSubject"></param>
        public SubjectPicItem(SWSubjectTool swSubject)
        {
            InitializeComponent();
            SwElement = swSubject;
            SetBinding();
        }
        #endregion


        /// <summary>
        ///     获取默认大小
        /// </summary>
        public override Size GetDefaultSize()
        {
            // The start size is fixed at 300 by 300, so the scale-down branch does not run. Had it
            // been 800 by 400, ratio would be 600 / 800 = 0.75, giving 600 by 300 while keeping
            // the aspect.
            Size size = new Size(300.0, 300.0);
            double maxWidth = 600;
            if (size.Width > maxWidth || size.Height > maxWidth)
            {
                double ratio = maxWidth / Math.Max(size.Width, size.Height);
                size.Width *= ratio;
                size.Height *= ratio;
            }
            return size;
        }

        /// <summary>
        /// 设置图像数据
        /// </summary>
        /// <param name="originalPath"></param>
        /// <param name="path"></param>
        /// <param name="imageSource"></param>
        public void SetSource(string originalPath, string path, System.Windows.Media.Imaging.BitmapSource imageSource)
        {
            SWImage swImage = this.SwElement as SWImage;
            swImage.StrPath = path;
            swImage.StrOriginalPath = originalPath;
            // The file name comes from the original path, not from the stored path.
            swImage.StrFileName = Path.GetFileName(originalPath);
            swImage.ImageSource = imageSource;
        }

        /// <summary>
        /// 设置数据绑定
        /// </summary>        
        public override void SetBinding()
        {
            base.SetBinding();
        }

        /// <summary>
        /// 水平镜像
        /// </summary>
        /// <returns></returns>
        public override DesignerItem MirrorHorizontal()
        {
            // 克隆图片元素
            ImageItem item = GetMirrorImageItem();
            // The clone is added to the page before its rotation and offset are set.
            Common.ServiceRegistry.DesignerPage.AddDesignerItem(item);
            // 修改旋转度
            (item.SwElement as SWImage).DblRotate = -this.SwElement.DblRotate;
            SetMirrorHorizontalOffset(item);
            return item;
        }

        /// <summary>
        /// 垂直镜像
        /// </summary>
        /// <returns></returns>
        public override DesignerItem MirrorVertically()
        {
            // 克隆图片元素
            ImageItem item = GetMirrorImageItem();
            Common.ServiceRegistry.DesignerPage.AddDesignerItem(item);
            // 修改旋转度
            (item.SwElement as SWImage).DblRotate = 180 - this.SwElement.DblRotate;
            SetMirrorVerticallyOffset(item);
            return item;
        }

        #region 私有方法

        /// <summary>
        /// 获取镜像的图片元素
        /// </summary>
        /// <returns></returns>
        private ImageItem GetMirrorImageItem()
        {
            // The clone is reused as the mirrored item and keeps the copied data until its image
            // and geometry are replaced below.
            ImageItem item = Clone() as ImageItem;
            SWImage swImage = item.SwElement as SWImage;
            // 镜像处理
            string destPath = ImageHelper.Instance.Mirror(swImage.StrPath, SWAppPath.TempFilesPath);
            // The clone's image is pointed at the mirrored file in the temp folder.
            DesignerVM.ChangeImageSource(item, destPath);
            // Position and size are copied from this item, so the mirror starts exactly on top of
            // the original until the mirror offset moves it.
            swImage.DblX = this.SwElement.DblX;
            swImage.DblY = this.SwElement.DblY;
            swImage.DblWidth = this.SwElement.DblWidth;
            swImage.DblHeight = this.SwElement.DblHeight;
            return item;
        }

        #endregion
    }
}
