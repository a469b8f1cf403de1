/*
 * One table cell with a background brush, a custom-colour flag, a row and column position, spans,
 * XML content and a vertical alignment. The change-checked setters notify only when the value
 * really changes. Clone is a memberwise copy handed the newID flag.
 */
using System.Xml.Serialization;

using TalmeRen.Entity.Elements;
using System.Windows;
using System.Windows.Media;

using TalmeRen.Enumerates;

namespace TalmeRen.Entity.Elements.Tables
{
    public class SWTableCell : SWShadableElement
    {
        /// <summary>
        /// The default is the shared Brushes.White instance, which WPF keeps frozen, so it cannot
        /// be modified in place.
        /// </summary>
        private Brush background = Brushes.White;

        public bool IsCustomColor { get; set; }

        public Brush Background
        {
            get { return this.background; }
            set
            {
                if (this.background == value)
                {
                    return;
                }
                this.background = value;
                this.RaisePropertyChanged(() => this.Background);
            }
        }

        private int rowNo;

        public int RowNo
        {
            get { return this.rowNo; }
            set
            {
                if (this.rowNo == value)
                {
                    return;
                }
                this.rowNo = value;
                this.RaisePropertyChanged(() => this.RowNo);
            }
        }

        private int columnNo;

        public int ColumnNo
        {
            get { return this.columnNo; }
            set
            {
                if (this.columnNo == value)
                {
                    return;
                }
                this.columnNo = value;
                this.RaisePropertyChanged(() => this.ColumnNo);
            }
        }


        /// <summary>
        /// Spans default to 1, meaning a single cell, and values are stored without range checks.
        /// </summary>
        private int rowSpan = 1;

        public int RowSpan
        {
            get { return this.rowSpan; }
            set
            {
                if (this.rowSpan == value)
                {
                    return;
                }
                this.rowSpan = value;
                this.RaisePropertyChanged(() => this.RowSpan);
            }
        }

        private int columnSpan = 1;

        public int ColumnSpan
        {
            get { return this.columnSpan; }
            set
            {
                if (this.columnSpan == value)
                {
                    return;
                }
                this.columnSpan = value;
                this.RaisePropertyChanged(() => this.ColumnSpan);
            }
        }

        private string xmlContent;

        public string XmlContent
        {
            get { return this.xmlContent; }
            set
            {
                // The cell's XML content is compared by string value, so the same text assigned
                // again raises nothing.
                if (this.xmlContent == value)
                {
                    return;
                }
                this.xmlContent = value;
                this.RaisePropertyChanged(() => this.XmlContent);
            }
        }


        /// <summary>
        /// This property does not notify. An unset value is VerticalAlignment.Top, the enum's zero
        /// value.
        /// </summary>
        public VerticalAlignment ContentVerticalAlign { get; set; }

        public override SWElement Clone(bool newID = true)
        {
            // The result is typed as SWElement, but its runtime type stays SWTableCell, so callers
            // can cast back. The copy shares the Background brush with the source.
            var result = MemberwiseClone() as SWElement;
            result.SetANewID(newID);
            return result;
        }
    }
}
