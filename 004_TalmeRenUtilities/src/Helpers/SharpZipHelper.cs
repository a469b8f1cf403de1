/*
 * Builds zip archives from files and folders with SharpZipLib and extracts them with FastZip.
 * CompressFile places each given path at the archive root under its own name. Folders go through
 * AddDirectory, which recurses and hands every file to AddFile, so entry names build up as
 * folder/sub/file. UnZip throws on failure, while DecomparessFile wraps it and turns I/O, zip and
 * access errors into false.
 */
using System;
using System.IO;
using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.Zip;

namespace TalmeRen.Utilities
{
    /// <summary>
    /// Zip 压缩与解压（SharpZipLib）
    /// </summary>
    public static class SharpZipHelper
    {
        /// <summary>
        /// 把文件与文件夹压缩到 zipPath；每一项放在压缩包根下，文件夹连同其内容
        /// </summary>
        public static void CompressFile(string[] paths, string zipPath)
        {
            using (var zip = new ZipOutputStream(File.Create(zipPath)))
            {
                // Level 6 on SharpZipLib's 0–9 scale, between store-only and maximum compression.
                zip.SetLevel(6);
                foreach (string path in paths)
                {
                    // Trailing separators are trimmed first because Path.GetFileName of C:\data\
                    // is empty; trimmed, it gives data.
                    string name = Path.GetFileName(path.TrimEnd('\\', '/'));
                    if (Directory.Exists(path))
                    {
                        AddDirectory(zip, path, name);
                    }
                    else
                    {
                        AddFile(zip, path, name);
                    }
                }
            }
        }

        /// <summary>
        /// 解压到目录，失败时抛出异常
        /// </summary>
        public static void UnZip(string zipPath, string targetDir)
        {
            // Creates the target folder first; CreateDirectory does nothing when the folder
            // already exists.
            Directory.CreateDirectory(targetDir);
            new FastZip().ExtractZip(zipPath, targetDir, null);
        }

        /// <summary>
        /// 解压到目录，返回是否成功
        /// </summary>
        public static bool DecomparessFile(string zipPath, string targetDir)
        {
            try
            {
                UnZip(zipPath, targetDir);
                return true;
            }
            catch (Exception ex) when (ex is IOException || ex is ZipException || ex is UnauthorizedAccessException)
            {
                // Any other exception type still propagates to the caller.
                return false;
            }
        }

        private static void AddDirectory(ZipOutputStream zip, string dir, string entryName)
        {
            string[] files = Directory.GetFiles(dir);
            string[] dirs = Directory.GetDirectories(dir);
            // An empty folder has no file entries to imply it, so it is written as an entry whose
            // name ends in "/", which zip readers treat as a directory.
            if (files.Length == 0 && dirs.Length == 0)
            {
                zip.PutNextEntry(new ZipEntry(ZipEntry.CleanName(entryName) + "/") { IsUnicodeText = true });
                zip.CloseEntry();
            }
            foreach (string file in files)
            {
                // Entry names always use "/" whatever the local separator, e.g. docs/a.txt.
                AddFile(zip, file, entryName + "/" + Path.GetFileName(file));
            }
            foreach (string sub in dirs)
            {
                AddDirectory(zip, sub, entryName + "/" + Path.GetFileName(sub));
            }
        }

        private static void AddFile(ZipOutputStream zip, string file, string entryName)
        {
            // IsUnicodeText sets the UTF-8 name flag so that non-ASCII file names, such as Chinese
            // ones, keep their characters in the archive.
            var entry = new ZipEntry(ZipEntry.CleanName(entryName))
            {
                DateTime = File.GetLastWriteTime(file),
                IsUnicodeText = true
            };
            zip.PutNextEntry(entry);
            using (FileStream stream = File.OpenRead(file))
            {
                // Copies through a 4096-byte buffer straight into the open entry, so the file is
                // never held in memory whole.
                StreamUtils.Copy(stream, zip, new byte[4096]);
            }
            zip.CloseEntry();
        }
    }
}
