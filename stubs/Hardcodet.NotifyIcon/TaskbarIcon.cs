// Stand-in for Hardcodet's WPF NotifyIcon (Hardcodet.Wpf.TaskbarNotification.TaskbarIcon), not served by any
// registry here. Only what the updater's UpdateWindow uses: a tray icon placed in XAML with a tool tip text,
// a TrayMouseDoubleClick routed event and Dispose. It shows a real Windows Forms NotifyIcon.
using System;
using System.Windows;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://www.hardcodet.net/taskbar", "Hardcodet.Wpf.TaskbarNotification")]

namespace Hardcodet.Wpf.TaskbarNotification
{
    public class TaskbarIcon : FrameworkElement, IDisposable
    {
        private System.Windows.Forms.NotifyIcon notifyIcon;

        public static readonly DependencyProperty ToolTipTextProperty = DependencyProperty.Register(
            "ToolTipText", typeof(string), typeof(TaskbarIcon),
            new PropertyMetadata(string.Empty, (d, e) => ((TaskbarIcon)d).UpdateText()));

        public string ToolTipText
        {
            get { return (string)GetValue(ToolTipTextProperty); }
            set { SetValue(ToolTipTextProperty, value); }
        }

        public static readonly RoutedEvent TrayMouseDoubleClickEvent = EventManager.RegisterRoutedEvent(
            "TrayMouseDoubleClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(TaskbarIcon));

        public event RoutedEventHandler TrayMouseDoubleClick
        {
            add { AddHandler(TrayMouseDoubleClickEvent, value); }
            remove { RemoveHandler(TrayMouseDoubleClickEvent, value); }
        }

        public TaskbarIcon()
        {
            Visibility = Visibility.Collapsed;
            notifyIcon = new System.Windows.Forms.NotifyIcon
            {
                Icon = System.Drawing.SystemIcons.Application,
                Visible = true
            };
            notifyIcon.DoubleClick += (s, e) => RaiseEvent(new RoutedEventArgs(TrayMouseDoubleClickEvent, this));
            Dispatcher.ShutdownStarted += (s, e) => Dispose();
        }

        private void UpdateText()
        {
            if (notifyIcon == null) return;
            // The tray tool tip holds at most 63 characters.
            string text = ToolTipText ?? string.Empty;
            notifyIcon.Text = text.Length > 63 ? text.Substring(0, 63) : text;
        }

        public void Dispose()
        {
            if (notifyIcon == null) return;
            notifyIcon.Visible = false;
            notifyIcon.Dispose();
            notifyIcon = null;
        }
    }
}
