/*
 * Copies one file to another in chunks, reporting progress, stop, error and finish through events.
 * ExecutionState is shared between StartAsync and Stop: Stop only sets the flag, and the copy loop
 * checks it before each read. StartAsync runs the whole copy on the calling thread and returns
 * when the copy finishes, stops or fails. IsCopying is true for exactly that span.
 */
using TalmeRen.Utilities.Cloud.Enums;
using System;

namespace TalmeRen.Utilities.CopyFile
{
    public class CopyFileService : ICopyFileService
    {
        /// <summary>
        /// 复制的状态
        /// </summary>
        public ExecutionState ExecutionState
        {
            get;
            set;
        }
      
        public bool IsCopying
        {
            get;
            set;
        }
        public string SourceFile
        {
            get;
            set;
        }
        public string TargetFile
        {
            get;
            set;
        }
        public object TaskParam
        {
            get;
            set;
        }
        public event CopyFileEventHandler CopyFileStart;
        public event CopyFileEventHandler CopyFileStop;
        public event CopyFileEventHandler ProgressValue;
        public event CopyFileEventHandler CopyFileError;
        public event CopyFileEventHandler CopyFileFinish;
        /// <summary>
        /// Sets ExecutionState to Error before raising the event, so handlers already see the error
        /// state.
        /// </summary>
        public void OnCopyFileError(CopyFileEventArgs e)
        {
            ExecutionState = ExecutionState.Error;
            CopyFileError?.Invoke(this, e);
        }

        /// <summary>
        /// Success is set before handlers run.
        /// </summary>
        public void OnCopyFileFinish(CopyFileEventArgs e)
        {
            ExecutionState = ExecutionState.Success;
            CopyFileFinish?.Invoke(this, e);
        }

        public void OnCopyFileStart(CopyFileEventArgs e)
        {
            CopyFileStart?.Invoke(this, e);
        }

        public void OnCopyFileStop(CopyFileEventArgs e)
        {
            CopyFileStop?.Invoke(this, e);
        }

        public void OnProgressValue(CopyFileEventArgs e)
        {
            ProgressValue?.Invoke(this, e);
        }

        /// <summary>
        /// Sets Running on entry, so a Stop issued before this call is overwritten and has no
        /// effect.
        /// </summary>
        public void StartAsync()
        {
            try
            {
                this.IsCopying = true;
                ExecutionState = ExecutionState.Running;
                using (System.IO.FileStream fsRead = new System.IO.FileStream(SourceFile, System.IO.FileMode.Open, System.IO.FileAccess.Read))
                {

                    // Start is raised after the source opens but before the target is created,
                    // with Percent 0 and TotalBytes set to the source length.
                    OnCopyFileStart(new CopyFileEventArgs(this, 0, 0, 0, fsRead.Length));

                    // FileMode.Create replaces any existing target file.
                    using (System.IO.FileStream fsWrite = new System.IO.FileStream(TargetFile, System.IO.FileMode.Create, System.IO.FileAccess.Write))
                    {
                        // Reads in chunks of 102400 bytes.
                        byte[] buffer = new byte[1024 * 100];
                        long llHasEnd = 0;
                        DateTime m_cur = DateTime.Now;
                        long lastEnd = 0;
                        while (true)
                        {
                            try
                            {
                                // Returning here still disposes both streams and runs the finally
                                // block; ExecutionState remains Stop.
                                if (ExecutionState == ExecutionState.Stop)
                                {
                                    OnCopyFileStop(new CopyFileEventArgs(this, "已停止"));
                                    return;
                                }
                                int length = fsRead.Read(buffer, 0, buffer.Length);
                                // An empty source reaches this branch on the first read, so Finish
                                // is raised without any progress event and without dividing by a
                                // zero length.
                                if (length == 0)
                                {
                                    OnCopyFileFinish(new CopyFileEventArgs(this, "Finish"));
                                    break;
                                }

                                llHasEnd += length;
                                lastEnd += length;
                                // Percent is a fraction from 0 to 1; for a 307200-byte file, the
                                // first chunk gives 102400/307200 ≈ 0.333.
                                double val = (double)llHasEnd / (double)fsRead.Length;
                                TimeSpan ts = (DateTime.Now - m_cur);
                                // At most about once a second, the report carries the bytes copied
                                // since the previous timed report; that counter is then reset.
                                if (ts.TotalMilliseconds > 1000)
                                {
                                    OnProgressValue(new CopyFileEventArgs(this, val, lastEnd, llHasEnd, fsRead.Length));
                                    m_cur = DateTime.Now;
                                    lastEnd = 0;
                                }
                                else
                                {
                                    // Every other chunk still raises ProgressValue, but with
                                    // LastTransferByte left at -1.
                                    OnProgressValue(new CopyFileEventArgs(this, val, fsRead.Length, llHasEnd));
                                }

                                // The progress event fires before the chunk is written, so
                                // reported bytes can lead the target file by one chunk.
                                fsWrite.Write(buffer, 0, length);
                            }
                            catch (Exception e)
                            {
                                // An error during read or write ends the loop; the exception text
                                // becomes Msg.
                                OnCopyFileError(new CopyFileEventArgs(this, e.ToString()));
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Catches failures from opening either file.
                OnCopyFileError(new CopyFileEventArgs(this, ex.ToString()));
            }
            finally
            {
                this.IsCopying = false;
            }
        }

        /// <summary>
        /// Cooperative only: the copy halts at its next loop check, not immediately.
        /// </summary>
        public void Stop()
        {
            this.ExecutionState = ExecutionState.Stop;
        }
    }
}
