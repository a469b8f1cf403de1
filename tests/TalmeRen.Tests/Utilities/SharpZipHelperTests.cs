/*
 * Zips a folder that holds a top-level JSON file and a nested subfolder with a non-ASCII file name
 * and text. It unzips the archive into another folder and checks that DecomparessFile reports
 * success and that both files come back with the same relative paths and contents.
 */
using System;
using System.IO;
using TalmeRen.Utilities;
using Xunit;

namespace TalmeRen.Tests.Utilities
{
    public class SharpZipHelperTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "Part004Zip_" + Guid.NewGuid().ToString("N"));

        [Fact]
        public void ZipsAFolderAndUnzipsItWhole()
        {
            // Laid out like a saved courseware folder: files and subfolders at the top level.
            string folder = Path.Combine(dir, "doc");
            Directory.CreateDirectory(Path.Combine(folder, "Files", "GameConfig"));
            File.WriteAllText(Path.Combine(folder, "Pages.json"), "[{\"a\":1}]");
            // Chinese characters in both the name and the content check that entry names and text
            // survive the round trip.
            File.WriteAllText(Path.Combine(folder, "Files", "GameConfig", "图片.txt"), "内容");
            string zip = Path.Combine(dir, "doc.xbdx");

            // The paths come from the folder's contents, and the assertions expect Pages.json
            // directly under out rather than under out/doc.
            SharpZipHelper.CompressFile(IOHelper.Instance.GetPaths(folder), zip);
            string target = Path.Combine(dir, "out");
            bool ok = SharpZipHelper.DecomparessFile(zip, target);

            Assert.True(ok);
            Assert.Equal("[{\"a\":1}]", File.ReadAllText(Path.Combine(target, "Pages.json")));
            Assert.Equal("内容", File.ReadAllText(Path.Combine(target, "Files", "GameConfig", "图片.txt")));
        }

        public void Dispose()
        {
            if (Directory.Exists(dir))
            {
                Directory.Delete(dir, true);
            }
        }
    }
}
