/*
 * Display and editing settings shared by the formula view. Each setter stores its value and raises
 * PropertyChanged with the property's name, even when the value is unchanged, so listeners such as
 * the cursor redraw on every assignment.
 */
using System.ComponentModel;
using System.Windows.Media;

namespace TalmeRen.FormulaEditor.Model
{
    /// <summary>
    /// 公式上下文（属性）
    /// </summary>
    public class FormulaContext : INotifyPropertyChanged
    {
        #region 属性字段
        /// <summary>
        /// Read by the cursor before each redraw; when false, the caret is hidden instead of shown.
        /// </summary>
        private bool _isEditable = true;//是否允许编辑公式
        private bool _isEmptyFrameVisible = false;//是否显示空框
        private double _symbolOffset = 8;
        private double _symbolThickness = 1;
        private double _defaultFontSize = 48;
        /// <summary>
        /// Starts as the stock black WPF brush. The cursor copies this brush into its caret
        /// whenever any property of this context changes.
        /// </summary>
        private Brush _foreground = Brushes.Black;
        #endregion

        #region 属性
        /// <summary>
        /// 是否允许编辑
        /// </summary>
        public bool IsEditable
        {
            get { return this._isEditable; }
            set
            {
                this._isEditable = value;
                this.OnPropertyChanged("IsEditable");
            }
        }
        /// <summary>
        /// 是否显示空框
        /// </summary>
        public bool IsEmptyFrameVisible
        {
            get { return this._isEmptyFrameVisible; }
            set
            {
                this._isEmptyFrameVisible = value;
                this.OnPropertyChanged("IsEmptyFrameVisible");
            }
        }
        /// <summary>
        /// 运算符间距
        /// </summary>
        public double SymbolOffset
        {
            get { return this._symbolOffset; }
            set
            {
                this._symbolOffset = value;
                this.OnPropertyChanged("SymbolOffset");
            }
        }
        /// <summary>
        /// 比例含量
        /// </summary>
        public double SymbolThickness
        {
            get { return this._symbolThickness; }
            set
            {
                this._symbolThickness = value;
                this.OnPropertyChanged("SymbolThickness");
            }
        }
        /// <summary>
        /// 默认字体大小
        /// </summary>
        public double DefaultFontSize
        {
            get { return this._defaultFontSize; }
            set
            {
                this._defaultFontSize = value;
                this.OnPropertyChanged("DefaultFontSize");
            }
        }
        /// <summary>
        /// 默认字体颜色
        /// </summary>
        public Brush Foreground
        {
            get { return this._foreground; }
            set
            {
                this._foreground = value;
                this.OnPropertyChanged("Foreground");
            }
        }
        #endregion

        #region 事件
        /// <summary>
        /// Subscribers receive the sender and the changed property's name. The cursor subscribes by
        /// removing its handler before adding it.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The null-conditional call makes raising with no subscribers a no-op. The name passed
        /// must match the property name exactly for WPF bindings to react.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
