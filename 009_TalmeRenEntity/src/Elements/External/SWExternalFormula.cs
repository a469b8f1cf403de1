/*
 * Formula element carrying a config id, an application name, a colour brush and the formula text.
 * Its properties only store values and raise no notifications.
 */
using System.Windows.Media;

using TalmeRen.Enumerates;

namespace TalmeRen.Entity.Elements.External
{
    public class SWExternalFormula : SWElement
    {
        private string strConfigID;

        private string strAppName;


        private string formulaContent;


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

        public Brush FormulaColor { get; set; }

        public string FormulaContent
        {
            get { return this.formulaContent; }
            set { this.formulaContent = value; }
        }


        public SWExternalFormula()
        {
            this.SwElementType = SWElementType.Formula;
            this.StrTypeName = "公式";
        }

        /// <summary>
        /// create object clone of formula
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // This Clone takes no newID flag and returns object. SetANewID is called without an
            // argument, and the copy shares the FormulaColor brush with the source.
            var result = MemberwiseClone() as SWExternalFormula;
            result.SetANewID();
            return result;
        }
    }
}
