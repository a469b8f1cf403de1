/*
 * Holds two boolean dependency properties, HasRemark and ShowRemark, both defaulting to false, so
 * bindings, styles and templates can set them and react to them.
 */
using System.Windows;
using System.Windows.Controls;

namespace TalmeRen.Tree.Controls
{
    public class RemarkControl : Control
    {
        public bool HasRemark
        {
            get { return (bool)GetValue(HasRemarkProperty); }
            set { SetValue(HasRemarkProperty, value); }
        }

        public bool ShowRemark
        {
            get { return (bool)GetValue(ShowRemarkProperty); }
            set { SetValue(ShowRemarkProperty, value); }
        }

        public static readonly DependencyProperty HasRemarkProperty =
            DependencyProperty.Register("HasRemark", typeof(bool), typeof(RemarkControl), new PropertyMetadata(false));

        public static readonly DependencyProperty ShowRemarkProperty =
            DependencyProperty.Register("ShowRemark", typeof(bool), typeof(RemarkControl), new PropertyMetadata(false));
    }
}
