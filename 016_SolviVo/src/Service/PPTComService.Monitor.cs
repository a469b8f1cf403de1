using System;
using BrasatorLog;

namespace SolviVo.Service
{
    public partial class PPTComService
    {
        /// <summary>
        /// Runs once a running PowerPoint has been attached: its slide shows are followed from now
        /// on, a show that is already running gets its helper, and a show that Escape asked for
        /// while PowerPoint was not yet attached is entered.
        /// </summary>
        private void HandlePPTInstanceExists()
        {
            _pptApplication.SlideShowBegin += _pptApplication_SlideShowBegin;
            _pptApplication.SlideShowEnd += _pptApplication_SlideShowEnd;

            CheckToStartPPTHelper();

            if (_isWaittingEnterSlideMode)
            {
                _isWaittingEnterSlideMode = false;
                EnterSlideMode();
            }
        }

        /// <summary>
        /// Stops following the attached PowerPoint (it has closed, or SolviVo exits): its show
        /// events are detached and its show windows are no longer polled.
        /// </summary>
        private void StopMonitor()
        {
            lock (_lockObj)
            {
                _dicSlideWndAndToolProcess.Clear();
                _dicSlideWndToolAndVisible.Clear();
            }
            _checkSliderVisibleTimer.Stop();

            if (_pptApplication == null) return;
            try
            {
                _pptApplication.SlideShowBegin -= _pptApplication_SlideShowBegin;
                _pptApplication.SlideShowEnd -= _pptApplication_SlideShowEnd;
            }
            catch (Exception ex)
            {
                // A PowerPoint that has already closed cannot be reached any more.
                LogManager.WriteErrorLog("SolviVo", "PPTComService", "StopMonitor", ex);
            }
        }
    }
}
