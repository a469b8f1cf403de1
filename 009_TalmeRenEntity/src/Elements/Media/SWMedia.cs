/*
 * Base data for media elements: file path, original path, file name, three play-mode flags and the
 * element's location list. Each property raises PropertyChanged when assigned. UpdatePlayMode sets
 * the three flags in one call and writes only those that differ. Clone gives the copy its own
 * location collection before SetANewID runs, so changing the copy's location leaves the source's
 * unchanged.
 */
using Newtonsoft.Json;
using System.Collections.ObjectModel;
using System.Linq;

namespace TalmeRen.Entity.Elements.Media
{
    /// <summary>
    /// 多媒体基类
    /// </summary>
    public class SWMedia : SWMaskableElement
    {
        /// <summary>
        /// 多媒体路径
        /// </summary>
        private string strPath;
        /// <summary>
        /// Backs StrOriginalPath and is kept separate from strPath; no code here copies one into
        /// the other.
        /// </summary>
        private string strOriginalPath;

        /// <summary>
        /// 多媒体名称
        /// </summary>
        private string strFileName;

        /// <summary>
        /// 多媒体路径
        /// </summary>
        public string StrPath
        {
            get { return strPath; }
            set
            {
                strPath = value;
                RaisePropertyChanged("StrPath");
            }

        }

        /// <summary>
        /// 原始路径
        /// </summary>
        public string StrOriginalPath
        {
            get { return strOriginalPath; }
            set
            {
                strOriginalPath = value;
                RaisePropertyChanged("StrOriginalPath");
            }

        }

        /// <summary>
        /// 多媒体名称
        /// </summary>
        public string StrFileName
        {
            get { return strFileName; }
            set
            {
                strFileName = value;
                RaisePropertyChanged("StrFileName");
            }
        }

        #region Video或音频文件播放方式

        /// <summary>
        /// 播放方式:循环
        /// </summary>
        private bool blLoop;

        /// <summary>
        /// 播放方式:循环
        /// </summary>
        public bool BlLoop
        {
            get { return blLoop; }
            set
            {
                blLoop = value;
                RaisePropertyChanged("BlLoop");
            }
        }

        /// <summary>
        /// 播放方式:自动播放
        /// </summary>
        private bool blAutoPlaying;

        /// <summary>
        /// 播放方式:自动播放
        /// </summary>
        public bool BlAutoPlaying
        {
            get { return blAutoPlaying; }
            set
            {
                blAutoPlaying = value;
                RaisePropertyChanged("BlAutoPlaying");
            }
        }

        /// <summary>
        /// 播放方式:保持
        /// </summary>
        private bool blKeepPlaying;

        /// <summary>
        /// 播放方式:保持
        /// </summary>
        public bool BlKeepPlaying
        {
            get { return blKeepPlaying; }
            set
            {
                blKeepPlaying = value;
                RaisePropertyChanged("BlKeepPlaying");
            }
        }
        #endregion

        /// <summary>
        /// 矩形在内容编辑器中，控件的左上角XY及宽高
        /// </summary>
        private ObservableCollection<double> lstLocation;

        /// <summary>
        /// 矩形在内容编辑器中，控件的左上角XY及宽高
        /// </summary>
        public ObservableCollection<double> LstLocation
        {
            get
            {
                // The list is created on first read, so callers and Clone can add to it or copy it
                // without a null check. If the property is set to null, the next read replaces it
                // with an empty collection without raising PropertyChanged.
                if (lstLocation == null)
                {
                    lstLocation = new ObservableCollection<double>();
                }
                return lstLocation;
            }
            set
            {
                lstLocation = value;
                RaisePropertyChanged("LstLocation");
            }
        }

        /// <summary>
        /// 更新重复播放方式
        /// </summary>
        /// <param name="loop">循环播放</param>
        /// <param name="autoPlaying">自动播放</param>
        /// <param name="keepPlaying">保持上次播放位置</param>
        public void UpdatePlayMode(bool loop, bool autoPlaying, bool keepPlaying)
        {
            // Each flag is written only when it differs, so PropertyChanged fires just for the
            // flags that change. For example, UpdatePlayMode(true, false, false) on an element
            // whose flags are all false raises only "BlLoop".
            if (BlLoop != loop)
            {
                BlLoop = loop;
            }
            if (BlAutoPlaying != autoPlaying)
            {
                BlAutoPlaying = autoPlaying;
            }
            if (BlKeepPlaying != keepPlaying)
            {
                BlKeepPlaying = keepPlaying;
            }
        }

        public override SWElement Clone(bool newID = true)
        {
            var swElement = this.MemberwiseClone() as SWMedia;
            // The new collection is built from a snapshot of the values, so later edits to the
            // clone's location don't reach the source. Reading LstLocation here also creates an
            // empty list on the source if it had none.
            swElement.LstLocation = new ObservableCollection<double>(LstLocation.ToList());
            swElement.SetANewID(newID);
            return swElement;
        }
    }
}
