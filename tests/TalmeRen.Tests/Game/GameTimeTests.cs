using TalmeRen.Entity.Game;
using TalmeRen.Enumerates;
using TalmeRen.Game.Common;
using TalmeRen.Utilities;
using Xunit;

namespace TalmeRen.Tests.Game
{
    /// <summary>
    /// The time limit each game starts its countdown with (CommonHelper.GetGameTime), as the start
    /// views and the editors show it.
    /// </summary>
    public class GameTimeTests
    {
        [Theory]
        [InlineData(SWGameLevel.Easy, 15)]
        [InlineData(SWGameLevel.Normal, 9)]
        [InlineData(SWGameLevel.Hard, 5)]
        public void ChoiceGivesEachQuestionLessTimeAsTheLevelRises(SWGameLevel level, int seconds)
        {
            Assert.Equal(seconds, CommonHelper.Instance.GetGameTime(SWGameType.Choice, level));
        }

        [Theory]
        [InlineData(SWGameLevel.Easy, 56)]
        [InlineData(SWGameLevel.Normal, 40)]
        [InlineData(SWGameLevel.Hard, 24)]
        public void XiaoXiaoLeAllowsSecondsPerCharacterByLevel(SWGameLevel level, int seconds)
        {
            // The editor and the start view count the characters of all words, e.g. 4 two-character words.
            var words = new[] { "春天", "夏天", "秋天", "冬天" };
            Assert.Equal(seconds, CommonHelper.Instance.GetGameTime(SWGameType.词语消消乐, level, words.CharCount()));
        }

        [Fact]
        public void UntimedGamesGetTheDefaultTen()
        {
            Assert.Equal(10, CommonHelper.Instance.GetGameTime(SWGameType.Classify, SWGameLevel.Hard, 6));
        }
    }
}
