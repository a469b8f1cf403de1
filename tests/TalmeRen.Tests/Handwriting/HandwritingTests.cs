using TalmeRen.Handwriting.DAL;
using TalmeRen.Handwriting.Model;
using Xunit;

namespace TalmeRen.Tests.Handwriting
{
    public class HandwritingTests
    {
        // The languages RecognizeService walks through when a result is unusable.
        [Theory]
        [InlineData("zh-CHT", 31747)]
        [InlineData("zh-CHS", 2052)]
        [InlineData("fr", 1036)]
        [InlineData("en", 2057)]
        [InlineData("en-us", 1033)]
        [InlineData("ko", 1042)]
        [InlineData(Constants.ChineseSimplified, 2052)]
        public void GetLanguageId_GivesTheRecognizerLanguage(string language, int languageId)
        {
            Assert.Equal(languageId, Constants.GetLanguageId(language));
        }

        // A cell keeps its character when the dictionary can't be read: the lookup must give
        // null, not an empty character that LoadInfo would copy over it.
        [Fact]
        public void QueryByCharacter_WithoutDictionaryDatabase_GivesNull()
        {
            Assert.Null(ChsCharacterHelper.Instance.QueryByCharacter("好"));
        }
    }
}
