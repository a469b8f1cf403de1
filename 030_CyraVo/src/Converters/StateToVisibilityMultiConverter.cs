/*
 * Decides Visibility from two bound values, a bool first and an ExecutionState second, with the
 * ConverterParameter choosing among four rules. Each rule needs exactly two values of those types
 * and otherwise returns Binding.DoNothing. That check also covers inputs that are not yet set,
 * such as DependencyProperty.UnsetValue. A missing or unknown parameter collapses the element.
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
    public class StateToVisibilityMultiConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (parameter == null || string.IsNullOrEmpty(parameter.ToString()))
                return Visibility.Collapsed;
            switch (parameter.ToString())
            {
                // Visible only while the first value is true and the state is Running.
                case "PauseBtnVisibility":
                    if (values.Length != 2)
                        return Binding.DoNothing;
                    object obj1 = values[0];
                    object obj2 = values[1];
                    if ((!(obj1 is bool)) || (!(obj2 is ExecutionState)))
                        return Binding.DoNothing;
                    bool isUploadTask = (bool)obj1;
                    ExecutionState state1 = (ExecutionState)obj2;
                    if (isUploadTask && state1 == ExecutionState.Running)
                        return Visibility.Visible;
                    else
                        return Visibility.Collapsed;

                case "ImgOpenFolderVisibility":
                    if (values.Length != 2)
                        return Binding.DoNothing;
                    object obj3 = values[0];
                    object obj4 = values[1];
                    if ((!(obj3 is bool)) || (!(obj4 is ExecutionState)))
                        return Binding.DoNothing;
                    bool hasLocalFileName = (bool)obj3;
                    ExecutionState state2 = (ExecutionState)obj4;
                    // This rule uses OR, unlike the others. A true first value shows the element
                    // in any state, and a Finished state shows it even when the first value is
                    // false.
                    if (hasLocalFileName || state2 == ExecutionState.Finished)
                        return Visibility.Visible;
                    else
                        return Visibility.Collapsed;
                // This key starts with a lower-case letter and is matched exactly, so the XAML
                // parameter must use the same spelling.
                case "imgAddToWhiteBoardVisibility":
                    if (values.Length != 2)
                        return Binding.DoNothing;
                    object obj5 = values[0];
                    object obj6 = values[1];
                    if ((!(obj5 is bool)) || (!(obj6 is ExecutionState)))
                        return Binding.DoNothing;
                    bool isUploadTask2 = (bool)obj5;
                    ExecutionState state3 = (ExecutionState)obj6;
                    // Needs the first value to be false and the state to be Finished. For example,
                    // false with Finished gives Visible, and true with Finished gives Collapsed.
                    if ((!isUploadTask2) && state3 == ExecutionState.Finished)
                        return Visibility.Visible;
                    else
                        return Visibility.Collapsed;

                case "ZipTextVisibility":
                    if (values.Length != 2)
                        return Binding.DoNothing;
                    object obj7 = values[0];
                    object obj8 = values[1];
                    if ((!(obj7 is bool)) || (!(obj8 is ExecutionState)))
                        return Binding.DoNothing;
                    bool isUploadTask3 = (bool)obj7;
                    ExecutionState state4 = (ExecutionState)obj8;
                    // Visible only when the first value is true and the state is Waiting.
                    if (isUploadTask3 && state4 == ExecutionState.Waiting)
                        return Visibility.Visible;
                    else
                        return Visibility.Collapsed;

                default:
                    return Visibility.Collapsed;
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }


    }



}
