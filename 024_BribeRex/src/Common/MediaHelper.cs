using MediaInfoDotNet;

namespace BribeRex.Common
{
    /// <summary>
    /// Reads facts about a media file without opening it in a player.
    /// </summary>
    public class MediaHelper
    {
        private static MediaHelper instance;

        private MediaHelper()
        {
        }

        public static MediaHelper Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new MediaHelper();
                }
                return instance;
            }
        }

        /// <summary>
        /// Length of the media in milliseconds, as MediaInfo reports it; 0 when unknown.
        /// </summary>
        public double GetMediaTimeLen(string path)
        {
            return new MediaFile(path).General.Duration;
        }
    }
}
