/*
 * Describes one image brush tile in an editing toolbar: the image's relative path, whether it can
 * be edited, whether the tile is an add button and whether it is hidden. Path joins the relative
 * path to one of two roots, the app domain path for built-in images and the user document path for
 * editable ones, and any change to ImagePath or CanEdit also notifies Path.
 */
using Microsoft.Practices.Prism.ViewModel;
using TalmeRen.Entity.GlobalVariables;

namespace TalmeRen.Entity.ToolBar
{
    /// <summary>
    /// Image画笔编辑工具栏基类
    /// </summary>
    public class ImagePenToolBarBase : NotificationObject
    {
        /// <summary>
        /// Relative folders with a leading backslash, ready to be appended to a root by plain
        /// concatenation.
        /// </summary>
        public const string UserEditTextureImageFolder = "\\TextureImage";
        public const string SysInitTextureImageFolder = "\\Images\\Texture";

        public const string TextureKey = "Texture";
        public const string ImageKey = "Image";

        private string imagePath;
        /// <summary>
        /// 画笔Image文件路径
        /// </summary>
        public string ImagePath
        {
            get { return imagePath; }
            set
            {
                imagePath = value;
                RaisePropertyChanged("ImagePath");
                RaisePropertyChanged("Path");
            }
        }

        /// <summary>
        /// 编辑画笔的全路径
        /// </summary>
        public string Path
        {
            get
            {
                // Plain string concatenation with no separator added: with CanEdit true and
                // ImagePath "\\TextureImage\\a.png", Path is SWAppPath.DocumentUserPath followed
                // by "\\TextureImage\\a.png".
                if (!CanEdit)
                {
                    return SWAppPath.AppDoaminPath + ImagePath;
                }
                else
                {
                    return SWAppPath.DocumentUserPath + ImagePath;
                }
            }
        }

        private bool canEdit=false;
        /// <summary>
        /// 是否可编辑
        /// </summary>
        public bool CanEdit
        {
            get { return canEdit; }
            set { canEdit = value; RaisePropertyChanged("CanEdit"); RaisePropertyChanged("Path"); }
        }

        private bool isAddButton = false;
        /// <summary>
        /// 是否是添加图片
        /// </summary>
        public bool IsAddButton
        {
            get { return isAddButton; }
            set { isAddButton = value; RaisePropertyChanged("IsAddButton"); }
        }

        private bool isHide = false;
        /// <summary>
        /// 是否隐藏
        /// </summary>
        public bool IsHide
        {
            get { return isHide; }
            set { isHide = value; RaisePropertyChanged("IsHide"); }
        }
    }
}
