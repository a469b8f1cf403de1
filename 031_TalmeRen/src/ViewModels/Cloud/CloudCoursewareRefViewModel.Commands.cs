/*
 * Exposes the courseware window through the weak reference wrMainWindow, so holding the view model
 * does not keep the window alive, and declares the Prism commands that the view binds to, each
 * typed by the parameter it receives.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using TalmeRen.Entity;
using TalmeRen.UI.BrasatorCloud;
using TalmeRen.Utilities;
using BrasatorLog;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace TalmeRen.ViewModels.Cloud
{
    public partial class CloudCoursewareRefViewModel : NotificationObject
    {
        /// <summary>
        /// Returns null once the window has been collected or before any target is set, so callers
        /// must check for null.
        /// </summary>
        public WinCloudCourseware WRMainWindow
        {
            get
            {
                WinCloudCourseware win = null;
                wrMainWindow.TryGetTarget(out win);
                return win;
            }
            set
            {
                wrMainWindow.SetTarget(value);
            }
        }
        public DelegateCommand<Object> ShareCoursewareCommand { get; set; }
        public DelegateCommand<FileItem> DownloadCommand { get; set; }
        public DelegateCommand<Object> DoubleDownloadCommand { get; set; }
        public DelegateCommand<Object> EditCoursewareNameCommand { get; set; }
        /// <summary>
        /// Receives a whole list, so one call can act on several selected rows.
        /// </summary>
        public DelegateCommand<IList> DeleteSelectCoursewareCommand { get; set; }
        public DelegateCommand<Object> DataGridPreviewKeyDown { get; set; }
    }
}
