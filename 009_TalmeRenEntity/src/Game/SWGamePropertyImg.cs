/*
 * Describes one image shown for a game template's properties: the template id and game type it
 * belongs to, an image path, a loaded ImageSource and an index. Setters raise PropertyChanged
 * after assigning, and Clone returns a shallow copy.
 */
using Microsoft.Practices.Prism.ViewModel;
using TalmeRen.Enumerates;
using System.Windows.Media;

namespace TalmeRen.Entity.Game
{
    /// <summary>
    /// 游戏模版属性展示
    /// </summary>
    public class SWGamePropertyImg : NotificationObject
    {
        /// <summary>
        /// 模版ID
        /// </summary>
        private string templateId;
        /// <summary>
        /// 游戏类型
        /// </summary>
        private SWGameType gameType;
        /// <summary>
        /// 图片路径
        /// </summary>
        private string imagePath;

        /// <summary>
        /// The loaded image is held apart from StrImagePath; setting one does not update the other.
        /// </summary>
        private ImageSource imageSource;

        /// <summary>
        /// 属性编辑框索引
        /// </summary>
        private int index;

        /// <summary>
        /// 模版ID
        /// </summary>
        public string StrTemplateId
        {
            get
            {
                return templateId;
            }
            set
            {
                templateId = value;
                this.RaisePropertyChanged("StrTemplateId");
            }
        }
        /// <summary>
        /// 游戏类型
        /// </summary>
        public SWGameType GameType
        {
            get
            {
                return gameType;
            }
            set
            {
                gameType = value;
                this.RaisePropertyChanged("GameType");
            }
        }
        /// <summary>
        /// 图片路径
        /// </summary>
        public string StrImagePath
        {
            get
            {
                return imagePath;
            }
            set
            {
                imagePath = value;
                this.RaisePropertyChanged("StrImagePath");
            }
        }

        /// <summary>
        /// 图片文件
        /// </summary>
        public ImageSource ImageSource
        {
            get
            {
                return imageSource;
            }
            set
            {
                imageSource = value;
                this.RaisePropertyChanged("ImageSource");
            }
        }

        /// <summary>
        /// 序号
        /// </summary>
        public int IntIndex
        {
            // IntIndex is unchecked, so duplicate or negative indexes are stored as given.
            get
            {
                return index;
            }
            set
            {
                index = value;
                this.RaisePropertyChanged("IntIndex");
            }
        }

        /// <summary>
        /// 克隆
        /// </summary>
        /// <returns></returns>
        public SWGamePropertyImg Clone()
        {
            // The copy shares the string and ImageSource references, while the type and index
            // values become its own. Reassigning a property on the copy does not affect the
            // original.
            return this.MemberwiseClone() as SWGamePropertyImg;
        }
    }
}
