namespace TalmeRen.UserControls.OptionViews.Interface
{
    /// <summary>
    /// 元素属性选项视图：默认值、值改变事件与历史记录事件的挂接
    /// </summary>
    public interface IOptionViewMethod : IOptionView
    {
        void SetDefaultValue();

        void AddValueChangeEvent();

        /// <summary>
        /// Counterpart of AddValueChangeEvent; detaches the handlers that method attached.
        /// </summary>
        void RemoveValueChangeEvent();

        void AddHistoryChangeEvent();
    }
}
