/*
 * Holds three path strings for one answer slot: the normal image under "image" and the right and
 * wrong variants under "right" and "wrong". Each setter assigns its field and raises
 * PropertyChanged with its own property name, so a binding sees a swapped path at once. Paths are
 * stored as given; nothing here checks that they are non-empty or that the files exist.
 */
using Newtonsoft.Json;

using Microsoft.Practices.Prism.ViewModel;

namespace TalmeRen.Entity.Game.Choice
{
    [JsonObject]
    public class SWChoiceOptionImage : NotificationObject
    {
        #region 构造函数

        public SWChoiceOptionImage()
        { }

        #endregion

        #region 公共属性

        /// <summary>
        /// 图片路径
        /// </summary>
        [JsonProperty(PropertyName = "image")]
        public string StrImagePath 
        {
            get
            {
                return img;
            }
            set
            {
                img = value;

                // This is raised even when the new path equals the old one.
                RaisePropertyChanged("StrImagePath");
            }
        }

        /// <summary>
        /// 对
        /// </summary>
        [JsonProperty(PropertyName = "right")]
        public string StrRightPath 
        {
            get
            {
                return right;
            }
            set
            {
                right = value;

                RaisePropertyChanged("StrRightPath");
            }
        }

        /// <summary>
        /// 错
        /// </summary>
        [JsonProperty(PropertyName = "wrong")]
        public string StrWrongPath 
        {
            get
            {
                return wrong;
            }
            set
            {
                wrong = value;

                RaisePropertyChanged("StrWrongPath");
            }
        }

        #endregion

        #region 私有属性

        private string img;
        private string right;
        private string wrong;

        #endregion
    }
}
