/*
 * Encoding speed levels, fastest to slowest, mapped by GetRecordEncodingSpeedValue to ffmpeg's
 * -preset value.
 */
namespace ScreenRecorder.Models
{
    public enum RecordEncodingSpeed
    {
        Ultrafast = 0,
        Superfast = 1,
        Veryfast = 2,
        Faster = 3,
        Fast = 4,
        Medium = 5,
        Slow = 6,
        Slower = 7,
        Veryslow = 8
    }
}
