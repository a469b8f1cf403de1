/*
 * Turns an OptionEditCheckResult into a message. The message is the editor prefix plus the
 * Description attribute of the enum member, or the member's name when it has none. Subclasses
 * change only the prefix.
 */
using Brasator.Controls.OptionEditor;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Data;

namespace TalmeRen.Game.Convert
{
    /// <summary>
    /// 选项编辑检查结果转提示文字：编辑区名称 + 结果的描述；无错误(或无结果)时为空字符串
    /// </summary>
    public class OptionEditCheckResultToText : IValueConverter
    {
        /// <summary>
        /// The base prefix is empty, so the base converter yields the description alone.
        /// </summary>
        protected virtual string EditorName => string.Empty;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is OptionEditCheckResult result) || result == OptionEditCheckResult.Success)
            {
                return string.Empty;
            }
            // Looks up the enum field by its name. A value that is not a declared member has no
            // field, so the null-conditionals fall back to ToString().
            var field = typeof(OptionEditCheckResult).GetField(result.ToString());
            var attributes = (DescriptionAttribute[])field?.GetCustomAttributes(typeof(DescriptionAttribute), false);
            return EditorName + (attributes?.Length > 0 ? attributes[0].Description : result.ToString());
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// 分类游戏的分类选项
    /// </summary>
    public class ClassifyOptionEditCheckResultToText : OptionEditCheckResultToText
    {
        protected override string EditorName => "分类选项";
    }

    /// <summary>
    /// 分组游戏的答案
    /// </summary>
    public class GroupAnswersOptionEditCheckResultToText : OptionEditCheckResultToText
    {
        protected override string EditorName => "答案";
    }

    /// <summary>
    /// 分组游戏的干扰项
    /// </summary>
    public class GroupDisturbOptionEditCheckResultToText : OptionEditCheckResultToText
    {
        protected override string EditorName => "干扰项";
    }
}
