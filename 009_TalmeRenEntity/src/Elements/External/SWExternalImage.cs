/*
 * Image element derived from SWImage that adds a config id and an application name. Both are plain
 * properties without notifications, and the constructor sets the element's own type and name.
 */
using TalmeRen.Entity.Elements.Media;
using TalmeRen.Enumerates;

namespace TalmeRen.Entity.Elements.External
{
    /// <summary>
    /// SWExternalImage
    /// </summary>
    public class SWExternalImage : SWImage
    {
        private string strConfigID;

        private string strAppName;


        /// <summary>
        /// image config id
        /// </summary>
        public string StrImgConfigID
        {
            get { return strConfigID; }
            set { strConfigID = value; }
        }


        public string StrAppName
        {
            get { return strAppName; }

            set { strAppName = value; }
        }

        public SWExternalImage()
        {
            this.SwElementType = SWElementType.ExternalImage;
            this.StrTypeName = "图形";
        }

        /// <summary>
        /// create object clone of built-in image
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // Returns object rather than SWElement, and calls SetANewID with no argument, unlike
            // the Clone methods that take a newID flag.
            var result = MemberwiseClone() as SWExternalImage;
            result.SetANewID();
            return result;
        }
    }
}
