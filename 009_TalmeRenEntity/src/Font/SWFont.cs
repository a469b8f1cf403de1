/*
 * Describes fonts in two ways. FontFormat is a plain settings bag whose brush properties are left
 * out of JSON. SWFont is an observable variant that keeps family, background and foreground as
 * strings for binding. The two types share no code, and nothing here converts one into the other,
 * so a caller that needs both must copy the values across.
 */
using Microsoft.Practices.Prism.ViewModel;
using TalmeRen.Enumerates;
using System.Windows.Media;

namespace TalmeRen.Entity.Font
{
    public class FontFormat
    {
        /// <summary>
        /// 艺术字样式类型
        /// </summary>
        public SWArtStyle ArtStyle { get; set; }
        /// <summary>
        /// 字体
        /// </summary>
        public FontFamily FontFamily { get; set; }
        /// <summary>
        /// 字体大小
        /// </summary>
        public double FontSize { get; set; }
        /// <summary>
        /// 文本区域颜色
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public SolidColorBrush Foreground { get; set; }
        /// <summary>
        /// 背景颜色
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public SolidColorBrush Background { get; set; }

        /// <summary>
        /// Foreground and Background are JsonIgnore, so a FontFormat read back from JSON has null
        /// brushes, while these style flags and alignments round-trip.
        /// </summary>
        public bool IsBold { get; set; }
        public bool IsItalic { get; set; }
        public bool IsUnderLine { get; set; }
        public System.Windows.TextAlignment SwTextAlignment { get; set; }
        public System.Windows.BaselineAlignment BaselineAlignment { get; set; }
        
    }

    public class SWFont : NotificationObject
    {
        private string strFontFamily;

        /// <summary>
        /// Every setter in SWFont stores the value and raises PropertyChanged even when the value
        /// is unchanged, so bindings are notified on each assignment.
        /// </summary>
        public string StrFontFamily
        {
            get { return strFontFamily; }
            set
            {
                strFontFamily = value;
                RaisePropertyChanged("StrFontFamily");
            }
        }
        private int intFontSize;

        /// <summary>
        /// IntFontSize is an int, unlike FontFormat.FontSize, which is a double. Copying a size
        /// across with a cast truncates it, so 12.5 becomes 12.
        /// </summary>
        public int IntFontSize
        {
            get { return intFontSize; }
            set
            {
                intFontSize = value;
                RaisePropertyChanged("IntFontSize");
            }
        }

        private string strBackground;

        public string StrBackground
        {
            get { return strBackground; }
            set
            {
                strBackground = value;
                RaisePropertyChanged("StrBackground");
            }
        }

        private string strForeground;

        public string StrForeground
        {
            get { return strForeground; }
            set
            {
                strForeground = value;
                RaisePropertyChanged("StrForeground");
            }
        }

        /// <summary>
        /// This Color is kept apart from StrForeground. Setting one does not change the other, so a
        /// caller must keep the two in step.
        /// </summary>
        private Color _foreground;

        public Color Foreground
        {
            get { return _foreground; }
            set
            {
                _foreground = value;
                RaisePropertyChanged("Foreground");
            }
        }

        private bool isBold;

        public bool IsBold
        {
            get { return isBold; }
            set
            {
                isBold = value;
                RaisePropertyChanged("IsBold");
            }
        }

        private bool isItalic;

        public bool IsItalic
        {
            get { return isItalic; }
            set
            {
                isItalic = value;
                RaisePropertyChanged("IsItalic");
            }
        }

        private bool isUnderLine;

        public bool IsUnderLine
        {
            get { return isUnderLine; }
            set
            {
                isUnderLine = value;
                RaisePropertyChanged("IsUnderLine");
            }
        }

        /// <summary>
        /// The word-art setting here is typed SWWordArtType, while FontFormat uses SWArtStyle;
        /// these are distinct enum types.
        /// </summary>
        private SWWordArtType swWordArtType;

        public SWWordArtType SwWordArtType
        {
            get { return swWordArtType; }
            set {
                swWordArtType = value;
                RaisePropertyChanged("SwWordArtType");
            }
        }

        private System.Windows.TextAlignment  textAlignment;

        public System.Windows.TextAlignment  TextAlignment
        {
            get { return textAlignment; }
            set { textAlignment = value; RaisePropertyChanged("TextAlignment"); }
        }

    }
}
