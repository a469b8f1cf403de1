/*
 * Maps an ExecutionState to Visibility, and the ConverterParameter picks one of seven fixed rules.
 * Convert checks its input and reads the state, then HandleStateChange applies the rule named by
 * the parameter. A null value leaves the target unchanged. A missing parameter, an unreadable
 * state or an unknown rule name collapses the element.
 */
using TalmeRen.Utilities.Cloud.Enums;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;


namespace CyraVo.Converters
{
    /// <summary>
    /// 任务状态和Visibility的转换器
    /// </summary>
    public class StateToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return Binding.DoNothing;//不转换返回空

            if (parameter == null || string.IsNullOrEmpty(parameter.ToString()))
                return Visibility.Collapsed;

            string strParam = parameter.ToString();//这个是用于判断显示哪个状态

            ExecutionState state;
            // The state is read through its text, so a bound name string such as "Paused", or a
            // numeric string, works as well as an ExecutionState value.
            if (!Enum.TryParse(value.ToString(), out state))//尝试获取当前的状态
                return Visibility.Collapsed;

            return HandleStateChange(strParam, state);
        }

        /// <summary>
        /// 状态改变的处理
        /// </summary>
        /// <param name="strParam">参数</param>
        /// <param name="state">状态</param>
        /// <returns></returns>
        private Visibility HandleStateChange(string strParam, ExecutionState state)
        {
            // Parameter names are matched exactly, including case. Worked example for Paused:
            // PercentValueVisibility, ImgStartVisibility, ImgCancelVisibility and
            // TaskProgressVisibility give Visible, while ImgRemoveTaskVisibility,
            // StateTextVisibility and ZipTipVisibility give Collapsed.
            switch (strParam)
            {
                case "PercentValueVisibility":
                    ///如果是执行中，暂停中，传输完成则显示进度条
                    if (state == ExecutionState.Running || state == ExecutionState.Finished ||
                        state == ExecutionState.Paused)
                    {
                        return Visibility.Visible;
                    }
                    else
                    {
                        return Visibility.Collapsed;
                    }

                case "ImgStartVisibility":
                    ///如果是暂停中，或者已经停止
                    if (state == ExecutionState.Paused || state == ExecutionState.Stopped)
                    {
                        return Visibility.Visible;
                    }
                    else
                    {
                        return Visibility.Collapsed;
                    }

                // Unlike most rules, this one lists the hidden states. Any state not named here,
                // including Error and Paused, shows the element.
                case "ImgCancelVisibility":
                    ///如果是传输完成、等待中或已停止则不显示，其他状态都显示
                    if (state == ExecutionState.Finished || state == ExecutionState.Waiting
                        || state == ExecutionState.Stopped)
                    {
                        return Visibility.Collapsed;
                    }
                    else
                    {
                        return Visibility.Visible;
                    }

                case "ImgRemoveTaskVisibility":
                    ///如果是已停止或者传输完成则显示
                    if (state == ExecutionState.Stopped || state == ExecutionState.Finished)
                    {
                        return Visibility.Visible;
                    }
                    else
                    {
                        return Visibility.Collapsed;
                    }

                case "StateTextVisibility":
                    ///如果是出现错误，或者已停止，则要显示状态信息
                    if (state == ExecutionState.Error || state == ExecutionState.Stopped)
                    {
                        return Visibility.Visible;
                    }
                    else
                    {
                        return Visibility.Collapsed;
                    }

                case "ZipTipVisibility":
                    //如果是正在压缩
                    if (state == ExecutionState.Waiting)
                    {
                        return Visibility.Visible;
                    }
                    else
                    {
                        return Visibility.Collapsed;

                    }

                // Also an exclusion rule: every state except Finished shows the element.
                case "TaskProgressVisibility":
                    //如果是传输完成则不显示
                    if (state == ExecutionState.Finished)
                    {
                        return Visibility.Collapsed;
                    }
                    else
                    {
                        return Visibility.Visible;

                    }
                // An unrecognised parameter collapses the element instead of leaving it unchanged.
                default:
                    return Visibility.Collapsed;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
