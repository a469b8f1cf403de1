/*
 * GameManager is a base class of overridable hooks for a game page's lifecycle: building data and
 * elements from a config, host and teaching setup, activation, timing, start, pause, end, editing,
 * dragging, saving and importing. Most hooks do nothing or return null, so subclasses supply the
 * real behavior. The hooks that have bodies show or hide a control through
 * ServiceRegistry.WinBase.HiddenControl, record the remaining time, rewrite the wrong-answer audio
 * path, or forward to CurrentHelper. CurrentHelper is not assigned in this class, so a subclass
 * must set it before Activate or HangUp runs on a page that has a GameCanvas.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using TalmeRen.Common;
using TalmeRen.Entity;
using TalmeRen.Entity.Elements.Game;
using TalmeRen.Entity.Game;
using TalmeRen.Entity.Pages;
using TalmeRen.Enumerates;
using TalmeRen.Game.BAL.Helper;
using BribeRex.Designer;
using BribeRex.Designer.DesignerItems;
using BribeRex.HistoryCenter;
using BribeRex.HistoryCenter.OperaterParameter;
using TalmeRen.Utilities;

namespace BribeRex.Common.Game.Manager
{
    public class GameManager
    {
        /// <summary>
        /// Helper that Activate and HangUp forward to, passing the page's game canvas and game
        /// data.
        /// </summary>
        protected GameHelper CurrentHelper;

        protected bool WarningStarted;

        public GameManager()
        {
        }

        #region 游戏接口

        /// <summary>
        /// 游戏是否允许退出
        /// </summary>
        public virtual bool CanLeaveGame()
        {
            // By default leaving the game is always allowed; subclasses can override this to block
            // it.
            return true;
        }

        public virtual SWGameData GetGameDataByConfig(SWGameConfig config)
        {
            // The base class builds no game data and returns null.
            return null;
        }

        public virtual List<SWGameItemBase> GetLstSWElement(SWGameConfig config, SWGameData gameData, Size pageSize)
        {
            return null;
        }

        /// <summary>
        /// 游戏初始化时主持人端
        /// </summary>
        public virtual void InitialPrepare(SWGameData gameData, DesignerPage designerPage)
        {
        }

        /// <summary>
        /// 游戏初始化时的教师端
        /// </summary>
        public virtual void InitialTeaching(SWGameData gameData, DesignerPage designerPage)
        {
        }

        protected virtual void InitialEvent()
        {
        }


        //游戏资源缓存方法
        public virtual void RegistryGame()
        {

        }

        public virtual void RegistryPrepareGame()
        {

        }

        public virtual void SetResourceCache(DesignerPage designerPage)
        {

        }

        public virtual void Activate(DesignerPage designerPage)
        {
            // When the page has no GameCanvas nothing happens, and CurrentHelper is not touched.
            if (designerPage.GameCanvas != null)
            {
                // The resource cache hook runs before the helper is activated with the page's game
                // data.
                SetResourceCache(designerPage); //缓存资源
                CurrentHelper.Activate(designerPage.GameCanvas, designerPage.SwPage.GameData);
            }
        }

        public virtual void HangUp(DesignerPage designerPage)
        {
            if (designerPage.GameCanvas != null)
            {
                // Same canvas check as Activate, but no cache hook runs before the helper is hung
                // up.
                CurrentHelper.HangUp(designerPage.GameCanvas, designerPage.SwPage.GameData);
            }
        }

        /// <summary>
        /// 缩放与通用游戏的控制
        /// </summary>
        /// <param name="swPage"></param>
        public virtual void ConvertRatio(SWPage swPage)
        {
        }



        /// <summary>
        /// 游戏正常结束
        /// </summary>
        public virtual void GameOver()
        {
            // HiddenControl gets false here, and also on time-out and pause; it gets true on start
            // and continue.
            ServiceRegistry.WinBase.HiddenControl.Invoke(false);
        }

        /// <summary>
        /// 游戏因时间原因结束
        /// </summary>
        public virtual void TimesUp(double time)
        {
            ServiceRegistry.WinBase.HiddenControl.Invoke(false);
        }

        /// <summary>
        /// 游戏的时间进度
        /// </summary>
        public virtual void TimeProgress(double time)
        {
            // Stores the value on the game data of ServiceRegistry.DesignerPage, the current
            // designer page, not on a page passed in.
            ServiceRegistry.DesignerPage.SwPage.GameData.GameRemainTime = time;
        }

        public virtual void TimeStared(double time)
        {
        }

        public virtual void TimeStop(double time)
        {
        }


        public virtual void ShowAnswer()
        {
        }

        public virtual void ShowResult()
        {
        }

        public virtual void ResetGame()
        {
        }

        public virtual void ContinueGame()
        {
            // Open popups are closed before the control is shown again; StartGame does the same
            // two steps.
            ServiceRegistry.WinBase.CloseAllPopup();
            ServiceRegistry.WinBase.HiddenControl.Invoke(true);
        }

        public virtual void PauseGame()
        {
            ServiceRegistry.WinBase.HiddenControl.Invoke(false);
        }

        public virtual void StartGameAnimationComplete()
        {
        }

        public virtual void StartGame()
        {
            ServiceRegistry.WinBase.CloseAllPopup();
            ServiceRegistry.WinBase.HiddenControl.Invoke(true);
        }

        public virtual void CloseGame()
        {
        }

        #endregion

        #region 编辑属性调用接口

        public virtual void ChangeGameStyle(string templateId)
        {
        }

        public virtual void ChangeGameStyleHistory(string templateId)
        {
        }

        public virtual void ChangeGameDIStyle(SWGamePropertyImg propertyImg)
        {
        }

        public virtual void ChangeGameDIStyleHistory(Guid id, GameImageInfo info)
        {
        }

        public virtual void EditGame()
        {
        }

        public virtual void ChangeGameTitle(string newTitle)
        {
        }


        public virtual void EditGameHistory(List<SWGameItemBase> oldLstEntity, List<SWGameItemBase> newLstEntity)
        {
        }

        public virtual void EditGameHistory(SWGameData oldGameData, SWGameData newGameData,
            List<SWGameItemBase> oldLstEntity, List<SWGameItemBase> newLstEntity)
        {
        }

        #endregion

        #region 拖拽创建图片游戏接口实现

        public virtual void DragItemStrat(DesignerItem di)
        {
        }

        public virtual void DragItem(DesignerItem di, Rect rect, Point? touchPoint = null)
        {
        }

        public virtual void DragItemCompeleted(DesignerItem di)
        {
        }

        #endregion

        #region IDesignerGame

        public virtual void ClickGameItem(object obj)
        {
        }

        #endregion
        #region 保存与加载
        /// <summary>
        /// 游戏资源需要另行复制，默认只复制错误音频
        /// </summary>
        /// <param name="gameData"></param>
        /// <param name="saveAction"></param>
        public virtual void SaveGame(SWGameData gameData, Func<bool, string, string> saveAction)
        {
            // Only the wrong-answer audio path is handled here. saveAction gets false and the
            // current path, and its return value replaces the stored path. Subclasses must copy
            // any other resources themselves.
            gameData.StrWrongMusicPath = saveAction.Invoke(false, gameData.StrWrongMusicPath);
        }
        
        public virtual void ImportGame(SWGameData data, string strDocPath)
        {
            // Reverses SaveGame by joining the document path with the stored audio path, so the
            // data points inside the imported document.
            data.StrWrongMusicPath = IOHelper.Instance.CombinePath(strDocPath,
            data.StrWrongMusicPath);
        }

        #endregion
        

        #region helper
        /// <summary>
        /// 过滤是否想播放背景音乐
        /// </summary>
        /// <returns></returns>
        protected bool IsPlayMusic()
        {
            // Both conditions are needed: in any mode other than Preview the result is false even
            // when the game data enables music.
            if (StartupManager.Instance.Mode == AppStartupMode.Preview && ServiceRegistry.DesignerPage.SwPage.GameData.IsPlayMusic)
            {
                return true;
            }
            return false;
        }

        protected void ChangeGameStyle(SWGameItemBase mc, GameImageInfo info)
        {
            // Copies the image key and the text font size, color, alignment and margin from info
            // onto the game item.
            mc.StrBackgroundKey = info.StrImagePath;
            mc.DblTextFontSize = info.DblFontSize;
            mc.TextForeground = info.FontColor;
            mc.TextHorizontal = info.ContentHorizontal;
            mc.TextVertical = info.ContentVertical;
            mc.TextMargin = info.ContentMargin;
        }

        protected PageBackgroundOperaterParam ChangePageBgWithHistory(string imgPath)
        {
            // Records the page id and a clone of its current background, taken before any change,
            // to serve as the undo state.
            PageBackgroundOperaterParam param = new PageBackgroundOperaterParam();
            param.ID = ServiceRegistry.DesignerPage.SwPage.Guid;
            param.OldBackground = ServiceRegistry.DesignerPage.SwPage.SwBackground.Clone();

            // The view model is updated to an image background with a transparent page color, and
            // then the page background itself is set from imgPath.
            ServiceRegistry.DesignerVM.CurrentBackground = ImageResourceManager.Instance.GetImageSource(imgPath);
            ServiceRegistry.DesignerVM.GameBackgroundType = SWBackgroundType.Image;
            ServiceRegistry.DesignerVM.CurrentPageColor = System.Windows.Media.Colors.Transparent;
            ServiceRegistry.DesignerPage.SetBackgroundByImage(imgPath);
            // A clone taken after the change gives the redo state. The param is only returned; the
            // caller decides whether to register it with history.
            param.NewBackground = ServiceRegistry.DesignerPage.SwPage.SwBackground.Clone();
            return param;
        }
        #endregion
    }
}
