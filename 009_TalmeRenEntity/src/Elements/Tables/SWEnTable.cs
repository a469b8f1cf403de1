/*
 * Four-line-grid element holding letter content, a font name and a foreground brush. The font and
 * brush setters ignore unchanged values, and Clone is a memberwise copy passed the newID flag.
 */
using System.Windows.Media;

using TalmeRen.Entity.Table;


using TalmeRen.Enumerates;

namespace TalmeRen.Entity.Elements.Tables
{
    /// <summary>
    /// SWEnTable
    /// </summary>
    public class SWEnTable : SWElement
    {
        private string fontFamily;
        private string strContent;

        /// <summary>
        /// This initializer gives each instance its own black SolidColorBrush.
        /// </summary>
        private SolidColorBrush foreground = new SolidColorBrush(Colors.Black);

        public SWEnTable()
        {
            StrTypeName = "四线格";
        }

        /// <summary>
        /// 默认字体
        /// </summary>
        public string EnTableFontFamily
        {
            get { return this.fontFamily; }
            set
            {
                if (this.fontFamily == value)
                {
                    return;
                }
                this.fontFamily = value;
                this.RaisePropertyChanged(() => this.EnTableFontFamily);
            }
        }
        public SolidColorBrush EnTableForeground
        {
            get { return this.foreground; }
            set
            {
                // Brushes compare by reference, so a different brush of the same colour still
                // counts as a change and notifies.
                if (this.foreground == value)
                {
                    return;
                }
                this.foreground = value;
                this.RaisePropertyChanged(() => this.EnTableForeground);
            }
        }

        /// <summary>
        /// 字母内容
        /// </summary>
        public string StrContent
        {
            get { return strContent; }
            set
            {
                strContent = value;
                RaisePropertyChanged("StrContent");
            }
        }

        /// <summary>
        /// Clone
        /// </summary>
        public override SWElement Clone(bool newID = true)
        {
            // The copy shares this table's foreground brush instance with the source.
            var result = MemberwiseClone() as SWEnTable;
            result.SetANewID(newID);
            return result;
            

        }


    }
}
