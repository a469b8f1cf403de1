using System.ComponentModel;

namespace Brasator.Controls.OptionEditor
{
    /// <summary>
    /// 检查新输入内容并返回检查结果
    /// </summary>
    public enum OptionEditCheckResult
    {
        /// <summary>
        /// Success has an empty description, so no message is shown for valid input.
        /// </summary>
        [Description("")]Success = 0,
        /// <summary>
        /// Each value carries its user message in the Description attribute.
        /// </summary>
        [Description("词组数超出限制")]ItemCountWrong = 1,
        [Description("字符数超出限制")]CharLengthWrong=2,
        [Description("词组数达到最大限制")]ItemCountReachMaxLimit=3,
        [Description("字符数低于最小限制")]ItemLengthTooMini = 4,
        // Names other parts use for the members above.
        [Description("")]
        None = Success,
    }
}
