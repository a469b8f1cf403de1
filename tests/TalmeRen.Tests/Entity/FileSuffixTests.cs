/*
 * Checks the two lookups chained at import: a file suffix to its SWFileType, then that type to the
 * element type built for it. The cases show that suffix matching ignores letter case, and that
 * documents and unknown suffixes both end as DefaultControl.
 */
using TalmeRen.Entity.GlobalVariables;
using TalmeRen.Enumerates;
using Xunit;

namespace TalmeRen.Tests.Entity
{
    public class FileSuffixTests
    {
        [Theory]
        [InlineData(".JPG", SWFileType.Picture, SWElementType.PictureControl)]
        [InlineData(".Mp4", SWFileType.Video, SWElementType.VideoControl)]
        [InlineData(".mp3", SWFileType.Audio, SWElementType.AudioControl)]
        [InlineData(".Swf", SWFileType.Animation, SWElementType.SwfControl)]
        [InlineData(".XBDX", SWFileType.TeachingDocument, SWElementType.DefaultControl)]
        [InlineData(".abc", SWFileType.Default, SWElementType.DefaultControl)]
        public void ImportedFileKindAndItsElementType(string suffix, SWFileType fileType, SWElementType elementType)
        {
            var kind = SWFileSuffix.CheckIfIsSupportImport(suffix);

            Assert.Equal(fileType, kind);
            Assert.Equal(elementType, SWFileSuffix.ConvertToElementType(kind));
        }
    }
}
