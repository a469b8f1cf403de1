/*
 * Toggles screen recording through one entry point. A paused recording is resumed, an idle
 * recorder starts a new capture, and a running recording is paused. Only the start branch builds a
 * RecordParameter and a fresh output path. The single instance comes from a lazily created static
 * property.
 */
using ScreenRecorder.Bizlogic.Models;
using ScreenRecorder.Bizlogic.Services;
using ScreenRecorder.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;

namespace ScreenRecorder.Bizlogic
{
    public class RecordHelper
    {      
        private static RecordHelper instance;
        public static RecordHelper Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new RecordHelper();
                }
                return instance;
            }
        }

        /// <summary>
        /// helperBound is added to recordRect's origin to shift the capture area, and the default
        /// Rect adds zero. The method returns string.Empty when it resumes or pauses, so a
        /// non-empty result means a new file is being written.
        /// </summary>
        public string StartRecordScreen(Rect recordRect, IList<DeviceItem> mics, Rect helperBound = default(Rect))
        {
            var targetRecordPath = string.Empty;
            // Pause is checked before IsStarting, so a paused recording is resumed rather than
            // paused again.
            if (ServiceManager.ScreenRecorderService.IsPause())
            {
                ServiceManager.ScreenRecorderService.ResumeRecord();
            }
            else if (!ServiceManager.ScreenRecorderService.IsStarting())
            {
                var itemRect = recordRect;
               
                // Each recording gets its own folder, named by a new GUID, under the user's
                // documents folder. The video file takes the same GUID as its name, giving a path
                // such as ...\<guid>\<guid>.mp4.
                string myDocumentFolderPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "TalmeRen", "UploadTasks");
                string taskFileName = Guid.NewGuid().ToString();

                string recordFolderAbsolutePath = Path.Combine(myDocumentFolderPath, taskFileName);
                if (!Directory.Exists(recordFolderAbsolutePath))
                {
                    Directory.CreateDirectory(recordFolderAbsolutePath);
                }
                targetRecordPath = Path.Combine(recordFolderAbsolutePath, taskFileName + ".mp4");

                // The int casts truncate fractions. For example, recordRect at (100.5, 50) with
                // helperBound at (1920, 0) gives X 2020 and Y 50, while width and height are not
                // offset. The fixed 1920x1080 output size is already a multiple of 4, so the
                // RecordParameter setters keep it as is.
                RecordParameter param = new RecordParameter
                {
                    RecordRect = new IntRect
                    {
                        X = (int)(itemRect.X + helperBound.X),
                        Y = (int)(itemRect.Y + helperBound.Y),
                        Width = (int)(itemRect.Width),
                        Height = (int)(itemRect.Height)
                    },
                    RecordVideoWidth = 1920,
                    RecordVideoHeight = 1080,
                    RecordFileFullPathName = targetRecordPath,
                    ScreenRecordType = RecordType.Screen,
                    AudioInputDevices = mics,
                };

                ServiceManager.ScreenRecorderService.StartRecord(param, true, true);
            }
            else
            {
                ServiceManager.ScreenRecorderService.PauseRecord();
            }
            return targetRecordPath;
        }
    }
}
