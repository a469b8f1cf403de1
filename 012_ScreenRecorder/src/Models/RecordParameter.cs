/*
 * Collects the settings for one recording. The constructor sets the defaults: 1280x720, 25 fps,
 * Crf 28, the "veryfast" speed and high-DPI recording on. The setters normalize values as they are
 * assigned: video width and height are cut to multiples of 4, and Crf is clamped to the range 18
 * to 28. A dictionary maps each RecordEncodingSpeed to a lowercase name and is used for lookups in
 * both directions.
 */
using ScreenRecorder.Bizlogic.Models;
using System.Collections.Generic;

namespace ScreenRecorder.Models
{
    public class RecordParameter
    {
        public RecordType ScreenRecordType;
        public IList<DeviceItem> AudioInputDevices;

        public IntRect RecordRect;
        public string RecordFileFullPathName;
        public string WindowTitle;
        public uint Fps;

        /// <summary>
        /// These backing fields are only written through the size setters, so they stay multiples
        /// of 4.
        /// </summary>
        private int recordvideowidth;
        private int recordvideoheight;
        public RecordEncodingSpeed EncodingSpeed;
        private uint crf;
        private Dictionary<RecordEncodingSpeed, string> EncodingSpeedDict = new Dictionary<RecordEncodingSpeed, string>();

        public bool EnableHighDpiRecord { get; set; }
        public int RecordVideoWidth
        {
            get
            {
                return recordvideowidth;
            }
            set
            {
                recordvideowidth = value;
                // Rounds toward zero to a multiple of 4. For example, 1366 becomes 1364, 1080
                // stays 1080, and -5 becomes -4.
                recordvideowidth = recordvideowidth - recordvideowidth % 4;
            }
        }

        public int RecordVideoHeight
        {
            get
            {
                return recordvideoheight;
            }
            set
            {
                recordvideoheight = value;
                recordvideoheight = recordvideoheight - recordvideoheight % 4;
            }
        }

        public uint Crf
        {
            get { return crf; }
            set
            {
                // Clamps the value to the range 18 to 28. For example, 35 gives 28, 10 gives 18,
                // and 20 stays 20.
                crf = value < 28 ? value : 28;
                crf = crf > 18 ? crf : 18;
            }
        }

        public RecordParameter()
        {
            RecordRect = new IntRect();
            ScreenRecordType = RecordType.Screen;
            RecordFileFullPathName = string.Empty;
            AudioInputDevices = new List<DeviceItem>();
            WindowTitle = string.Empty;
            RecordVideoWidth = 1280;
            RecordVideoHeight = 720;
            Fps = 25;
            Crf = 28;
            // The dictionary must be filled before the lookup below. On an empty dictionary the
            // lookup would just return EncodingSpeed's default enum value.
            InitEncodingSpeedDict();
            EncodingSpeed = GetRecordEncodingSpeedKey("veryfast");
            EnableHighDpiRecord = true;
        }

        private void InitEncodingSpeedDict()
        {
            EncodingSpeedDict.Clear();
            EncodingSpeedDict.Add(RecordEncodingSpeed.Ultrafast, "ultrafast");
            EncodingSpeedDict.Add(RecordEncodingSpeed.Superfast, "superfast");
            EncodingSpeedDict.Add(RecordEncodingSpeed.Veryfast, "veryfast");
            EncodingSpeedDict.Add(RecordEncodingSpeed.Faster, "faster");
            EncodingSpeedDict.Add(RecordEncodingSpeed.Fast, "fast");
            EncodingSpeedDict.Add(RecordEncodingSpeed.Medium, "medium");
            EncodingSpeedDict.Add(RecordEncodingSpeed.Slow, "slow");
            EncodingSpeedDict.Add(RecordEncodingSpeed.Slower, "slower");
            EncodingSpeedDict.Add(RecordEncodingSpeed.Veryslow, "veryslow");
        }

        /// <summary>
        /// Value fields are copied, but RecordRect, AudioInputDevices and EncodingSpeedDict get the
        /// original's references, so mutating those objects through either instance affects both.
        /// Size and Crf go through their setters again, which leaves values that are already
        /// normalized unchanged.
        /// </summary>
        public RecordParameter Clone()
        {
            return new RecordParameter
            {
                ScreenRecordType = this.ScreenRecordType,
                AudioInputDevices = this.AudioInputDevices,
                RecordVideoWidth = this.RecordVideoWidth,
                RecordVideoHeight = this.RecordVideoHeight,
                RecordRect = this.RecordRect,
                RecordFileFullPathName = this.RecordFileFullPathName,
                WindowTitle = this.WindowTitle,
                Fps = this.Fps,
                Crf = this.Crf,
                EncodingSpeed = this.EncodingSpeed,
                EncodingSpeedDict = this.EncodingSpeedDict,
                EnableHighDpiRecord = this.EnableHighDpiRecord,
            };
        }

        public string GetRecordEncodingSpeedValue(RecordEncodingSpeed encodingSpeedKey)
        {
            string value;
            // An unknown key leaves value null, so the method returns null.
            EncodingSpeedDict.TryGetValue(encodingSpeedKey, out value);
            return value;
        }

        /// <summary>
        /// Looks up the key by exact, case-sensitive string. An unmatched value returns the current
        /// EncodingSpeed, so "VeryFast" keeps the existing setting.
        /// </summary>
        public RecordEncodingSpeed GetRecordEncodingSpeedKey(string encodingSpeedValue)
        {
            var encodingSpeed = EncodingSpeed;
            foreach (var speedItem in EncodingSpeedDict)
            {
                if (speedItem.Value == encodingSpeedValue)
                {
                    return speedItem.Key;
                }
            }
            return encodingSpeed;
        }
    }
}
