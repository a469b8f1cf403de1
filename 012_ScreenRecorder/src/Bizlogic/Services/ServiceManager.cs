/*
 * Eagerly created single instances shared across the app. The recorder and editor reach ffmpeg
 * through this one controller.
 */
using ScreenRecorder.Bizlogic.FFmpeg;
using ScreenRecorder.Bizlogic.Interface;

namespace ScreenRecorder.Bizlogic.Services
{
    public static class ServiceManager
    {
        public static IFFmpegControlerService FFmpegControlerService = new FFmpegControler();
        public static IScreenRecorderService ScreenRecorderService = new ScreenRecorderService();
        public static VideoEditorService VideoEditorService = new VideoEditorService();
    }
}
