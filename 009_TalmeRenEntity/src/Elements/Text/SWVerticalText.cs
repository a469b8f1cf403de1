/*
 * A vertical text element with a document string, a right-to-left flag, and character and line
 * spacing. Only the document and the direction raise change notifications.
 */
using Microsoft.Practices.Prism.ViewModel;
using TalmeRen.Enumerates;

namespace TalmeRen.Entity.Elements.Text
{
    public class SWVerticalText : SWMaskableElement
    {
        private string strDocument;
        private bool isRightToLeft;

        public SWVerticalText()
            : base()
        {
            // Marks itself as VerticalText and self-built, and gives itself its own type name.
            this.SwElementType = SWElementType.VerticalText;
            this.SwItemOrigin = SWItemOrigin.SelfBuilt;
            this.StrTypeName = "特殊文本";
        }

        public string StrDocument
        {
            get { return strDocument; }
            set
            {
                strDocument = value;
                RaisePropertyChanged("StrDocument");
            }
        }

        /// <summary>
        /// 从右至左
        /// </summary>
        public bool IsRightToLeft
        {
            get { return isRightToLeft; }
            set
            {
                isRightToLeft = value;
                RaisePropertyChanged("IsRightToLeft");
            }
        }

        /// <summary>
        /// 字符间距
        /// </summary>
        public double CharSpace { get; set; }

        /// <summary>
        /// 行间距
        /// </summary>
        public double LineSpace { get; set; }

        public override SWElement Clone(bool newID = true)
        {
            // The fields added here are a string, a bool and two doubles, so the member copy needs
            // nothing beyond a new ID.
            var result = this.MemberwiseClone() as SWVerticalText;
            result.SetANewID(newID);
            return result;
        }
    }
}
