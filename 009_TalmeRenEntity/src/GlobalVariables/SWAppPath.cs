/*
 * Computes, and creates on disk, the folders and file paths the application uses. A static
 * constructor fixes two roots once: a per-user document root under My Documents, and an
 * application root taken from a registry entry or else from the AppDomain base directory. Most
 * path getters append a subfolder to one of these roots and call CheckDirectory before returning,
 * so reading a property creates the folder as a side effect. The Remove methods delete whole trees
 * and ignore any failure; a later read of the matching property creates the folder again.
 */
using System;
using System.IO;
using TalmeRen.ExMessageBox;
using TalmeRen.Utilities;

namespace TalmeRen.Entity.GlobalVariables
{
    public class SWAppPath
    {
        /// <summary>
        /// Set once by the static constructor. In the registry branch a trailing backslash is
        /// appended, and OperationManualPath concatenates a name directly onto this value, relying
        /// on that backslash.
        /// </summary>
        public static string AppDoaminPath;
        public static string SystemDocumentPath;
        /// <summary>
        /// Runs once, on first use of the class. The document root is fixed at "&lt;My
        /// Documents&gt;\\TalmeRen".
        /// </summary>
        static SWAppPath()
        {
            SystemDocumentPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\TalmeRen";
            try
            {
                // Reads the value named TalmeRen under Software\TalmeRen\EDU in HKCU. The
                // directory part of that value, not the value itself, becomes the application
                // root.
                string registPath=RegistHelper.GetRegistData(Microsoft.Win32.Registry.CurrentUser, "Software\\TalmeRen\\EDU",
                    "TalmeRen");
                string curAppDoaminPath = AppDomain.CurrentDomain.BaseDirectory;
                if (string.IsNullOrEmpty(registPath))
                {
                    AppDoaminPath = curAppDoaminPath;
                }
                else
                {
                    // Example: a registry value of C:\Prog\App\App.exe gives C:\Prog\App plus a
                    // backslash, that is C:\Prog\App\. A value with no directory part, such as the
                    // bare name App.exe or a root such as C:\, makes GetDirectoryName return empty
                    // or null, and the code falls back to the base directory.
                    var dateRootPath = Path.GetDirectoryName(registPath);
                    AppDoaminPath = string.IsNullOrWhiteSpace(dateRootPath) ? curAppDoaminPath : dateRootPath + "\\";
                }
            }
            catch (Exception e)
            {
                // Any exception while reading the registry is shown as an error, and the base
                // directory is used instead so the class still initializes. An exception that
                // escaped a static constructor would make every later use of SWAppPath throw
                // TypeInitializationException.
                ShowMessageBox.ShowError(e.Message, e, "", "", "");
                AppDoaminPath = AppDomain.CurrentDomain.BaseDirectory;
            }
        }

        public static string MyCollection
        {
            get
            {
                string myCollectionPath = SystemDocumentPath + "\\MyCollection";
                CheckDirectory(myCollectionPath);
                return myCollectionPath;
            }
        }

        public static string ExtendAppPath
        {
            get
            {
                string extendAppPath = AppDoaminPath + "\\ExtendAppFiles";
                CheckDirectory(extendAppPath);
                return extendAppPath;
            }
        }

        public static string TempPPTPath
        {
            get
            {
                string tempPPtPath = SystemDocumentPath + "\\TempPPT";
                CheckDirectory(tempPPtPath);
                return tempPPtPath;
            }
        }

        public static string TempFilesPath
        {
            get
            {
                string tempPath = SystemDocumentPath + "\\TempFiles";
                CheckDirectory(tempPath);
                return tempPath;
            }
        }

        public static string TempHomeworkImgPath
        {
            get
            {
                string tempPath = TempFilesPath + "\\HomeworkCompare";
                CheckDirectory(tempPath);
                return tempPath;
            }
        }

        public static string UploadTaskPath
        {
            get
            {
                string uploadpath = SystemDocumentPath + "\\UploadTasks";
                CheckDirectory(uploadpath);
                return uploadpath;
            }
        }

        public static string TrayPath
        {
            get
            {
                string trayPath = SystemDocumentPath + "\\Tray";
                CheckDirectory(trayPath);
                return trayPath;
            }
        }

        public static string TrayUploadTaskPath
        {
            get
            {
                string trayUploadPath = TrayPath + "\\UploadTask";
                CheckDirectory(trayUploadPath);
                return trayUploadPath;
            }
        }

        public static string TrayDownloadTaskPath
        {
            get
            {
                string trayDownloadPath = TrayPath + "\\DownloadTask";
                CheckDirectory(trayDownloadPath);
                
                return trayDownloadPath;
            }
        }


        public static string DocumentRootPath
        {
            get
            {
                string docPath = SystemDocumentPath + "\\Documents";
                CheckDirectory(docPath);
                return docPath;
            }
        }

        public static string ThemeOfCoursewarePath
        {
            get
            {
                string themeOfCoursewarePath = SystemDocumentPath + "\\Theme";
                CheckDirectory(themeOfCoursewarePath);
                return themeOfCoursewarePath;
            }
        }

        public static string StarPicPath
        {
            get
            {
                string starcachePath = SystemDocumentPath + "\\ApplicationData\\StarCache";
                CheckDirectory(starcachePath);
                return starcachePath;
            }
        }

        /// <summary>
        /// Only builds the path of a marker file. Unlike the folder getters it creates nothing, and
        /// it does not check whether the file exists.
        /// </summary>
        public static string LoginedTagFileName
        {
            get { return Path.Combine(SystemDocumentPath, "Logged"); }
        }
        /// <summary>
        /// 获取当前文档的缓存文件夹
        /// </summary>
        /// <param name="documentId"></param>
        /// <returns></returns>
        public static string GetDocumentRoot(Guid documentId)
        {
            // The Guid is formatted in its default hyphenated form, so the folder name is 36
            // characters long, for example ...\Documents\<guid>.
            string strDocRoootPath = DocumentRootPath + "\\" + documentId;
            CheckDirectory(strDocRoootPath);
            return strDocRoootPath;
        }
        /// <summary>
        /// 在当前文档的缓存文件夹下创建文件夹
        /// 用于缓存文档导入的MP3,MP4等文件
        /// </summary>
        /// <param name="documentId"></param>
        /// <returns></returns>
        public static string GetDocumentImportedFolder(Guid documentId)
        {
            string strDocFilePath = GetDocumentRoot(documentId) + "\\Files";
            CheckDirectory(strDocFilePath);
            return strDocFilePath;
        }

        public static string GetDocumentGameFolder(Guid documentId)
        {
            // Directory.CreateDirectory creates any missing parent folders, so Files is created
            // here even if GetDocumentImportedFolder was never called.
            string strGamePath = GetDocumentRoot(documentId) + @"\Files\GameConfig";
            CheckDirectory(strGamePath);
            return strGamePath;

        }

        public static string DocumentUserPath
        {
            get
            {
                string userPath = SystemDocumentPath + "\\UserAppData";
                CheckDirectory(userPath);
                return userPath;
            }
        }

        /// <summary>
        /// Returns only the file path. Reading DocumentUserPath creates the UserAppData folder but
        /// not this text file.
        /// </summary>
        public static string DocumentPrepareCustomizeToolBar
        {
            get { return DocumentUserPath + "\\PrepareCustomize.txt"; }
        }

        public static string DocumentTeachingCustomizeToolBar
        {
            get { return DocumentUserPath + "\\TeachingCustomize.txt"; }
        }

        public static string DocumentCurrentSubject
        {
            get { return DocumentUserPath + "\\CurrentSubject.txt"; }
        }
        public static string OperationManualPath
        {
            get
            {
                // The folder name contains a non-breaking space (U+00A0) rather than an ordinary
                // space, so the folder on disk must use that same character. No separator is added
                // before Operation, so this path relies on AppDoaminPath ending in a backslash.
                return AppDoaminPath + "Operation\u00A0Manual\\创维优课操作手册.pdf";
            }
        }

        public static string SubjectToolFlash
        {
            get
            {
                // The trailing backslash makes this path end in a separator, unlike the other
                // getters, so callers can append a file name directly.
                string subjectCachePath = DocumentRootPath + @"\SubjectFlashCache\";
                CheckDirectory(subjectCachePath);
                return subjectCachePath;
            }
        }

        public static string GetSystemDocumentPath()
        {
            return SystemDocumentPath;
        }

        /// <summary>
        /// Creates the folder, and any missing parents, when it is absent; an existing folder is
        /// left as it is. Errors such as an invalid path or denied access propagate to the calling
        /// getter.
        /// </summary>
        private static void CheckDirectory(string strPath)
        {
            if (!Directory.Exists(strPath))
            {
                Directory.CreateDirectory(strPath);
            }
        }
        /// <summary>
        /// The TempFilesPath getter creates the folder before Delete runs, so Delete normally finds
        /// it. Any failure, such as a file locked by another process, is swallowed and may leave
        /// part of the tree in place.
        /// </summary>
        public static void RmoveTempDirectory()
        {
            try
            {
                Directory.Delete(TempFilesPath, true);
            }
            catch (Exception)
            {
            }
            
        }

        /// <summary>
        /// Deletes every cached document folder under Documents, including SubjectFlashCache, and
        /// ignores failures in the same way.
        /// </summary>
        public static void RemoveDocumentDirectory()
        {
            try
            {
                Directory.Delete(DocumentRootPath, true);
            }
            catch (Exception)
            {
            }
            
        }
        public static void RemovePPTDirectory()
        {
            try
            {
                Directory.Delete(TempPPTPath,true);
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Private root for the game caches. Each public game getter below reads this first, which
        /// creates GameCache, and then creates its own subfolder.
        /// </summary>
        private static string GameCachePath
        {
            get
            {
                var gamePath = SystemDocumentPath + "\\ApplicationData\\GameCache";
                CheckDirectory(gamePath);
                return gamePath;
            }
        }
        public static string GamePreviewPath
        {
            get
            {
                var gamePreviewPath = GameCachePath + "\\PreviewCache";
                CheckDirectory(gamePreviewPath);
                return gamePreviewPath;
            }
        }
        public static string GameClassifyPath
        {
            get
            {
                var gameClassifyPath = GameCachePath + "\\Classify";
                CheckDirectory(gameClassifyPath);
                return gameClassifyPath;
            }
        }
        public static string GameFillBlankPath
        {
            get
            {
                var gameFillBlankPath = GameCachePath + "\\FillBlank";
                CheckDirectory(gameFillBlankPath);
                return gameFillBlankPath;
            }
        }
        public static string GamePairPath
        {
            get
            {
                var gamePairPath = GameCachePath + "\\Pair";
                CheckDirectory(gamePairPath);
                return gamePairPath;
            }
        }
        public static string GameGroupPath
        {
            get
            {
                var gameGroupPath = GameCachePath + "\\Group";
                CheckDirectory(gameGroupPath);
                return gameGroupPath;
            }
        }
        public static string GameChoicePath
        {
            get
            {
                var gameChoicePath = GameCachePath + "\\Choice";
                CheckDirectory(gameChoicePath);
                return gameChoicePath;
            }
        }
        public static string GameXiaoXiaoLePath
        {
            get
            {
                var gameChoicePath = GameCachePath + "\\XiaoXiaoLe";
                CheckDirectory(gameChoicePath);
                return gameChoicePath;
            }
        }
    }
}
