/*
 * Base for the calc result views: it adds an opt-in sound that derived views play from their own
 * load or completion logic.
 */
using TalmeRen.Entity;
using TalmeRen.ExMessageBox;
using TalmeRen.PreviewMedia;
using TalmeRen.Utilities;
using System;

namespace TalmeRen.Game.UserControls.Calcs
{
    /// <summary>
    /// 算式基类
    /// </summary>
    public class UCCalcBase : UcAnimationViewBase
    {
        #region 字段

        /// <summary>
        /// 是否播放音频
        /// </summary>
        internal bool IsPlayAudio = false;

        /// <summary>
        /// 声音播放器
        /// </summary>
        protected NAudioPlayer player;

        #endregion

        #region 方法

        /// <summary>
        /// 播放音频
        /// </summary>
        protected virtual void PlayAudio()
        {
            try
            {
                // IsPlayAudio starts false, so nothing plays unless a caller turns it on first.
                if (IsPlayAudio)
                {
                    var filePath = IOHelper.Instance.CombinePath(GlobalVariables.SWAppPath.AppDoaminPath, "Resources\\Game\\Calc.mp3");
                    // Each call creates a new player and keeps it in the field, replacing any
                    // earlier one.
                    player = new NAudioPlayer();
                    player.InitialPlay(filePath, 0);
                    player.PlayMedia(false);
                }
            }
            catch (Exception ex)
            {
                // Errors from loading or playing the file are shown in an error box rather than
                // thrown to the caller.
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }

        #endregion
    }
}
