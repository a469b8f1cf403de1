/*
 * Reads text aloud on the default audio output through System.Speech. A single shared instance is
 * created the first time Instance is read. Each Speak call builds its own synthesizer and disposes
 * it afterwards, so calls share no voice settings, and each call blocks until that text has been
 * spoken.
 */
using System;
using System.Speech.Synthesis;

namespace TalmeRen.Utilities
{
    /// <summary>
    /// 朗读工具类
    /// </summary>
    public class SpeakHelper
    {
        private static SpeakHelper instance;

        private SpeechSynthesizer synth;

        /// <summary>
        /// SpeakHelper单一实例
        /// </summary>
        public static SpeakHelper Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new SpeakHelper(); ;
                }
                return instance;
            }
        }

        /// <summary>
        /// 朗读文字
        /// </summary>
        /// <param name="textToSpeak">需要朗读的文字</param>
        /// <param name="rate">朗读速度，-10（慢）至10（快速）</param>
        public void Speak(string textToSpeak, int rate = -5)
        {
            try
            {
                // Null or empty text returns at once, without opening the audio device.
                if (!String.IsNullOrEmpty(textToSpeak))
                {
                    using (SpeechSynthesizer synth = new SpeechSynthesizer())
                    {
                        synth.SetOutputToDefaultAudioDevice();
                        // The rate is passed through without a check. A value outside the
                        // synthesizer's -10 to 10 range fails here and reaches the caller through
                        // the catch below. The default of -5 gives slower speech.
                        synth.Rate = rate;
                        synth.Speak(textToSpeak);
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure, whether from the audio device, the rate or the synthesis itself, is
                // thrown again to the caller.
                throw e;
            }
        }
    }
}
