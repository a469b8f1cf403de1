/*
 * Contract that AliYunUploadTask implements: an id, an execution state, and an event with a public
 * On* raiser for each upload stage, so callers can raise stage events as well as subscribe.
 */
using TalmeRen.Utilities.Cloud.Enums;
using System;

namespace TalmeRen.Cloud.AliYun
{
    public interface IUploadTask
    {
        string Id { get; set; }

        ExecutionState State { get; set; }

        #region Events

        event EventHandler<TransmissionEventArgs> UploadStartted;
        void OnUploadStartted(TransmissionEventArgs e);


        event EventHandler<TransmissionEventArgs> UploadPaused;
        void OnUploadPaused(TransmissionEventArgs e);


        event EventHandler<TransmissionEventArgs> UploadStopped;
        void OnUploadStopped(TransmissionEventArgs e);

        event EventHandler<TransmissionEventArgs> ProgressChanged;
        void OnProgressChanged(TransmissionEventArgs e);


        event EventHandler<TransmissionEventArgs> UploadError;
        void OnUploadError(TransmissionEventArgs e);

        event EventHandler<TransmissionEventArgs> UploadFinished;
        void OnUploadFinished(TransmissionEventArgs e);

        #endregion

        #region Methods

        /// <summary>
        /// In the shown implementation this returns before the transfer ends; results arrive only
        /// through the events.
        /// </summary>
        void ResumableUploadAsyn(string bucketName, string objectKey, string localFileName);
        void PauseUploadTask();
        void StopUploadTask();
        /// <summary>
        /// Resumes from the arguments stored by an earlier start.
        /// </summary>
        void ContinueUploadTask();


        #endregion
    }
}
