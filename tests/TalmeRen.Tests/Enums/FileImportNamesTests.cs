using TalmeRen.Entity.GlobalVariables;
using TalmeRen.Enumerates;
using Xunit;

namespace TalmeRen.Tests.Enums
{
    public class FileImportNamesTests
    {
        [Theory]
        [InlineData(".mp4", SWFileType.Video, SWElementType.Video)]
        [InlineData(".mp3", SWFileType.Music, SWElementType.MusicList)]
        [InlineData(".png", SWFileType.Image, SWElementType.Image)]
        [InlineData(".swf", SWFileType.Animation, SWElementType.Flash)]
        [InlineData(".txt", SWFileType.Text, SWElementType.Label)]
        public void SuffixGivesTheKindsTheImportersRead(string suffix, SWFileType readerKind, SWElementType importKey)
        {
            // The file explorer (008) and the designer's drop handler (024) switch on the first
            // kind; the designer's importer groups files under the second and builds that item
            // (audio files become a music list).
            var kind = SWFileSuffix.CheckIfIsSupportImport(suffix);

            Assert.Equal(readerKind, kind);
            Assert.Equal(importKey, SWFileSuffix.ConvertToElementType(kind));
        }
    }
}
