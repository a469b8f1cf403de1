/*
 * A DataGrid template column that reacts when a cell enters edit mode. It finds the first TextBox
 * in the editing template and preselects only the name part before the extension. Typing then
 * replaces the name and keeps the extension.
 */
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace TalmeRen.UI.BrasatorCloud
{
    /// <summary>
    /// 重命名列
    /// </summary>
    public class FileItemNameDataGridColumn : DataGridTemplateColumn
    {
        protected override object PrepareCellForEdit(FrameworkElement editingElement, RoutedEventArgs editingEventArgs)
        {
            // The editing element is passed as a ContentPresenter. When there is no TextBox in the
            // tree, nothing is selected.
            TextBox textBox = FindVisualChild<TextBox>(editingElement as ContentPresenter);
            if (textBox == null)
            {
                return null;
            }


            string filterExtendName = "";
            if (!string.IsNullOrEmpty(textBox.Text))
            {
                // Path.GetExtension returns only the last extension with its dot. For "a.b.c" that
                // is ".c", and for a name without a dot it is empty.
                filterExtendName = Path.GetExtension(textBox.Text);
            }

            // Example: for "report.docx" the length is 11 and the extension ".docx" has length 5,
            // so Select(0, 6) highlights "report". With no extension the whole text is selected.
            textBox.Select(0, textBox.Text.Length - filterExtendName.Length);
            // The returned value is the unedited value handed back to the column. Here it is
            // always null.
            return null;
        }// method end

        /// <summary>
        /// A depth-first search that checks each child before descending into it. It returns the
        /// first TextBox-like match or null.
        /// </summary>
        private static childItem FindVisualChild<childItem>(DependencyObject obj) where childItem : DependencyObject
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(obj, i);
                if (child != null && child is childItem)
                {
                    return (childItem)child;
                }
                else
                {
                    childItem childOfChild = FindVisualChild<childItem>(child);
                    if (childOfChild != null)
                    {
                        return childOfChild;
                    }
                }
            }
            return null;
        }

    }// class end
}
