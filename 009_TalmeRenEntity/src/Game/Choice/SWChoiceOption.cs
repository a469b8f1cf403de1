/*
 * Holds the answer art for one choice question. An SWChoiceOptionInfo carries sizing and the click
 * area, and four SWChoiceOptionImage slots are read from the keys "a" to "d". Each setter stores
 * the value and then raises PropertyChanged through Prism's NotificationObject, so bound views
 * refresh when a slot is replaced. The constructor creates nothing, so every slot stays null until
 * JSON or a caller fills it.
 */
using System.Windows;

using Newtonsoft.Json;

using Microsoft.Practices.Prism.ViewModel;

namespace TalmeRen.Entity.Game.Choice
{
    /// <summary>
    /// With Json.NET's default opt-out mode every public property is serialized. The PropertyName
    /// strings below set the JSON keys, so renaming a C# property keeps the file format but editing
    /// a PropertyName does not.
    /// </summary>
    [JsonObject]
    public class SWChoiceOption : NotificationObject
    {
        #region 构造函数

        public SWChoiceOption()
        { }

        #endregion

        #region 公共属性

        /// <summary>
        /// 小图片
        /// </summary>
        [JsonProperty(PropertyName = "imginfo")]
        public SWChoiceOptionInfo AnswerImageInfo
        {
            get
            {
                return imginfo;
            }
            set
            {
                imginfo = value;

                // This string must match the property name exactly, or bindings go stale. No
                // equality check runs first, so assigning the same object still raises the event.
                RaisePropertyChanged("AnswerImageInfo");
            }
        }

        [JsonProperty(PropertyName = "a")]
        public SWChoiceOptionImage AnswerA
        {
            get
            {
                return a;
            }
            set
            {
                a = value;

                RaisePropertyChanged("AnswerA");
            }
        }

        [JsonProperty(PropertyName = "b")]
        public SWChoiceOptionImage AnswerB
        {
            get
            {
                return b;
            }
            set
            {
                b = value;

                RaisePropertyChanged("AnswerB");
            }
        }

        [JsonProperty(PropertyName = "c")]
        public SWChoiceOptionImage AnswerC
        {
            get
            {
                return c;
            }
            set
            {
                c = value;

                RaisePropertyChanged("AnswerC");
            }
        }

        [JsonProperty(PropertyName = "d")]
        public SWChoiceOptionImage AnswerD
        {
            get
            {
                return d;
            }
            set
            {
                d = value;

                RaisePropertyChanged("AnswerD");
            }
        }

        #endregion

        #region 私有属性

        private SWChoiceOptionInfo imginfo;

        private SWChoiceOptionImage a;
        private SWChoiceOptionImage b;
        private SWChoiceOptionImage c;
        private SWChoiceOptionImage d;

        #endregion
    }
}
