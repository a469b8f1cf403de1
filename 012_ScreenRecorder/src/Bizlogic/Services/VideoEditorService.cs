/*
 * Joins recorded pieces into one output file. It first keeps only existing files larger than 500
 * bytes, deleting smaller ones. A single survivor is copied to the output path. Several survivors
 * are each remuxed to MPEG-TS with ffmpeg, joined with ffmpeg's concat protocol into the output,
 * and their intermediate .ts files are deleted. It returns 0 only when the final concat run fails
 * to start. No pieces, or a failed copy (which is logged), still returns 1.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ScreenRecorder.Utility;

namespace ScreenRecorder.Bizlogic.Services
{
    public class VideoEditorService
    {
        public VideoEditorService()
        {
        }

        /// <summary>
        /// True only for an existing file over 500 bytes. Smaller files are deleted on the way, and
        /// a failed delete is logged while still returning false.
        /// </summary>
        internal bool checkAvaliableFile(string filepath)
        {
            bool result;
            if (File.Exists(filepath))
            {
                if ((result = new FileInfo(filepath).Length > 500) == false)
                {
                    try
                    {
                        File.Delete(filepath);
                        return result;
                    }
                    catch (Exception ex)
                    {
                        Logging.Error("Delete record file trunk: " + ex);
                        return result;   
                    }
                }
                
                return result;
            }
            return false;
        }

        /// <summary>
        /// 合成录制过程中所有的视频段
        /// </summary>
        /// <param name="videoPaths"></param>
        /// <param name="outputPath"></param>
        /// <returns></returns>
        public int AssembleVideos(IList<string> videoPaths, string outputPath)
        {
            int result = 1;
            string conPara = string.Empty;
            // Filtering also deletes undersized pieces. The filtered result is a new list, so the
            // caller's list is left unchanged.
            videoPaths = videoPaths.Where(checkAvaliableFile).ToList();
            var vedioNums = videoPaths.Count;
            // A single piece already at the output path needs no work.
            if (vedioNums == 1 && videoPaths[0] != outputPath)
            {
                try
                {
                    File.Copy(videoPaths[0], outputPath, true);
                }
                catch (Exception ex)
                {
                    Logging.Error("error copying file: " + ex);
                }
                
            }

            if (vedioNums > 1)
            {
                var postfix = ".ts";
                IList<string> videoList = new List<string>();
                for (var i = 0; i < vedioNums; i++)
                {
                    var inputFile = videoPaths.ElementAt(i);
                    // Each .ts file sits beside its piece under the same base name, so dir\a.mp4
                    // becomes dir\a.ts.
                    var tsFileName = Path.GetFileNameWithoutExtension(inputFile) + postfix;
                    var tsFilePath = Path.Combine(Path.GetDirectoryName(inputFile) ?? string.Empty, tsFileName);
                    videoList.Add(tsFilePath);
                    // Stream copy means no re-encoding. h264_mp4toannexb rewrites the H.264 stream
                    // into the byte-stream form MPEG-TS carries.
                    string convArg1 = " -i \"" + inputFile + "\" -vcodec copy -acodec copy -vbsf h264_mp4toannexb -y \"" + tsFilePath + "\"";
                    result = ServiceManager.FFmpegControlerService.StartFFmpeg(convArg1) ? 1: 0;
                    if (result == 1)
                    {
                        // Builds the concat list as "a.ts|b.ts". Only pieces whose ffmpeg run
                        // started are added.
                        conPara += tsFilePath;
                        if (i < vedioNums - 1)
                        {
                            conPara += @"|";
                        }
                    }
                }

                // aac_adtstoasc converts the TS-style AAC stream back into the form the output
                // container expects.
                var convertArg = " -i \"concat:" + conPara + "\"  -vcodec copy -acodec copy -absf aac_adtstoasc -y \"" + @outputPath + "\"";
                result = ServiceManager.FFmpegControlerService.StartFFmpeg(convertArg) ? 1: 0;
                if (result == 1)
                {
                    // The synchronous run has already exited, so this only clears the controller's
                    // finished process.
                    ServiceManager.FFmpegControlerService.CloseFFmpeg();
                }

                foreach (var videopath in videoList)
                {
                    // Every planned .ts path is deleted. File.Delete does nothing when a file does
                    // not exist.
                    File.Delete(videopath);
                }
                return result;
            }

            return result;
        }
    }
}
