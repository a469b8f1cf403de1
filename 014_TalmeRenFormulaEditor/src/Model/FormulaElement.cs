/*
 * Formula entry built on Prism's NotificationObject, which raises change notifications for
 * BitmapPath and Content only. The other properties are plain auto-properties, and each instance
 * gets a fresh Guid as its ID when created.
 */
using Microsoft.Practices.Prism.ViewModel;
using System;
using System.Windows.Media;

namespace TalmeRen.FormulaEditor.Model
{
    public class FormulaElement : NotificationObject
    {
        private string bitmapPath;
        private string content;

        public string BitmapPath
        {
            get { return this.bitmapPath; }
            set
            {
                this.bitmapPath = value;
                this.RaisePropertyChanged("BitmapPath");
            }
        }

        public Brush FormulaColor { get; set; }

        public Guid ID { get; set; }

        public string Content
        {
            get { return this.content; }
            set
            {
                this.content = value;
                this.RaisePropertyChanged("Content");
            }
        }

        public int Index { get; set; }

        public BaseModel Symbol { get; set; }

        public string StrSymbol { get; set; }

        public FormulaElement()
        {
            this.ID = Guid.NewGuid();
        }

        /// <summary>
        /// Copies content, bitmap path and colour through the backing fields, so no change
        /// notification is raised. ID, Index, Symbol and StrSymbol keep their own values.
        /// </summary>
        public void SetNew(FormulaElement element)
        {
            this.content = element.content;
            this.bitmapPath = element.bitmapPath;
            this.FormulaColor = element.FormulaColor;
        }
    }
}
