/*
 * Produces display text from an ExecutionState, and the ConverterParameter picks which text:
 * "StateText" gives a status label and "ImgStartTooltip" gives a tooltip. A value that is not an
 * ExecutionState, or a missing or empty parameter, yields Binding.DoNothing.
 */
using TalmeRen.Utilities.Cloud.Enums;
using System;
using System.Globalization;
using System.Windows.Data;

namespace CyraVo.Converters
{
    /// <summary>
    /// 状态转文本转换器
    /// </summary>
    public class StateToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {

            if (!(value is ExecutionState) || parameter == null || string.IsNullOrEmpty(parameter.ToString()))
                return Binding.DoNothing;

            ExecutionState state;
            if (!Enum.TryParse(value.ToString(), out state))
                return Binding.DoNothing;

            if (parameter.ToString() == "StateText")
            {
                // A state with no case here, such as Waiting, leaves the switch and ends at the
                // empty-string return below.
                switch (state)
                {
                    case ExecutionState.Error:
                        return "出现错误";
                    case ExecutionState.Paused:
                        return "暂停中";
                    case ExecutionState.Stopped:
                        return "已停止";
                    case ExecutionState.Finished:
                        return "传输完成";
                    case ExecutionState.Running:
                        return "进行中";
                }

            }
            else if (parameter.ToString() == "ImgStartTooltip")
            {

                // Only Stopped and Paused have a tooltip. Every other state returns
                // Binding.DoNothing, so the tooltip keeps its previous value.
                if (state == ExecutionState.Stopped)
                    return "开始";
                else if (state == ExecutionState.Paused)
                    return "继续";

                else
                    return Binding.DoNothing;

            }

            // Reached for an unrecognised parameter, or for a StateText state that has no label.
            return "";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
