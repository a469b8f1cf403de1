using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using TalmeRen.Animation;
using TalmeRen.Animation.Entity;
using TalmeRen.Entity.GlobalVariables;
using TalmeRen.Utilities;
using Xunit;

namespace TalmeRen.Tests.Animation
{
    /// <summary>
    /// The sound list of the animation panels: the built-in sounds shipped in the install folder's
    /// AnimationAudio Config, then the user's own sounds, kept in the document folder. The manager is
    /// one instance per process, so the whole job is one test.
    /// </summary>
    public class AnimationAudioManagerTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "Part019Audio_" + Guid.NewGuid().ToString("N"));

        [Fact]
        public void ListsTheShippedSoundsThenKeepsAnAddedOneAfterTheFirst()
        {
            string appDir = Path.Combine(dir, "app") + Path.DirectorySeparatorChar;
            string shippedConfig = IOHelper.Instance.CombinePath(IOHelper.Instance.CombinePath(appDir, "Resources\\Media\\AnimationAudio\\"), "Config");
            Directory.CreateDirectory(Path.GetDirectoryName(shippedConfig));
            File.WriteAllText(shippedConfig, new ObservableCollection<AnimationAudio>
            {
                new AnimationAudio { Name = "无", Path = "" },
                new AnimationAudio { Name = "鼓掌", Path = "applause.wav" },
                new AnimationAudio { Name = "风铃", Path = "chime.wav" }
            }.ToJson());
            string source = Path.Combine(dir, "mine", "bell.mp3");
            Directory.CreateDirectory(Path.GetDirectoryName(source));
            File.WriteAllText(source, "sound");

            string oldApp = SWAppPath.AppDoaminPath, oldDocs = SWAppPath.SystemDocumentPath;
            SWAppPath.AppDoaminPath = appDir;
            SWAppPath.SystemDocumentPath = Path.Combine(dir, "docs");
            AnimationAudioManager manager;
            try
            {
                manager = AnimationAudioManager.Instance;
            }
            finally
            {
                SWAppPath.AppDoaminPath = oldApp;
                SWAppPath.SystemDocumentPath = oldDocs;
            }

            Assert.Equal(new[] { "无", "鼓掌", "风铃" }, manager.LstAnimationAudio.Select(a => a.Name));
            Assert.False(manager.CheckSamePath(source));

            manager.AddCustomAudio(source);

            AnimationAudio added = manager.LstAnimationAudio[1];
            Assert.True(added.IsCustom);
            Assert.Equal("bell", added.Name);
            Assert.True(manager.CheckSamePath(added.Path));
            // Adding the same file again is caught, though the copy was stored under another name.
            Assert.True(manager.CheckSamePath(source));

            // The next start reads the shipped list again and the user's sound from its own file.
            manager.LstAnimationAudio = null;
            manager.Init();
            Assert.Equal(new[] { "无", "bell", "鼓掌", "风铃" }, manager.LstAnimationAudio.Select(a => a.Name));
            Assert.Equal(added.Path, manager.LstAnimationAudio[1].Path);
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
