/*
 * Wraps System.IO calls for paths, files and folders, plus WPF and Windows Forms file dialogs and
 * per-user isolated storage, behind one lazily created instance. Most methods keep no state and
 * pass straight through, but several first create a missing parent folder through CreateDir, and
 * deletes go through DeleteFile so attributes are cleared. Copying into a folder names the copy
 * with RenameByFileExists so nothing is overwritten, and folders are copied through the recursive
 * CopyDir. Dialogs return an empty string on cancel, and isolated storage treats each key as a
 * file name in the user store.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Text;
using System.Threading;
using TalmeRen.Utilities.Struct;

namespace TalmeRen.Utilities
{
    /// <summary>
    /// 文件与目录操作、文件对话框以及独立存储的读写
    /// </summary>
    public class IOHelper
    {
        private static IOHelper instance;

        public static IOHelper Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new IOHelper();
                }
                return instance;
            }
        }

        #region 路径
        public string CombinePath(string path1, string path2)
        {
            // A rooted second part would make Path.Combine drop the first, so leading slashes are
            // trimmed: C:\a with \b.txt gives C:\a\b.txt rather than \b.txt; null parts act as
            // empty.
            return Path.Combine(path1 ?? string.Empty, (path2 ?? string.Empty).TrimStart('\\', '/'));
        }

        public string GetDirectoryPath(string path)
        {
            return Path.GetDirectoryName(path);
        }

        public string GetFileName(string path)
        {
            return Path.GetFileName(path);
        }

        public string GetFileNameWithoutExtension(string path)
        {
            return Path.GetFileNameWithoutExtension(path);
        }

        public string GetExtension(string path)
        {
            return Path.GetExtension(path);
        }

        /// <summary>
        /// 目录下以 Guid 命名的新文件路径，extension 含点，如 ".png"
        /// </summary>
        public string CreateTempFileName(string directory, string extension)
        {
            // No existence check is made; uniqueness rests on the new Guid, which is 36 characters
            // long in this default format.
            return Path.Combine(directory, Guid.NewGuid().ToString() + extension);
        }

        /// <summary>
        /// 与 CreateTempFileName 相同，但目录不存在时先创建目录
        /// </summary>
        public string CreateFilePathByDirectory(string directory, string extension)
        {
            CreateDir(directory);
            return CreateTempFileName(directory, extension);
        }

        /// <summary>
        /// 文件已存在时在文件名后加 (1)、(2)… 直到不重名，如 a.pdf 变为 a(1).pdf
        /// </summary>
        public string RenameByFileExists(string path)
        {
            // Folders are checked as well as files, because CopyFileToTargetFolder also names
            // copied folders through this method.
            if (!File.Exists(path) && !Directory.Exists(path))
            {
                return path;
            }
            // GetDirectoryName can return null, as it does for a root path; the empty string keeps
            // Path.Combine from throwing.
            string dir = Path.GetDirectoryName(path) ?? string.Empty;
            string name = Path.GetFileNameWithoutExtension(path);
            string ext = Path.GetExtension(path);
            string result;
            int index = 1;
            do
            {
                // Because index++ is a post-increment, 1 is tried first; a.tar.gz becomes
                // a.tar(1).gz since only the last extension is split off, and a folder named docs
                // becomes docs(1).
                result = Path.Combine(dir, $"{name}({index++}){ext}");
            }
            while (File.Exists(result) || Directory.Exists(result));
            return result;
        }
        #endregion

        #region 文件
        public bool ExistsFile(string path)
        {
            return !string.IsNullOrEmpty(path) && File.Exists(path);
        }

        public long GetFileSize(string path)
        {
            // FileInfo.Length throws FileNotFoundException when the file is absent.
            return new FileInfo(path).Length;
        }

        /// <summary>
        /// 创建空文件（连同所在目录）；文件已存在时返回 false
        /// </summary>
        public bool CreateNewFile(string path)
        {
            if (File.Exists(path))
            {
                return false;
            }
            CreateDir(Path.GetDirectoryName(path));
            // File.Create returns an open stream, and disposing it at once closes the file so it
            // is not left locked.
            File.Create(path).Dispose();
            return true;
        }

        public string Read(string path)
        {
            return File.ReadAllText(path, Encoding.UTF8);
        }

        /// <summary>
        /// 按 BOM 识别编码；没有 BOM 时按 UTF-8 读，不是合法 UTF-8 则按系统默认编码（如 GBK）读
        /// </summary>
        public string ReadAutoEncoding(string path)
        {
            byte[] bytes = File.ReadAllBytes(path);
            // This strict UTF8Encoding throws on bytes that are not valid UTF-8 instead of
            // inserting replacement characters, which is what lets the catch below switch
            // encodings; a BOM, if present, takes precedence.
            using (var reader = new StreamReader(new MemoryStream(bytes), new UTF8Encoding(false, true), true))
            {
                try
                {
                    return reader.ReadToEnd();
                }
                catch (DecoderFallbackException)
                {
                    // The whole byte array is decoded again with Encoding.Default, not just the
                    // part after the point where decoding failed.
                    return Encoding.Default.GetString(bytes);
                }
            }
        }

        /// <summary>
        /// 以 UTF-8 覆盖写入。OpenOrCreate 加截断，隐藏文件也能写入
        /// </summary>
        public void Write(string path, string content)
        {
            using (var stream = new FileStream(path, FileMode.OpenOrCreate, FileAccess.Write))
            {
                // OpenOrCreate keeps the old bytes, so without setting the length to zero a
                // shorter text would leave the tail of the old file behind.
                stream.SetLength(0);
                // Null content writes an empty file, and GetBytes adds no BOM.
                byte[] bytes = Encoding.UTF8.GetBytes(content ?? string.Empty);
                stream.Write(bytes, 0, bytes.Length);
            }
        }

        /// <summary>
        /// 目录或文件不存在时先创建再写入
        /// </summary>
        public void WriteOrCreate(string path, string content)
        {
            CreateDir(Path.GetDirectoryName(path));
            Write(path, content);
        }

        public MemoryStream GetMemoryStream(string path)
        {
            // The file is read whole and closed before returning, so the stream does not keep it
            // open.
            return new MemoryStream(File.ReadAllBytes(path));
        }

        public void CopyFile(string sourcePath, string targetPath)
        {
            CreateDir(Path.GetDirectoryName(targetPath));
            File.Copy(sourcePath, targetPath, true);
        }

        /// <summary>
        /// 把文件（或文件夹）拷入目标文件夹；重名时改名，不覆盖
        /// </summary>
        public FilePathOldAndNew CopyFileToTargetFolder(string path, string targetFolder)
        {
            CreateDir(targetFolder);
            // Trailing slashes are trimmed so that a folder path such as C:\x\docs\ still yields
            // the name docs instead of an empty name.
            string target = RenameByFileExists(Path.Combine(targetFolder, Path.GetFileName(path.TrimEnd('\\', '/'))));
            if (Directory.Exists(path))
            {
                CopyDir(path, target);
            }
            else
            {
                File.Copy(path, target);
            }
            return new FilePathOldAndNew { RealPath = path, NewCopyedPath = target };
        }

        public void DeleteFile(string path)
        {
            if (ExistsFile(path))
            {
                // File.Delete throws UnauthorizedAccessException on a read-only file, so the
                // attributes are reset first.
                File.SetAttributes(path, FileAttributes.Normal);
                File.Delete(path);
            }
        }

        /// <summary>
        /// 文件被占用时每秒重试一次，最多 times 次
        /// </summary>
        public bool ForceToDeleteFile(string path, int times)
        {
            // If times is zero or less, nothing is attempted and the method returns false.
            for (int i = 0; i < times; i++)
            {
                try
                {
                    // DeleteFile does nothing when the file is already gone, so a missing file
                    // counts as success.
                    DeleteFile(path);
                    return true;
                }
                catch (IOException)
                {
                }
                catch (UnauthorizedAccessException)
                {
                }
                // This is reached only after a failed attempt; the wait also follows the last try,
                // so a complete failure takes about times seconds.
                Thread.Sleep(1000);
            }
            return false;
        }

        /// <summary>
        /// 在目录及其子目录中按文件名查找，找不到时返回 null
        /// </summary>
        public string FindFileWithReturn(string directory, string fileName)
        {
            if (!Directory.Exists(directory))
            {
                return null;
            }
            // fileName may contain * and ? wildcards; when several files match, the first one
            // GetFiles returns is used, and that order is not guaranteed.
            return Directory.GetFiles(directory, fileName, SearchOption.AllDirectories).FirstOrDefault();
        }
        #endregion

        #region 目录
        public bool ExistsDir(string path)
        {
            return !string.IsNullOrEmpty(path) && Directory.Exists(path);
        }

        public void CreateDir(string path)
        {
            // Null or empty is ignored, which lets callers pass GetDirectoryName of a bare file
            // name; CreateDirectory also creates any missing parents.
            if (!string.IsNullOrEmpty(path) && !Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
        }

        public void DeleteDir(string path, bool recursive = true)
        {
            if (ExistsDir(path))
            {
                // With recursive set to false, a folder that is not empty makes Directory.Delete
                // throw IOException.
                Directory.Delete(path, recursive);
            }
        }

        /// <summary>
        /// 清空目录内容，保留目录本身
        /// </summary>
        public void ClearDir(string path)
        {
            if (!ExistsDir(path))
            {
                return;
            }
            foreach (string file in Directory.GetFiles(path))
            {
                // Top-level files go through DeleteFile so read-only ones are cleared; subfolders
                // are removed whole.
                DeleteFile(file);
            }
            foreach (string dir in Directory.GetDirectories(path))
            {
                Directory.Delete(dir, true);
            }
        }

        public void CopyDir(string sourceDir, string targetDir)
        {
            CreateDir(targetDir);
            foreach (string file in Directory.GetFiles(sourceDir))
            {
                // Files already in the target are overwritten, so copying into an existing folder
                // merges into it.
                File.Copy(file, Path.Combine(targetDir, Path.GetFileName(file)), true);
            }
            foreach (string dir in Directory.GetDirectories(sourceDir))
            {
                // Recurses into each subfolder and builds the same relative tree under the target.
                CopyDir(dir, Path.Combine(targetDir, Path.GetFileName(dir)));
            }
        }

        public string[] GetFiles(string directory)
        {
            return Directory.GetFiles(directory);
        }

        public string[] GetDirectories(string directory)
        {
            return Directory.GetDirectories(directory);
        }

        /// <summary>
        /// 目录下第一层的文件与文件夹
        /// </summary>
        public string[] GetPaths(string directory)
        {
            return Directory.GetFileSystemEntries(directory);
        }

        /// <summary>
        /// 在目录及其子目录中按名称查找文件夹，找不到时返回 null
        /// </summary>
        public string FindForderWithReturn(string directory, string folderName)
        {
            if (!Directory.Exists(directory))
            {
                return null;
            }
            return Directory.GetDirectories(directory, folderName, SearchOption.AllDirectories).FirstOrDefault();
        }
        #endregion

        #region 对话框
        /// <summary>
        /// 取消时返回空字符串
        /// </summary>
        public string OpenFileDialog(string filter)
        {
            var dialog = new Microsoft.Win32.OpenFileDialog { Filter = filter };
            // ShowDialog returns bool?, so comparing with true treats null the same as cancel.
            return dialog.ShowDialog() == true ? dialog.FileName : string.Empty;
        }

        /// <summary>
        /// 取消时返回空字符串
        /// </summary>
        public string SaveFileDialog(string filter, string title, string fileName)
        {
            var dialog = new Microsoft.Win32.SaveFileDialog { Filter = filter, Title = title, FileName = fileName };
            return dialog.ShowDialog() == true ? dialog.FileName : string.Empty;
        }

        /// <summary>
        /// 取消时返回空字符串
        /// </summary>
        public string FolderBrowserDialog(string description)
        {
            using (var dialog = new System.Windows.Forms.FolderBrowserDialog { Description = description })
            {
                return dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK ? dialog.SelectedPath : string.Empty;
            }
        }
        #endregion

        #region 独立存储
        /// <summary>
        /// 没有该键时返回空字符串
        /// </summary>
        public string GetIsolatedStorageFileByKey(string key)
        {
            // The store is scoped per user and per assembly, so another assembly does not see
            // these keys.
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForAssembly())
            {
                if (!store.FileExists(key))
                {
                    return string.Empty;
                }
                using (var stream = new IsolatedStorageFileStream(key, FileMode.Open, FileAccess.Read, store))
                using (var reader = new StreamReader(stream, Encoding.UTF8))
                {
                    return reader.ReadToEnd();
                }
            }
        }

        /// <summary>
        /// 键不存在时新建；存在时按 mode 打开后写入
        /// </summary>
        public void SetIsolatedStorageFileByKey(string key, string value, FileMode mode = FileMode.Create)
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForAssembly())
            using (var stream = new IsolatedStorageFileStream(key, store.FileExists(key) ? mode : FileMode.Create, FileAccess.Write, store))
            using (var writer = new StreamWriter(stream, Encoding.UTF8))
            {
                writer.Write(value);
            }
        }
        #endregion
    }
}
