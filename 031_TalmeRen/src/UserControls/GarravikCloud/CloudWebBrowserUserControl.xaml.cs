/*
 * Hosts a WPF WebBrowser and exposes its view model through the CurrentViewModel dependency
 * property so XAML can bind it. Browser event hooks are attached only in the Loaded handler, which
 * then navigates to a fixed start page. Each navigation first switches the underlying COM browser
 * to silent mode.
 */
using TalmeRen.ViewModels.Cloud;
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace TalmeRen.UserControls.GarravikCloud
{
    /// <summary>
    /// CloudWebBrowserUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class CloudWebBrowserUserControl : UserControl
    {
        public CloudWebBrowserUserControl()
        {
            InitializeComponent();
        }

        public RegisterLoginViewModel CurrentViewModel
        {
            get { return (RegisterLoginViewModel)GetValue(CurrentViewModelProperty); }
            set { SetValue(CurrentViewModelProperty, value); }
        }

        // Using a DependencyProperty as the backing store for CurrentViewModel.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty CurrentViewModelProperty =
            DependencyProperty.Register("CurrentViewModel", typeof(RegisterLoginViewModel), typeof(CloudWebBrowserUserControl));


        /// <summary>
        /// NavigationMethod runs last so the Navigating hook is already attached before the first
        /// navigation starts.
        /// </summary>
        private void CloudWebBrowserUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            //导航开始时执行
            WebBrowser1.Navigating += WebBrowser1_Navigating;
            //浏览完成后执行
            WebBrowser1.Navigated += WebBrowser1_Navigated;

            WebBrowser1.LoadCompleted += WebBrowser1_LoadCompleted;

            NavigationMethod();
        }

        private void WebBrowser1_Navigated(object sender, NavigationEventArgs e)
        {
        }

        private void WebBrowser1_LoadCompleted(object sender, NavigationEventArgs e)
        {
        }

        /// <summary>
        /// Treats sender as a dynamic COM browser, turns the document's active element into a
        /// string, parses it as a URL and loads it in the same browser. If any step throws, the
        /// failure is swallowed and e.Cancel is never set.
        /// </summary>
        private void WebBrowserHelper_NewWindow(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                dynamic browser = sender;
                var url = browser.Document.activeElement.ToString();
                browser.Source = new Uri(url);
                e.Cancel = true;
            }
            catch
            { }
        }

        private void WebBrowser1_Navigating(object sender, NavigatingCancelEventArgs e)
        {
            // WebBrowser has no public Silent setting, so the private _axIWebBrowser2 field is
            // read by reflection. Silent is then set on that COM object through late binding,
            // which suppresses its dialog boxes. If the field or object is absent, nothing
            // changes.
            var fiComWebBrowser = typeof(WebBrowser).GetField("_axIWebBrowser2", BindingFlags.Instance | BindingFlags.NonPublic);

            if (fiComWebBrowser != null)
            {
                var objComWebBrowser = fiComWebBrowser.GetValue(WebBrowser1);
                if (objComWebBrowser != null)
                    objComWebBrowser.GetType().InvokeMember("Silent", BindingFlags.SetProperty, null, objComWebBrowser, new object[] { true });
            }
        }

        /// <summary>
        /// 主要用于跳转与登录页面
        /// </summary>
        private void NavigationMethod()
        {
            var nav = "http://www.baidu.com";
            Uri uri = new Uri(nav);
            WebBrowser1.Navigate(uri);
        }
    }
}
