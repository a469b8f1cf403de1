/*
 * Keeps one lazily built list of animation sound effects that merges the built-in entries with
 * user-added ones and stores both sets as JSON. The Instance getter sets every folder and config
 * path, creates the audio folders, and only then calls Init, which reads those paths. Init copies
 * the shipped config into the documents folder, reads it, and splices custom entries from the
 * custom config in just after the first built-in entry. AddCustomAudio copies a chosen file under
 * a generated name, inserts it at that same position, and rewrites both config files by splitting
 * the list on IsCustom.
 */
using TalmeRen.Animation.Entity;
using TalmeRen.Entity;
using TalmeRen.Utilities;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace TalmeRen.Animation
{
    /// <summary>
    /// 动画音效管理
    /// </summary>
    public class AnimationAudioManager
    {
        /// <summary>
        /// The shared instance; it is built and initialised on the first read of Instance.
        /// </summary>
        private static AnimationAudioManager instance;
        private AnimationAudioManager() { }
        public static AnimationAudioManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new AnimationAudioManager();
                    // Built-in media ship under the application domain folder, and Init reads the
                    // "Config" file in this folder.
                    instance.SystemAudioPath = IOHelper.Instance.CombinePath(GlobalVariables.SWAppPath.AppDoaminPath, "Resources\\Media\\AnimationAudio\\");
                    instance.AudioPath = IOHelper.Instance.CombinePath(GlobalVariables.SWAppPath.SystemDocumentPath, "Animation");
                    instance.CustomAudioPath = IOHelper.Instance.CombinePath(instance.AudioPath, "Audio");
                    // AudioConfigPath holds only custom entries, while SystemAudioConfigPath holds
                    // the copy of the built-in list.
                    instance.AudioConfigPath = IOHelper.Instance.CombinePath(GlobalVariables.SWAppPath.SystemDocumentPath, "Animation\\CustomConfig");
                    instance.SystemAudioConfigPath = IOHelper.Instance.CombinePath(GlobalVariables.SWAppPath.SystemDocumentPath, "Animation\\Config");
                    // Creates the folders only; Init creates the custom config file if it is
                    // absent.
                    IOHelper.Instance.CreateDir(instance.AudioPath);
                    IOHelper.Instance.CreateDir(instance.CustomAudioPath);
                    // Init must run after all the path properties above are set, because it reads
                    // every one of them.
                    instance.Init();
                }
                return instance;
            }
        }

        public string AudioPath
        {
            get; set;
        }
        public string SystemAudioPath
        {
            get; set;
        }
        public string CustomAudioPath
        {
            get; set;
        }
        public string AudioConfigPath
        {
            get; set;
        }
        public string SystemAudioConfigPath
        {
            get; set;
        }
        public ObservableCollection<AnimationAudio> LstAnimationAudio
        {
            get; set;
        }
        /// <summary>
        /// Does nothing once LstAnimationAudio exists, so later calls keep the current list,
        /// including added custom entries.
        /// </summary>
        public void Init()
        {
            if (LstAnimationAudio == null)
            {
                string jsonString;
                List<AnimationAudio> audios = new List<AnimationAudio>();
                // Any exception in copying, reading or parsing is swallowed, and the list is built
                // from whatever entries were gathered before the failure.
                try
                {
                    // The shipped config is copied to SystemAudioConfigPath before being read, so
                    // the built-in list is read from the documents copy.
                    IOHelper.Instance.CopyFile(IOHelper.Instance.CombinePath(SystemAudioPath, "Config"), SystemAudioConfigPath);
                    jsonString = IOHelper.Instance.Read(SystemAudioConfigPath);
                    audios.AddRange(JsonHelper.ToObject<ObservableCollection<AnimationAudio>>(jsonString));
                    if (IOHelper.Instance.ExistsFile(AudioConfigPath))
                    {
                        jsonString = IOHelper.Instance.Read(AudioConfigPath);
                        IEnumerable<AnimationAudio> customs;
                        if (!string.IsNullOrWhiteSpace(jsonString))
                        {
                            // Only entries flagged IsCustom are kept from the custom file. The
                            // filter is lazy and runs when the entries are added below.
                            customs = JsonHelper.ToObject<ObservableCollection<AnimationAudio>>(jsonString).Where(s => s.IsCustom == true);
                        }
                        else
                        {
                            customs = null;
                        }
                        // With built-ins [A,B,C] and customs [X,Y], the list becomes [A,X,Y,B,C].
                        // If there are no built-ins, the customs are simply appended.
                        if (audios.Any() && customs != null)
                        {
                            audios.InsertRange(1, customs);
                        }
                        else if (customs != null)
                        {
                            audios.AddRange(customs);
                        }
                    }
                    else
                    {
                        // On a first run an empty file is created. The next run reads it as
                        // whitespace, so customs stays null.
                        IOHelper.Instance.CreateNewFile(AudioConfigPath);
                    }
                }
                catch (Exception)
                {
                }
                // Runs even after a swallowed exception, so LstAnimationAudio is not left null
                // once Init has run.
                LstAnimationAudio = new ObservableCollection<AnimationAudio>(audios);
            }
        }
        /// <summary>
        /// 检查路径下是否存在相同的音效文件
        /// </summary>
        public bool CheckSamePath(string path)
        {
            // Only custom entries are compared, by file name without folder: against the stored
            // Path (the generated copy's name) or against the added file's name, Name plus
            // the copy's extension.
            return LstAnimationAudio.Any(audio => audio.IsCustom && (IOHelper.Instance.GetFileName(path) == audio.Path
                || IOHelper.Instance.GetFileName(path) == audio.Name + IOHelper.Instance.GetExtension(audio.Path)));
        }
        public void AddCustomAudio(string path)
        {
            // The copy gets a generated name in the custom folder and keeps the source file's
            // extension.
            string fileName = IOHelper.Instance.CreateTempFileName(CustomAudioPath, IOHelper.Instance.GetExtension(path));
            string p = IOHelper.Instance.CombinePath(CustomAudioPath, fileName);
            IOHelper.Instance.CopyFile(path, p);
            // Name keeps the source file's name without extension, while Path stores only the
            // copy's file name, not a full path.
            AnimationAudio audio = new AnimationAudio
            {
                IsCustom = true,
                Name = IOHelper.Instance.GetFileNameWithoutExtension(path),
                Path = IOHelper.Instance.GetFileName(fileName)
            };
            // Goes after the first entry; on an empty list it becomes the only entry.
            LstAnimationAudio.Insert(Math.Min(1, LstAnimationAudio.Count), audio);
            // Both configs are rewritten after every add: custom entries go to AudioConfigPath and
            // built-in ones to SystemAudioConfigPath.
            string jsonString = (new ObservableCollection<AnimationAudio>(LstAnimationAudio.Where(s => s.IsCustom == true))).ToJson();
            IOHelper.Instance.Write(AudioConfigPath, jsonString);
            jsonString = (new ObservableCollection<AnimationAudio>(LstAnimationAudio.Where(s => s.IsCustom == false))).ToJson();
            IOHelper.Instance.Write(SystemAudioConfigPath, jsonString);
        }
    }
}
