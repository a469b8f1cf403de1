/*
 * Checks the screen recorder's helpers without running ffmpeg. FakeFFmpeg is put in
 * ServiceManager's process-wide slot so that VideoEditorService's command lines can be read back.
 * The other classes test RecordParameter's clamping, preset names and Clone, FileHelper's path
 * quoting and index search, the layout of the ffmpeg script, and DeviceItem equality. Each
 * VideoEditorServiceTests run gets its own temp folder and fake, set up in the constructor and
 * undone in Dispose.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using ScreenRecorder.Bizlogic.Interface;
using ScreenRecorder.Bizlogic.Models;
using ScreenRecorder.Bizlogic.Services;
using ScreenRecorder.Models;
using ScreenRecorder.Utility;
using Xunit;

namespace TalmeRen.Tests.BrasatorRecorder
{
    /// <summary>
    /// Stands in for ffmpeg in ServiceManager: records each command line and reports success.
    /// </summary>
    internal class FakeFFmpeg : IFFmpegControlerService
    {
        public List<string> Commands { get; } = new List<string>();

        /// <summary>
        /// Counts CloseFFmpeg calls; the join test expects exactly one.
        /// </summary>
        public int Closes { get; private set; }

        /// <summary>
        /// The empty add and remove drop every subscription, so no exit or output event ever
        /// reaches the service under test.
        /// </summary>
        public event EventHandler FFmpegProcessExited { add { } remove { } }

        public event DataReceivedEventHandler FFmpegDataReceived { add { } remove { } }

        public bool StartFFmpeg(string arguments, bool isAsync = false)
        {
            Commands.Add(arguments);
            return true;
        }

        public bool CloseFFmpeg()
        {
            Closes++;
            return true;
        }
    }

    public class VideoEditorServiceTests : IDisposable
    {
        /// <summary>
        /// Captured before the swap so that Dispose can put the real service back; the slot is
        /// static, so this relies on the assembly-wide setting that runs test classes one after
        /// another.
        /// </summary>
        private readonly IFFmpegControlerService original = ServiceManager.FFmpegControlerService;
        private readonly FakeFFmpeg ffmpeg = new FakeFFmpeg();
        private readonly string folder = Path.Combine(Path.GetTempPath(), "Part012_" + Guid.NewGuid().ToString("N"));

        public VideoEditorServiceTests()
        {
            Directory.CreateDirectory(folder);
            ServiceManager.FFmpegControlerService = ffmpeg;
        }

        public void Dispose()
        {
            ServiceManager.FFmpegControlerService = original;
            Directory.Delete(folder, true);
        }

        private string Segment(string name, int size)
        {
            var path = Path.Combine(folder, name);
            // Fills the file with size copies of byte 7, so a segment's length is exactly the size
            // given.
            File.WriteAllBytes(path, Enumerable.Repeat((byte)7, size).ToArray());
            return path;
        }

        [Fact]
        public void TinySegmentsAreDroppedAndASingleSegmentIsCopied()
        {
            var first = Segment("first.mp4", 600);
            var tiny = Segment("tiny.mp4", 100);
            var output = Path.Combine(folder, "out.mp4");

            // first is 600 bytes, tiny is 100 bytes and the third path does not exist. The service
            // is expected to delete the tiny file and skip the missing one. With one segment left,
            // it copies that segment to output byte for byte, with no ffmpeg command.
            var result = new VideoEditorService().AssembleVideos(new List<string> { first, tiny, Path.Combine(folder, "missing.mp4") }, output);

            Assert.Equal(1, result);
            Assert.False(File.Exists(tiny));
            Assert.Equal(600, new FileInfo(output).Length);
            Assert.Empty(ffmpeg.Commands);
        }

        [Fact]
        public void SeveralSegmentsAreJoinedThroughTsFilesThatAreThenDeleted()
        {
            var first = Segment("a.mp4", 600);
            var second = Segment("b.mp4", 700);
            // The fake ffmpeg writes no files, so the .ts outputs are created here, beside each
            // segment with its extension changed; this lets the final asserts see that the service
            // deletes them.
            var firstTs = Segment("a.ts", 1);
            var secondTs = Segment("b.ts", 1);

            // The output path is the first segment itself. The expected commands are one
            // h264_mp4toannexb remux of each segment to its .ts, then one concat of both .ts files
            // written with -y over that path, and then a single close.
            var result = new VideoEditorService().AssembleVideos(new List<string> { first, second }, first);

            Assert.Equal(1, result);
            Assert.Equal(3, ffmpeg.Commands.Count);
            Assert.Contains("-i \"" + first + "\"", ffmpeg.Commands[0]);
            Assert.Contains("h264_mp4toannexb -y \"" + firstTs + "\"", ffmpeg.Commands[0]);
            Assert.Contains("-y \"" + secondTs + "\"", ffmpeg.Commands[1]);
            Assert.Contains("-i \"concat:" + firstTs + "|" + secondTs + "\"", ffmpeg.Commands[2]);
            Assert.EndsWith("-y \"" + first + "\"", ffmpeg.Commands[2]);
            Assert.Equal(1, ffmpeg.Closes);
            Assert.False(File.Exists(firstTs));
            Assert.False(File.Exists(secondTs));
        }
    }

    public class RecordParameterTests
    {
        [Fact]
        public void VideoSizesRoundDownToMultiplesOfFourAndCrfStaysWithin18To28()
        {
            // Sizes are cut down to a multiple of 4, so 1366 gives 1364 and 771 gives 768; Crf is
            // clamped to 18..28, so 40 becomes 28 and, below, 5 becomes 18.
            var parameter = new RecordParameter { RecordVideoWidth = 1366, RecordVideoHeight = 771, Crf = 40 };
            Assert.Equal(1364, parameter.RecordVideoWidth);
            Assert.Equal(768, parameter.RecordVideoHeight);
            Assert.Equal(28u, parameter.Crf);

            parameter.Crf = 5;
            Assert.Equal(18u, parameter.Crf);
            parameter.Crf = 23;
            Assert.Equal(23u, parameter.Crf);
        }

        [Fact]
        public void EncodingSpeedMapsToThePresetNameAndAnUnknownNameKeepsTheCurrentSpeed()
        {
            var parameter = new RecordParameter();
            Assert.Equal(RecordEncodingSpeed.Veryfast, parameter.EncodingSpeed);
            Assert.Equal("slower", parameter.GetRecordEncodingSpeedValue(RecordEncodingSpeed.Slower));

            parameter.EncodingSpeed = RecordEncodingSpeed.Medium;
            Assert.Equal(RecordEncodingSpeed.Fast, parameter.GetRecordEncodingSpeedKey("fast"));
            // An unknown preset name returns the speed already set (Medium here) rather than a
            // fixed default.
            Assert.Equal(RecordEncodingSpeed.Medium, parameter.GetRecordEncodingSpeedKey("warp"));
        }

        [Fact]
        public void CloneForAResumedPieceKeepsTheRecordingSettings()
        {
            var devices = new List<DeviceItem> { new DeviceItem { DeviceName = "Mic", DevicePath = "@device:mic", GroupName = "0" } };
            var parameter = new RecordParameter
            {
                RecordRect = new IntRect { X = 8, Y = 16, Width = 640, Height = 480 },
                RecordVideoWidth = 1280,
                RecordVideoHeight = 720,
                RecordFileFullPathName = "first.mp4",
                AudioInputDevices = devices,
                Crf = 20,
                Fps = 15,
                EncodingSpeed = RecordEncodingSpeed.Fast,
            };

            var clone = parameter.Clone();

            // Clone shares the device list and the rectangle instead of copying them, so a later
            // change to either is seen by both parameters.
            Assert.Same(devices, clone.AudioInputDevices);
            Assert.Same(parameter.RecordRect, clone.RecordRect);
            Assert.Equal(1280, clone.RecordVideoWidth);
            Assert.Equal(720, clone.RecordVideoHeight);
            Assert.Equal(20u, clone.Crf);
            Assert.Equal(15u, clone.Fps);
            Assert.Equal("fast", clone.GetRecordEncodingSpeedValue(clone.EncodingSpeed));
        }
    }

    public class FileHelperTests
    {
        [Fact]
        public void EnsurePathValidateQuotesAPathOnceAndRejectsAnEmptyOne()
        {
            string path = @"C:\My Videos\a.mp4";
            // A path with a space is wrapped in double quotes and 1 is returned; a second call
            // sees the quotes and leaves the path as it is.
            Assert.Equal(1, FileHelper.EnsurePathValidate(ref path));
            Assert.Equal("\"C:\\My Videos\\a.mp4\"", path);

            Assert.Equal(1, FileHelper.EnsurePathValidate(ref path));
            Assert.Equal("\"C:\\My Videos\\a.mp4\"", path);

            string empty = null;
            // A null path gives 0 and stays null.
            Assert.Equal(0, FileHelper.EnsurePathValidate(ref empty));
            Assert.Null(empty);
        }

        [Fact]
        public void FirstAndLastIndexOfFindTheOuterMatchesOrMinusOne()
        {
            var items = new[] { 'a', 'b', 'a', 'c' };
            Assert.Equal(0, items.FirstIndexOf(c => c == 'a'));
            Assert.Equal(2, items.LastIndexOf(c => c == 'a'));
            Assert.Equal(-1, items.FirstIndexOf(c => c == 'z'));
            Assert.Equal(-1, items.LastIndexOf(c => c == 'z'));
        }
    }

    public class ScreenRecorderServiceTests
    {
        [Fact]
        public void ScriptPutsTheInputsFirstThenH264AacOptionsThenTheFile()
        {
            var script = new ScreenRecorderService().GetFFmpegScript("-f gdigrab -i desktop", "\"out.mp4\"");

            // The script starts with -y, so ffmpeg overwrites an existing file. Then come the
            // inputs as given and the encoder options, and it ends with the output path, which is
            // already quoted.
            Assert.StartsWith("-y -f gdigrab -i desktop ", script);
            Assert.Contains("-pix_fmt yuv420p -profile:v baseline -level 3.0 -vcodec h264 -acodec aac", script);
            Assert.EndsWith(" \"out.mp4\"", script);
        }
    }

    public class DeviceItemTests
    {
        [Fact]
        public void ASelectionIsRestoredOnlyForTheSameNameAndPath()
        {
            var selected = new DeviceItem { DeviceName = "Mic", DevicePath = "@device:1" };

            // Equality needs both DeviceName and DevicePath to match; if either differs, the items
            // are not equal.
            Assert.True(selected.Equals(new DeviceItem { DeviceName = "Mic", DevicePath = "@device:1" }));
            Assert.False(selected.Equals(new DeviceItem { DeviceName = "Mic (2)", DevicePath = "@device:1" }));
            Assert.False(selected.Equals(new DeviceItem { DeviceName = "Mic", DevicePath = "@device:2" }));
        }
    }
}
