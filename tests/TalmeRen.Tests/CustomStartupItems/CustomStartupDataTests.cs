/*
 * Saves the launcher's CustomStartupData to XML and loads it back. A loaded object remembers its
 * file, and a save with no path writes back to that file. A missing file, a broken file or a file
 * with the wrong root loads as null, and an IsApp missing from the file defaults to true. Each
 * test instance works in its own temp folder, deleted in Dispose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using TalmeRen.CustomStartupItems.XmlConfigData;
using Xunit;

namespace TalmeRen.Tests.CustomStartupItems
{
    public class CustomStartupDataTests : IDisposable
    {
        /// <summary>
        /// A GUID makes the folder unique per test instance; it is created in the constructor and
        /// removed with its contents in Dispose.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "Part040_" + Guid.NewGuid().ToString("N"));

        public CustomStartupDataTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        [Fact]
        public void LauncherItemsSavedToXmlLoadBackAndSaveToTheFileTheyCameFrom()
        {
            var path = Path.Combine(dir, "CustomStartup.xml");
            var data = new CustomStartupData
            {
                MaxCount = 7,
                Items = new List<CustomStartupItemData>
                {
                    new CustomStartupItemData { ItemIndex = 0, ItemPath = @"C:\Tools\notepad.exe", ItemName = "notep...", IsFixed = true },
                    new CustomStartupItemData { ItemIndex = 1, ItemPath = @"C:\Links\Paint.lnk", ItemName = "Paint.lnk", IsApp = false }
                }
            };
            // The save reports success as a bool rather than throwing.
            Assert.True(data.SaveCustomStartupDataAsFile(path));

            var loaded = CustomStartupData.LoadCustomStartupData(path);

            Assert.Equal(7, loaded.MaxCount);
            // The loaded object remembers the file it came from; this is what a save with an empty
            // path falls back on.
            Assert.Equal(path, loaded.CustomStartupDataFilePath);
            Assert.Equal(2, loaded.Items.Count);
            Assert.Equal(@"C:\Tools\notepad.exe", loaded.Items[0].ItemPath);
            Assert.Equal("notep...", loaded.Items[0].ItemName);
            Assert.True(loaded.Items[0].IsFixed);
            // Item 0 never set IsApp but reads back true, so true is the default.
            Assert.True(loaded.Items[0].IsApp);
            Assert.Equal(1, loaded.Items[1].ItemIndex);
            Assert.False(loaded.Items[1].IsFixed);
            Assert.False(loaded.Items[1].IsApp);

            // EditComplete saves with no argument: the remembered path is used.
            loaded.Items.RemoveAt(0);
            // An empty string counts as no path and writes to the remembered file, which now holds
            // only the second item.
            Assert.True(loaded.SaveCustomStartupDataAsFile(""));
            var again = CustomStartupData.LoadCustomStartupData(path);
            Assert.Single(again.Items);
            Assert.Equal(@"C:\Links\Paint.lnk", again.Items[0].ItemPath);
        }

        [Fact]
        public void MissingOrCorruptFileLoadsAsNothing()
        {
            // A missing file gives null rather than an exception.
            Assert.Null(CustomStartupData.LoadCustomStartupData(Path.Combine(dir, "none.xml")));

            var corrupt = Path.Combine(dir, "corrupt.xml");
            // The XML is cut off mid-document.
            File.WriteAllText(corrupt, "<CustomStartupData><MaxCount>7</MaxCount><Items>");
            Assert.Null(CustomStartupData.LoadCustomStartupData(corrupt));

            var other = Path.Combine(dir, "other.xml");
            // The XML is well formed, but its root is not CustomStartupData.
            File.WriteAllText(other, "<Settings><MaxCount>7</MaxCount></Settings>");
            Assert.Null(CustomStartupData.LoadCustomStartupData(other));
        }

        [Fact]
        public void SavingWithNoPathAndNoneRememberedFails()
        {
            // Not loaded from any file, so there is no remembered path and the save returns false.
            Assert.False(new CustomStartupData { MaxCount = 7 }.SaveCustomStartupDataAsFile());
        }

        [Fact]
        public void ItemWithoutIsAppInTheFileCountsAsAnApp()
        {
            var path = Path.Combine(dir, "old.xml");
            // The item has no IsApp element, as in files written before that field existed.
            File.WriteAllText(path,
                "<?xml version=\"1.0\"?><CustomStartupData><MaxCount>4</MaxCount><Items>" +
                "<CustomStartupItemData><ItemIndex>0</ItemIndex><ItemPath>a.exe</ItemPath><ItemName>a.exe</ItemName><IsFixed>false</IsFixed></CustomStartupItemData>" +
                "</Items></CustomStartupData>");

            var loaded = CustomStartupData.LoadCustomStartupData(path);

            Assert.True(loaded.Items[0].IsApp);
            Assert.Equal(4, loaded.MaxCount);
        }
    }
}
