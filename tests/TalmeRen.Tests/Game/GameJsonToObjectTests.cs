/*
 * Calls the private CopyFileToDocument through reflection with two template folders, each holding
 * a bgm.mp3 with different content. It checks that each returned path reads back its own game's
 * text, so the second copy neither overwrites nor reuses the first. SystemDocumentPath is static;
 * it points into the test folder only for these calls and is restored in finally.
 */
using System;
using System.IO;
using System.Reflection;
using TalmeRen.Entity.GlobalVariables;
using TalmeRen.Game.Common;
using Xunit;

namespace TalmeRen.Tests.Game
{
    /// <summary>
    /// Loading a game template copies its audio into the temp folder (GameJsonToObject's
    /// CopyFileToDocument), and the game plays that copy.
    /// </summary>
    public class GameJsonToObjectTests : IDisposable
    {
        /// <summary>
        /// A new GUID per test instance keeps runs apart, and Dispose removes the whole folder
        /// afterwards.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "Part028Json_" + Guid.NewGuid().ToString("N"));

        [Fact]
        public void TwoGamesWithTheSameAudioFileNameEachPlayTheirOwn()
        {
            foreach (var game in new[] { "gameA", "gameB" })
            {
                Directory.CreateDirectory(Path.Combine(dir, game));
                File.WriteAllText(Path.Combine(dir, game, "bgm.mp3"), game);
            }
            // NonPublic | Instance is needed because the method is a private instance method; if
            // it is renamed, GetMethod returns null and the Invoke calls fail.
            var copy = typeof(GameJsonToObject).GetMethod("CopyFileToDocument", BindingFlags.NonPublic | BindingFlags.Instance);
            string oldDocs = SWAppPath.SystemDocumentPath;
            SWAppPath.SystemDocumentPath = Path.Combine(dir, "docs");
            try
            {
                var first = (string)copy.Invoke(GameJsonToObject.Instance, new object[] { Path.Combine(dir, "gameA"), "bgm.mp3" });
                var second = (string)copy.Invoke(GameJsonToObject.Instance, new object[] { Path.Combine(dir, "gameB"), "bgm.mp3" });

                Assert.Equal("gameA", File.ReadAllText(first));
                Assert.Equal("gameB", File.ReadAllText(second));
            }
            finally
            {
                SWAppPath.SystemDocumentPath = oldDocs;
            }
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
