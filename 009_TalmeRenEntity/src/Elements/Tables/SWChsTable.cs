/*
 * Chinese-character table element with a grid size, a default font and colour, and an observable
 * list of character records. Each record holds pinyin, stroke, radical and explanation strings.
 * Setters store the value and then call RaisePropertyChanged, and FontFamily and Foreground skip
 * unchanged values. Clone builds a new list filled with per-record copies, so the copied table and
 * the source share neither the list nor any record.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media;

using Microsoft.Practices.Prism.ViewModel;

using TalmeRen.Entity.Table;
using TalmeRen.Enumerates;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;



namespace TalmeRen.Entity.Elements.Tables
{
    /// <summary>
    /// SWChsTable
    /// </summary>
    public class SWChsTable : SWElement
    {
        private string fontFamily;
        /// <summary>
        /// The grid starts at one column by one row. The IntColumn and IntRow setters store any
        /// int, zero and negative values included, without a check.
        /// </summary>
        private int intColumn =1;
        private int intRow =1;

        private ObservableCollection<SWChsCharacter> lstChsCharacter;

        private Color foreground = Colors.Black;

        public SWChsTable()
        {

            // Assigning through the setter raises a notification while the object is still being
            // constructed, and the list is non-null from the start.
            LstChsCharacter = new ObservableCollection<SWChsCharacter>();


            StrTypeName = "汉字";

        }

        /// <summary>
        /// 默认字体
        /// </summary>
        public string FontFamily
        {
            get { return fontFamily; }
            set
            {
                // Strings compare by value, so assigning the same font name again, null after null
                // included, is ignored.
                if (this.fontFamily == value)
                {
                    return;
                }
                this.fontFamily = value;
                this.RaisePropertyChanged(() => this.FontFamily);
            }
        }
        public Color Foreground
        {
            get { return foreground; }
            set
            {
                // Color is a struct, so this compares colour values rather than references.
                if (this.foreground == value)
                {
                    return;
                }
                this.foreground = value;
                this.RaisePropertyChanged(() => this.Foreground);
            }
        }



        //汉语故事表格行/列数
        public int IntColumn
        {
            get { return intColumn; }
            set
            {
                intColumn = value;
                RaisePropertyChanged("IntColumn");

            }
        }

        public int IntRow
        {
            get { return intRow; }
            set
            {
                intRow = value;
                RaisePropertyChanged("IntRow");

            }
        }

        /// <summary>
        /// 对象集合
        /// </summary>
        public ObservableCollection<SWChsCharacter> LstChsCharacter
        {
            get { return lstChsCharacter; }
            set
            {
                lstChsCharacter = value;
                RaisePropertyChanged("LstChsCharacter");
            }
        }

        /// <summary>
        /// Clone 深克隆
        /// </summary>
        public override SWElement Clone(bool newID = true)
        {
            // The shallow copy still points at this table's list, so a new list is created before
            // records are added. Without it, the copies would be added to the source's own
            // collection.
            var result = MemberwiseClone() as SWChsTable;
            if (result != null)
            {
                result.LstChsCharacter = new ObservableCollection<SWChsCharacter>();
                // Order is kept, and each record is copied through SWChsCharacter.Clone. The loop
                // throws if LstChsCharacter or any record in it is null.
                foreach (var chsCharacter in this.LstChsCharacter)
                {
                    result.LstChsCharacter.Add(chsCharacter.Clone());
                }

                result.SetANewID(newID);
            }
            return result;


        }


    }














    /// <summary>
    /// SWChsCharacter
    /// </summary>
    public class SWChsCharacter : NotificationObject
    {
        /// <summary>
        /// All character data is stored as strings, stroke counts included, so this class parses no
        /// numbers.
        /// </summary>
        private string strPinyin;
        private string strCharacter;
        private string strFivePen;
        private string strRadical;
        private string strStrokeCount;
        private string strNoRadicalStrokeCount;
        private string strPinYinList;
        private string strSimple;
        private string strDetailed;

        /// <summary>
        /// 拼音
        /// </summary>
        public string StrPinyin
        {
            get { return strPinyin; }
            set
            {
                // Every setter notifies, even when the value is unchanged, unlike the table's
                // FontFamily and Foreground.
                strPinyin = value;
                RaisePropertyChanged("StrPinyin");
            }
        }

        /// <summary>
        /// 汉字
        /// </summary>
        public string StrCharacter
        {
            get { return strCharacter; }
            set
            {
                strCharacter = value;
                RaisePropertyChanged("StrCharacter");
            }
        }

        /// <summary>
        /// 五笔
        /// </summary>
        public string StrFivePen
        {
            get { return strFivePen; }

            set
            {
                strFivePen = value;
                RaisePropertyChanged("StrFivePen");
            }
        }
        /// <summary>
        /// 部首
        /// </summary>
        public string StrRadical
        {
            get { return strRadical; }

            set
            {
                strRadical = value;
                RaisePropertyChanged("StrRadical");
            }
        }

        /// <summary>
        /// 笔顺数
        /// </summary>
        public string StrStrokeCount
        {
            get { return strStrokeCount; }

            set
            {
                strStrokeCount = value;
                RaisePropertyChanged("StrStrokeCount");
            }
        }

        /// <summary>
        /// 非部首笔顺数
        /// </summary>
        public string StrNoRadicalStrokeCount
        {
            get { return strNoRadicalStrokeCount; }
            set
            {
                strNoRadicalStrokeCount = value;
                RaisePropertyChanged("StrNoRadicalStrokeCount");
            }
        }

        /// <summary>
        ///多音字列表
        /// </summary>
        public string StrPinYinList
        {
            get { return strPinYinList; }
            set
            {
                strPinYinList = value;
                RaisePropertyChanged("StrPinYinList");
            }
        }

        /// <summary>
        ///简释
        /// </summary>
        public string StrSimple
        {
            get { return strSimple; }
            set
            {
                strSimple = value;
                RaisePropertyChanged("StrSimple");
            }
        }

        /// <summary>
        /// 复杂解释
        /// </summary>
        public string StrDetailed
        {
            get { return strDetailed; }
            set
            {
                strDetailed = value;
                RaisePropertyChanged("StrDetailed");
            }
        }
        /// <summary>
        /// Every field is a string, so the copy's text can be changed without touching the source
        /// record.
        /// </summary>
        public SWChsCharacter Clone()
        {
            return this.MemberwiseClone() as SWChsCharacter;
        }
    }

   

}
