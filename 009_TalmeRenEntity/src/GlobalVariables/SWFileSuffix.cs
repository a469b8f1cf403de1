/*
 * Classifies a file by its extension into an SWFileType and maps that type to the element control
 * used to show it. CheckIfIsSupportImport tests the suffix against the extension arrays in a fixed
 * order and returns the first match. ConvertToElementType then turns that result into an
 * SWElementType.
 */
using System.Linq;
using TalmeRen.Enumerates;

namespace TalmeRen.Entity.GlobalVariables
{
    /// <summary>
    /// 支持导入的文件后缀
    /// </summary>
    public class SWFileSuffix
    {
        public const string AppExtension = ".xbdx";
        
        /// <summary>
        /// The arrays are public, static and not readonly, so any code that reassigns or edits them
        /// changes classification for the whole process.
        /// </summary>
        public static string[] ArrStrPictur = new[] { ".jpg", ".gif", ".jpeg", ".png", ".bmp" };
        public static string[] ArrStrFlash = new[] { ".swf", ".zip" };
        public static string[] ArrStrAudio = new[] { ".wav", ".wma", ".mp3" ,".ogg",".aac"};
        public static string[] ArrStrVideo = new[]
        {
            ".avi", ".mpg", ".mpeg", ".3gp", ".rm", ".rmvb", ".asf", ".flv", ".mkv",".vob",".wmv",".mov",".mp4"
        };
        public static string[] ArrStrTxt = new[] { ".txt" };

        public static string[] ArrTeachingDocument =
            new[] { ".xbdx", ".ppt", ".pptx", ".docx", ".doc", ".xls", ".xlsx", ".pdf" };

        public static string[] ArrOffice = new[] { ".ppt", ".pptx", ".docx", ".doc", ".xls", ".xlsx", ".pdf" };
        public static SWFileType CheckIfIsSupportImport(string strSuffix)
        {
            // The suffix must include the leading dot. ".PNG" lowercases to ".png" and yields
            // Picture, while "png" matches nothing and yields Default. A null suffix throws
            // NullReferenceException here.
            strSuffix = strSuffix.ToLower();
            if (ArrStrPictur.Contains(strSuffix))
            {
                return SWFileType.Picture;
            }
            if (ArrStrFlash.Contains(strSuffix))
            {
                return SWFileType.Animation;
            }
            if (ArrStrAudio.Contains(strSuffix))
            {
                return SWFileType.Audio;
            }
            if (ArrStrVideo.Contains(strSuffix))
            {
                return SWFileType.Video;
            }
            if (ArrStrTxt.Contains(strSuffix))
            {
                return SWFileType.Txt;
            }
            // This list includes the application's own .xbdx format alongside the Office and PDF
            // extensions.
            if (ArrTeachingDocument.Contains(strSuffix))
            {
                return SWFileType.TeachingDocument;
            }
            return SWFileType.Default;
        }
        public static SWElementType ConvertToElementType(SWFileType swFileType)
        {
            // TeachingDocument and Default have no case of their own, so both fall through to
            // DefaultControl.
            SWElementType elementType = SWElementType.DefaultControl;
            switch (swFileType)
            {
                case SWFileType.Txt:
                    elementType = SWElementType.TxtBoxControl;
                    break;
                case SWFileType.Picture:
                    elementType = SWElementType.PictureControl;
                    break;
                case SWFileType.Animation:
                    elementType = SWElementType.SwfControl;
                    break;
                case SWFileType.Audio:
                    elementType = SWElementType.AudioControl;
                    break;
                case SWFileType.Video:
                    elementType = SWElementType.VideoControl;
                    break;
                default:
                    break;
            }
            return elementType;
        }
    }
}
