/*
 * Dialog that shows the main line's current degree and, on confirm, rotates that line in the
 * shared LineDatas to the typed value; it closes only when the input is valid.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using MahApps.Metro.Controls;

namespace TalmeRen.Extension.Controls.SubLineSeg
{
    /// <summary>
    /// AngleEdit.xaml 的交互逻辑
    /// </summary>
    public partial class AngleEdit : MetroWindow
    {
        private LineDatas thisDatas;

        public AngleEdit(LineDatas datas)
        {
            thisDatas = datas;
            InitializeComponent();
            setedDegree.TextChanged += SetedDegree_TextChanged;
            Loaded += AngleEdit_Loaded;
        }

        private void AngleEdit_Loaded(object sender, RoutedEventArgs e)
        {
            // Unsubscribes so the text is filled in only on the first load.
            this.Loaded -= AngleEdit_Loaded;
            setedDegree.Text = thisDatas.mainLine.GetLineDegree().ToString();
        }

        private void AngleConfirm_Click(object sender, RoutedEventArgs e)
        {
            // Spaces are removed before parsing, so " 4 5" reads as 45. Values from 0 to 360
            // inclusive are accepted; anything else shows editTip and keeps the window open.
            string str = setedDegree.Text.Replace(" ", "");
            double nValue = 0.0;
            if (!string.IsNullOrEmpty(str) 
                && Double.TryParse(str, out nValue) 
                && !(nValue < 0)
                && !(nValue > 360))
            {
                editTip.Visibility = Visibility.Collapsed;
                thisDatas.DataRotateLine(thisDatas.mainLine, nValue);
                this.Close();
            }
            else
            {
                editTip.Visibility = Visibility.Visible;
            }
        }

        private void AngleCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void SetedDegree_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Hides the error tip as soon as the value is edited.
            editTip.Visibility = Visibility.Collapsed;
        }
    }
}
