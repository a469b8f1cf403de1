/*
 * Holds a text element's content as the string StrDocument, together with its original size,
 * vertical alignment and a list of images kept outside the document. The constructor marks the
 * element as self-built text and starts an empty image list. Clone copies each image, so the
 * copy's list is its own.
 */
using Microsoft.Practices.Prism.ViewModel;
using TalmeRen.Enumerates;
using System.Collections.Generic;
using System.Windows;
using System.Xml.Serialization;

namespace TalmeRen.Entity.Elements.Text
{
    public class SWText : SWMaskableElement
    {
        private string strDocument;
        private Size originalSize;

        public SWText()
            : base()
        {
            this.SwElementType = SWElementType.Text;
            this.SwItemOrigin = SWItemOrigin.SelfBuilt;
            this.StrTypeName = "文本";
            this.SwTextUnEmbedImages = new List<SWTextImage>();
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
        /// OriginalSize raises no change notification, and neither does ContentVerticalAlignment,
        /// unlike StrDocument.
        /// </summary>
        public Size OriginalSize
        {
            get { return originalSize; }
            set
            {
                originalSize = value;
            }
        }

        /// <summary>
        /// 整个文本框内容垂直方向的对其方式
        /// </summary>
        public VerticalAlignment ContentVerticalAlignment { get; set; }

        /// <summary>
        /// 非Embed的Image，用于从XML加载结束之后再加载
        /// </summary>
        public List<SWTextImage> SwTextUnEmbedImages { get; set; }
     



        public override SWElement Clone(bool newID = true)
        {
            var result = this.MemberwiseClone() as SWText;
            // The new ID is applied before the image list is rebuilt. Each image is copied with
            // SWTextImage.Clone, so it keeps its ImageId.
            result.SetANewID(newID);
            List<SWTextImage> lstSwTextImage = new List<SWTextImage>();
            // Expects SwTextUnEmbedImages to be non-null. The constructor ensures this unless the
            // list is later set to null.
            foreach (SWTextImage s in SwTextUnEmbedImages)
            {
                lstSwTextImage.Add(s.Clone());
            }
            result.SwTextUnEmbedImages = lstSwTextImage;
            return result;
        }

      
    }
}
