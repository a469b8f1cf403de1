/*
 * Question element that keeps the question text, choice flag, options, analysis, answer and kind
 * as public fields. Answer visibility, font size and font index are properties that notify on
 * change. A font-size table maps sizes to larger sizes, and reading it lazily records the table's
 * first and last mapped values.
 */
using System.Collections.Generic;
using System.Linq;

using Newtonsoft.Json;
using TalmeRen.Enumerates;

namespace TalmeRen.Entity.Elements.Extension
{
    // 扩展：试题
    public class SWQuestion : SWElement
    {
        //题目
        public string question;

        //选择
        public bool choice;

        //选项
        public string options;

        //解析
        public string analysis;

        //答案
        public string answer;

        //显示答案
        private bool showAnswer = false;
        public bool ShowAnswer
        {
            get { return showAnswer; }

            set
            {
                this.showAnswer = value;
                RaisePropertyChanged("ShowAnswer");

            }
        }

        //试题-选择、答题、口述
        public string type;

        //试题字号对应数组
        private Dictionary<double, double> fontSizeCollection =
            new Dictionary<double, double>()
            {
                { 16,24},{20, 30 }, { 24, 36 },{36,54},{40, 60 }, { 48, 72 },{56,84},{64, 96 },{72, 108 },{80, 120 },{100,150 }
            };

        private double _maxFontSize;

        private double _minFontSize;

        /// <summary>
        /// The table is not serialized, so a question loaded from JSON starts with the default
        /// table.
        /// </summary>
        [JsonIgnore]
        public Dictionary<double, double> FontSizeCollection
        {
            get
            {
                // Zero marks a bound that has not been read yet; the values are taken in the
                // dictionary's enumeration order. With the default table, where each value is 1.5
                // times its key, the maximum is 150 and the minimum is 24. An empty table yields 0
                // again, so the lookup repeats on every get. Once a bound is non-zero, it is kept
                // even after a new table is assigned.
                if (this._maxFontSize == default(double))
                {
                    this._maxFontSize = this.fontSizeCollection.LastOrDefault().Value;
                }
                if (this._minFontSize == default(double))
                {
                    this._minFontSize = this.fontSizeCollection.FirstOrDefault().Value;
                }
                return this.fontSizeCollection;
            }

            set
            {
                // This is a reference comparison: assigning the same dictionary instance raises
                // nothing, while a different dictionary with equal contents still notifies.
                if (this.fontSizeCollection == value)
                {
                    return;
                }
                this.fontSizeCollection = value;
                this.RaisePropertyChanged(() => this.FontSizeCollection);
            }
        }

        //试题字号
       
        private double fontSize = 24;
        public double FontSize
        {
            get { return fontSize; }
            set
            {
                if (fontSize != value)
                {
                    fontSize = value;
                    RaisePropertyChanged("FontSize");

                }
            }
        }

        private int fontIndex;
        public int FontIndex
        {
            get { return fontIndex; }
            set
            {
                if (fontIndex != value)
                {
                    fontIndex = value;
                    RaisePropertyChanged("FontIndex");

                }
            }
        }

        public SWQuestion()
        {
            SwElementType = SWElementType.Question;
            StrTypeName = "试题";
        }
    }
}
