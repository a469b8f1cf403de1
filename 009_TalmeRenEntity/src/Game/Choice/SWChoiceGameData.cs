/*
 * Holds the runtime state of a choice-question game on top of SWGameData. It keeps the current
 * question index plus the bullet, machine, stem, option and option-point values that
 * SWChoiceConfig also declares, but not its Level. None of its members carry JSON attributes.
 * HasNext compares the current index with the number of children under TitleInfo to tell whether
 * another question follows, so TitleInfo must be assigned before HasNext is called.
 */
using System.Collections.Generic;

namespace TalmeRen.Entity.Game.Choice
{
    /// <summary>
    /// 选择题游戏数据
    /// </summary>
    public class SWChoiceGameData : SWGameData
    {
        /// <summary>
        /// 题目顺序
        /// </summary>
        private int questionIndex;
        /// <summary>
        /// 子弹飞出效果音乐
        /// </summary>
        string bulletPath;
        /// <summary>
        /// 子弹图片
        /// </summary>
        GameImageInfo bulletinfo;
        /// <summary>
        /// 机器人
        /// </summary>
        SWMachineInfo machineinfo;
        /// <summary>
        /// 题干
        /// </summary>
        SWChoiceTitle titleinfo;
        /// <summary>
        /// 答案
        /// </summary>
        SWChoiceOption answerinfo;
        /// <summary>
        /// 答案
        /// </summary>
        List<SWChoiceOptionPoint> answerinfo4;
        /// <summary>
        /// 答案
        /// </summary>
        List<SWChoiceOptionPoint> answerinfo3;
        /// <summary>
        /// 答案
        /// </summary>
        List<SWChoiceOptionPoint> answerinfo2;

        /// <summary>
        /// 题目顺序
        /// </summary>
        public int QuestionIndex
        {
            // HasNext treats QuestionIndex as zero-based. Nothing here bounds or advances it, and
            // unlike the other setters this one raises no PropertyChanged.
            get
            {
                return questionIndex;
            }
            set
            {
                questionIndex = value;
            }
        }
        /// <summary>
        /// 子弹飞出效果音乐
        /// </summary>
        public string StrBulletoutMusicPath
        {
            get
            {
                return bulletPath;
            }
            set
            {
                bulletPath = value;
                RaisePropertyChanged("StrBulletoutMusicPath");
            }
        }

        /// <summary>
        /// 子弹图片
        /// </summary>
        public GameImageInfo BulletInfo
        {
            get
            {
                return bulletinfo;
            }
            set
            {
                bulletinfo = value;
                RaisePropertyChanged("BulletInfo");
            }
        }
        /// <summary>
        /// 机器人
        /// </summary>
        public SWMachineInfo MachineInfo
        {
            get
            {
                return machineinfo;
            }
            set
            {
                machineinfo = value;
                RaisePropertyChanged("MachineInfo");
            }
        }
        /// <summary>
        /// 题干
        /// </summary>
        public SWChoiceTitle TitleInfo
        {
            get
            {
                return titleinfo;
            }
            set
            {
                titleinfo = value;
                RaisePropertyChanged("TitleInfo");
            }
        }
        /// <summary>
        /// 选项
        /// </summary>
        public SWChoiceOption Answerinfo
        {
            // Answerinfo stores the reference it is given, so the same SWChoiceOption instance can
            // also be held elsewhere.
            get
            {
                return answerinfo;
            }
            set
            {
                answerinfo = value;
                RaisePropertyChanged("Answerinfo");
            }
        }
        /// <summary>
        /// 选项
        /// </summary>
        public List<SWChoiceOptionPoint> Answerinfo4
        {
            // The three point lists start out null. Reassigning a list raises a notification, but
            // changing its contents does not.
            get
            {
                return answerinfo4;
            }
            set
            {
                answerinfo4 = value;
                RaisePropertyChanged("Answerinfo4");
            }
        }
        /// <summary>
        /// 选项
        /// </summary>
        public List<SWChoiceOptionPoint> Answerinfo3
        {
            get
            {
                return answerinfo3;
            }
            set
            {
                answerinfo3 = value;
                RaisePropertyChanged("Answerinfo3");
            }
        }
        /// <summary>
        /// 选项
        /// </summary>
        public List<SWChoiceOptionPoint> Answerinfo2
        {
            get
            {
                return answerinfo2;
            }
            set
            {
                answerinfo2 = value;
                RaisePropertyChanged("Answerinfo2");
            }
        }
        /// <summary>
        /// 是否有下一问
        /// </summary>
        /// <returns></returns>
        public bool HasNext()
        {
            // Returns true while at least one index remains after QuestionIndex. With 5 children,
            // index 3 gives 3 < 4 and returns true, and index 4 gives 4 < 4 and returns false.
            // With no children the bound is -1, so any index of 0 or more returns false. A null
            // TitleInfo throws NullReferenceException here.
            if (QuestionIndex < TitleInfo.LstChildren.Count - 1)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
