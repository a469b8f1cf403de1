/*
 * Deserializes JSON into FileItem with Newtonsoft.Json and checks what the item derives from it.
 * The extension and the file type come from the courseware name, and the update time is turned
 * from epoch milliseconds into a local date-time string.
 */
using System;
using Newtonsoft.Json;
using TalmeRen.ViewModels.Cloud;
using Xunit;

namespace TalmeRen.Tests.Cloud
{
    public class FileItemJsonTests
    {
        [Fact]
        public void CoursewareNameAndUpdateTimeFillTheItem()
        {
            var item = JsonConvert.DeserializeObject<FileItem>(
                "{\"id\":\"7\",\"parentId\":\"00000000000000000000\",\"coursewareName\":\"lesson.XBDX\",\"updateTime\":1700000000000,\"createTime\":\"2023-11-14\"}");

            Assert.Equal("lesson.XBDX", item.CoursewareName);
            Assert.Equal(".XBDX", item.Extension);
            // The suffix lists come first, and the courseware suffix is among the teaching documents.
            Assert.Equal(EnumFileType.Doc, item.FileType);
            Assert.Equal(1700000000000L, item.L_UpdateTime);
            // The expected text is built the same way, from the local time of those milliseconds,
            // so the assertion does not depend on the machine's time zone.
            Assert.Equal(DateTimeOffset.FromUnixTimeMilliseconds(1700000000000L).LocalDateTime.ToString("yyyy-MM-dd HH:mm:ss"), item.UpdateTime);
            Assert.Equal("2023-11-14", item.CreateTime);
        }

        /// <summary>
        /// The suffixes are written in upper case here, and a name with no suffix at all falls to
        /// Unknow.
        /// </summary>
        [Theory]
        [InlineData("clip.MP3", EnumFileType.Media)]
        [InlineData("photo.JPG", EnumFileType.Pic)]
        [InlineData("noextension", EnumFileType.Unknow)]
        public void ExtensionPicksTheFileType(string name, EnumFileType type)
        {
            var item = JsonConvert.DeserializeObject<FileItem>("{\"coursewareName\":\"" + name + "\"}");

            Assert.Equal(type, item.FileType);
        }
    }
}
