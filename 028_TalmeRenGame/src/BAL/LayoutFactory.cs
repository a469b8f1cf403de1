/*
 * Adds, finds and removes the game's user controls on a GameCanvas, keeping at most one control
 * under each fixed name. Each Show method asks the canvas for the name first and returns early if
 * the name is already there. Otherwise it builds the control, sets its DataContext (usually the
 * SWGameData), adds it to Children and registers the name. Close methods pass the same name to
 * RemoveElement, which detaches the control, frees the name and calls OnRelease. Get methods
 * return the registered instance, and exceptions go to ShowMessageBox.ShowError instead of being
 * rethrown.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using TalmeRen.ExMessageBox;
using TalmeRen.Entity.Elements.Game.InterFace;
using TalmeRen.Game.Controls;
using TalmeRen.Game.Interface;
using TalmeRen.Game.UserControls;
using TalmeRen.Game.UserControls.Answers;
using TalmeRen.Game.UserControls.Calcs;
using TalmeRen.Game.UserControls.Starts;
using TalmeRen.Game.UserControls.GameContentArea.Choice;
using TalmeRen.Game.UserControls.GameContentArea.Group;
using TalmeRen.Game.UserControls.GameContentArea.XiaoXiaoLe;
using TalmeRen.Entity.Game;
using TalmeRen.Entity.Game.Classify;
using TalmeRen.Entity;


namespace TalmeRen.Game.BAL
{
    /// <summary>
    /// Single shared instance holding no per-canvas state; everything it knows about a canvas comes
    /// from that canvas's Children and its registered names, so several canvases can be served by
    /// the same instance.
    /// </summary>
    class LayoutFactory
    {
        #region 变量声明
        /// <summary>
        /// Name keys used both as the control's Name and as the canvas namescope key; the Show,
        /// Close and Get methods of one control must use the same constant or FindName and
        /// RemoveElement will not see each other's work.
        /// </summary>
        private const string UCTIMERNAME = "UCTimerName";
        private const string UCTITLENAME = "UCTitleName";
        private const string UCSCORENAME = "UCScoreName";
        private const string UCPAUSENAME = "UCPauseName";
        private const string UCANSWERBUTTONNAME = "UCAnswerButtonName";
        /// <summary>
        /// The key's text differs from the constant's name, but only the text matters to FindName
        /// and UnregisterName.
        /// </summary>
        private const string THUNDERNAME = "UCThunderName";
        private const string UCSTARTGROUPNAME = "UCStartGroupName";
        private const string UCCALCGROUPNAME = "UCCalcGroupName";
        private const string UCANSWERGROUPNAME = "UCAnswerGroupName";
        private const string UCGROUPAREANAME = "UCGroupAreaName";

        private const string UCSTARTCHOICENAME = "UCStartChoiceName";
        private const string UCCHOICEAREANAME = "UCChoiceAreaName";
        private const string UCCALCCHOICENAME = "UCCalcChoiceName";
        private const string UCANSWERCHOICENAME = "UCAnswerChoiceName";

        private const string UCSTARTXIAOXIAOLENAME = "UCStartXiaoXiaoLeName";
        private const string UCXIAOXIAOLEAREANAME = "UCXiaoXiaoLeAreaName";
        private const string UCCALCXIAOXIAOLENAME = "UCCalcXiaoXiaoLeName";
        private const string UCANSWERXIAOXIAOLENAME = "UCAnswerXiaoXiaoLeName";
        private const string UCANSWERCLASSIFYNAME = "UCAnswerClassifyName";

        /// <summary>
        /// Used only by ShowFixLogo, which replaces an existing logo instead of keeping it.
        /// </summary>
        private const string UCCLASSIFYFIXLOGONAME = "UCClassifyFixLogoName";

        private const string UCALLRIGHTNAME="UCAllrightName";

        /// <summary>
        /// Filled lazily by Instance on first access and kept for the rest of the process.
        /// </summary>
        private static LayoutFactory _instance;
        #endregion

        #region 构造函数
        /// <summary>
        /// Private so the only instance is the one Instance hands out.
        /// </summary>
        private LayoutFactory()
        {
        }
        #endregion

        #region 实例
        internal static LayoutFactory Instance
        {
            get
            {
                // The first read creates the instance; every later read returns that same object.
                if (_instance == null)
                {
                    _instance = new LayoutFactory();
                }
                return _instance;
            }
        }
        #endregion


        /// <summary>
        /// 移除界面元素
        /// </summary>
        /// <param name="canvas"></param>
        /// <param name="key"></param>
        internal void RemoveElement(GameCanvas canvas, string key)
        {
            try
            {
                // FindName searches the canvas namescope, so only controls added through
                // RegisterName are found; an unknown key returns quietly, which makes every Close
                // method harmless to call more than once.
                UIElement element = canvas.FindName(key) as UIElement;
                if (element == null)
                {
                    return;
                }

                // Both steps are needed: removing the child only takes it off the screen, while
                // the name would stay registered and make the next Show call for this key return
                // early without adding anything.
                canvas.Children.Remove(element);
                canvas.UnregisterName(key);

                // Controls implementing IAnimationView get OnRelease after they have been detached
                // and unregistered; other controls are simply dropped.
                IAnimationView view = element as IAnimationView;
                if (view != null)
                {
                    view.OnRelease();
                }
                element = null;
            }
            catch (Exception ex)
            {
                // Failures are shown to the user and swallowed, so callers never see an exception
                // from a removal.
                ShowMessageBox.ShowError(ex.Message, ex);
            }
        }

        #region 显示计时器
        /// <summary>
        /// 显示计时器
        /// </summary>
        /// <param name="canvas"></param>
        internal UCTimer ShowTimerView(SWGameData gameData,GameCanvas canvas)
        {
            // Stays null when the timer already exists or construction fails; callers that need
            // the existing instance must use GetTimerView.
            UCTimer ucView = null;
            try
            {               
                // Guard against a second timer; RegisterName would throw for a duplicate key, and
                // the early return avoids reaching it.
                if (canvas.FindName(UCTIMERNAME) != null)
                {
                    return ucView;
                }

                // Pinned to the top centre, 114 units down, and bound to the whole game data
                // rather than to one player.
                ucView = new UCTimer()
                {
                    VerticalAlignment = System.Windows.VerticalAlignment.Top,
                    HorizontalAlignment = System.Windows.HorizontalAlignment.Center,
                    Margin = new Thickness(0, 114, 0, 0),
                    DataContext = gameData,
                    Name = UCTIMERNAME
                };

                canvas.Children.Add(ucView);
                // Setting Name in code does not put the control in the namescope; this call is
                // what lets FindName, GetTimerView and RemoveElement find it later.
                canvas.RegisterName(UCTIMERNAME, ucView);
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
            }
            return ucView;
        }

        /// <summary>
        /// 关闭计时器
        /// </summary>
        /// <param name="canvas"></param>
        internal void CloseTimerView(GameCanvas canvas)
        {
            RemoveElement(canvas, UCTIMERNAME);
        }

        /// <summary>
        /// Returns null when no timer is registered, and also when the name belongs to some other
        /// type, because of the as cast.
        /// </summary>
        internal UCTimer GetTimerView(GameCanvas canvas)
        {
            object view = canvas.FindName(UCTIMERNAME);
            if (view != null)
            {
                return view as UCTimer;
            }
            else
            {
                return null;
            }
        }
        #endregion

        #region 显示游戏标题
        /// <summary>
        /// 游戏标题
        /// </summary>
        /// <param name="canvas"></param>
        internal UCTitle ShowTitleView(SWGameData gameData,GameCanvas canvas)
        {
            // Null on return means either the title was already shown or creating it failed.
            UCTitle ucView = null;
            try
            {               
                if (canvas.FindName(UCTITLENAME) != null)
                {
                    return ucView;
                }
                
                // Top-centre title with no margin, bound to the same game data as the timer.
                ucView = new UCTitle()
                {
                    VerticalAlignment = System.Windows.VerticalAlignment.Top,
                    HorizontalAlignment = System.Windows.HorizontalAlignment.Center,
                    DataContext = gameData,
                    Name = UCTITLENAME
                };

                canvas.Children.Add(ucView);
                canvas.RegisterName(UCTITLENAME, ucView);
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
            }

            return ucView;
        }

        /// <summary>
        /// Same lookup pattern as GetTimerView: null when absent or not a UCTitle.
        /// </summary>
        internal UCTitle GetTitleView(GameCanvas canvas)
        {
            object view=canvas.FindName(UCTITLENAME);
            if (view != null)
            {
                return view as UCTitle;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 关闭游戏标题
        /// </summary>
        /// <param name="canvas"></param>
        internal void CloseTitleView(GameCanvas canvas)
        {
            RemoveElement(canvas, UCTITLENAME);
        }
        #endregion

        #region 显示分数板
        /// <summary>
        /// 显示分数板
        /// </summary>
        /// <param name="canvas"></param>
        internal UCScore ShowScoreView(string name, SWGamePlayer gamePlayer, GameCanvas canvas)
        {
            // Null is returned when a board with this player's key already exists or creation
            // fails.
            UCScore calcView = null;
            try
            {
                // One board per player: the caller's suffix is appended to the prefix, so "1"
                // gives key "UCScoreName1" and "2" gives "UCScoreName2", and both can be shown at
                // once.
                name = UCSCORENAME + name;
                if (canvas.FindName(name) != null)
                {
                    return calcView;
                }
                               
                // Bound to a single SWGamePlayer, not to the whole game data; no alignment or
                // margin is set here.
                calcView = new UCScore()
                {
                    DataContext = gamePlayer,
                    Name = name
                };
                canvas.Children.Add(calcView);
                canvas.RegisterName(name, calcView);
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
            }
            return calcView;
        }

        /// <summary>
        /// 关闭分数板
        /// </summary>
        /// <param name="name">玩家序号:"1"/"2"</param>
        /// <param name="canvas"></param>
        internal void CloseScoreView(string name, GameCanvas canvas)
        {
            // Callers pass only the suffix, as in ShowScoreView; passing the full key would
            // produce "UCScoreNameUCScoreName1" and remove nothing.
            RemoveElement(canvas, UCSCORENAME+name);
        }
        #endregion

        #region 显示暂停界面
        /// <summary>
        /// 显示暂停界面
        /// </summary>
        /// <param name="canvas"></param>
        internal void ShowPauseView(GameCanvas canvas)
        {
            try
            {
                if (canvas.FindName(UCPAUSENAME) != null)
                {
                    return;
                }

                // The overlay has no DataContext and is only identified by its name.
                var uc = new UCPause();
                uc.Name = UCPAUSENAME;
                // Sized from the canvas's current laid-out size; the size is read once here and
                // not updated if the canvas is resized later.
                uc.Width = canvas.ActualWidth;
                uc.Height = canvas.ActualHeight;
                canvas.Children.Add(uc);
                canvas.RegisterName(UCPAUSENAME, uc);
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
            }
        }

        /// <summary>
        /// 关闭暂停界面
        /// </summary>
        /// <param name="canvas"></param>
        internal void ClosePauseView(GameCanvas canvas)
        {
            RemoveElement(canvas, UCPAUSENAME);
        }
        #endregion

        #region 开始重新开始按钮

        /// <summary>
        /// 开始重新开始按钮
        /// </summary>
        /// <param name="canvas"></param>
        internal void ShowAnswerButton(GameCanvas canvas)
        {
            try
            {
                if (canvas.FindName(UCANSWERBUTTONNAME) != null)
                {
                    return;
                }

                // Despite the name, this is the centred start/restart button described in the
                // summary.
                var uc = new UCAnswerButton();
                uc.Name = UCANSWERBUTTONNAME;

                // Centres the button from its own Width and Height; for a 1200×800 canvas and a
                // 300×100 button the offsets are (1200−300)/2 = 450 and (800−100)/2 = 350.
                var distanceX = (canvas.ActualWidth - uc.Width) / 2.0;
                var distanceY = (canvas.ActualHeight - uc.Height) / 2.0;
                uc.Margin = new Thickness(distanceX, distanceY, 0, 0);
                // Left/Top alignment makes the margin act as an absolute offset from the canvas's
                // top-left corner, which the centring arithmetic above assumes.
                uc.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                uc.VerticalAlignment = System.Windows.VerticalAlignment.Top;

                canvas.Children.Add(uc);
                canvas.RegisterName(UCANSWERBUTTONNAME, uc);
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
            }
        }


        /// <summary>
        /// 关闭答案开始按钮
        /// </summary>
        /// <param name="canvas"></param>
        internal void CloseAnswerButton(GameCanvas canvas)
        {
            RemoveElement(canvas, UCANSWERBUTTONNAME);
        }
        #endregion

        /// <summary>
        /// 游戏全对
        /// </summary>
        /// <param name="canvas"></param>
        public virtual void ShowUCAllRight(GameCanvas canvas)
        {
            // Public and virtual, unlike most members here; the control gets no DataContext and no
            // position, so its own layout decides where it appears.
            try
            {
                if (canvas.FindName(UCALLRIGHTNAME) != null)
                {
                    return;
                }

                var uc = new UCAllRight();
                uc.Name = UCALLRIGHTNAME;
                canvas.Children.Add(uc);
                canvas.RegisterName(UCALLRIGHTNAME, uc);
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
            }
        }


        /// <summary>
        /// 关闭全对
        /// </summary>
        public virtual void CloseUCAllRight(GameCanvas canvas)
        {
            RemoveElement(canvas, UCALLRIGHTNAME);
        }

        #region 选择游戏前的提示及开始界面
        /// <summary>
        /// Start screen for the choice game; only one can exist, and the method gives no result to
        /// show whether it was added.
        /// </summary>
        internal void ShowChoiceStartView(SWGameData gameData,GameCanvas canvas)
        {
            try
            {
                if (canvas.FindName(UCSTARTCHOICENAME) != null)
                {
                    return;
                }
                UCStartChoice calcView = new UCStartChoice();
                calcView.DataContext = gameData;
                calcView.Name = UCSTARTCHOICENAME;
                canvas.Children.Add(calcView);
                canvas.RegisterName(UCSTARTCHOICENAME, calcView);

            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
            }
        }

        internal void CloseChoiceStartView(GameCanvas canvas)
        {
            RemoveElement(canvas, UCSTARTCHOICENAME);
        }
        #endregion

        #region 选择游戏显示区
        /// <summary>
        /// 选择游戏中间区域
        /// </summary>
        /// <param name="canvas"></param>
        internal UCChoiceArea ShowChoiceAreaView(SWGameData gameData, GameCanvas canvas)
        {
            UCChoiceArea areaView = null;
            try
            {
                if (canvas.FindName(UCCHOICEAREANAME) != null)
                {
                    return areaView;
                }

                // The game data goes both to the constructor and to DataContext, so the control
                // can use it at construction time and through bindings.
                areaView = new UCChoiceArea(gameData)
                {
                    DataContext = gameData,
                    Name = UCCHOICEAREANAME
                };

                canvas.Children.Add(areaView);
                canvas.RegisterName(UCCHOICEAREANAME, areaView);
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
            }
            return areaView;
        }

        /// <summary>
        /// 关闭选择游戏中间显示区
        /// </summary>
        /// <param name="canvas"></param>
        internal void CloseChoiceAreaView(GameCanvas canvas)
        {
            RemoveElement(canvas, UCCHOICEAREANAME);
        }

        /// <summary>
        /// Lets callers reach the choice area created earlier, since ShowChoiceAreaView returns
        /// null when it already exists.
        /// </summary>
        internal UCChoiceArea GetChoiceAreaView(GameCanvas canvas)
        {
            object view = canvas.FindName(UCCHOICEAREANAME);
            if (view != null)
            {
                return view as UCChoiceArea;
            }
            else
            {
                return null;
            }
        }
        #endregion

        #region 选择游戏帮助区
        /// <summary>
        /// 显示选择游戏的计算区
        /// </summary>
        /// <param name="canvas"></param>
        internal void ShowChoiceCalcView(SWGameData gameData, GameCanvas canvas)
        {
            try
            {
                if (canvas.FindName(UCCALCCHOICENAME) != null)
                {
                    return;
                }
                UCCalcChoice calcView = new UCCalcChoice();
                // Audio on or off is copied once from the game's music setting; later changes to
                // IsPlayMusic are not passed on by this method.
                calcView.IsPlayAudio = gameData.IsPlayMusic;
                // Only the first player is bound here, unlike the group and XiaoXiaoLe calc views,
                // which receive the whole player list; an empty LstPlayer makes this index throw,
                // and the catch reports it.
                calcView.DataContext = gameData.LstPlayer[0];
                calcView.Name = UCCALCCHOICENAME;
                canvas.Children.Add(calcView);
                canvas.RegisterName(UCCALCCHOICENAME, calcView);

            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
            }
        }

        /// <summary>
        /// 关闭选择游戏的计算区
        /// </summary>
        /// <param name="canvas"></param>
        internal void CloseChoiceCalcView(GameCanvas canvas)
        {
            RemoveElement(canvas, UCCALCCHOICENAME);
        }
        #endregion

        #region 选择游戏回答区
        /// <summary>
        /// 选择游戏回答区
        /// </summary>
        /// <param name="canvas"></param>
        internal void ShowChoiceAnswerView(SWGameData gameData, GameCanvas canvas)
        {
            try
            {
                if (canvas.FindName(UCANSWERCHOICENAME) != null)
                {
                    return;
                }
                // Answer area for the choice game, bound to the whole game data.
                UCAnswerChoice ucView = new UCAnswerChoice();
                ucView.DataContext = gameData;
                ucView.Name = UCANSWERCHOICENAME;
                canvas.Children.Add(ucView);
                canvas.RegisterName(UCANSWERCHOICENAME, ucView);

            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
            }
        }

        /// <summary>
        /// 关闭选择游戏回答区
        /// </summary>
        /// <param name="canvas"></param>
        internal void CloseChoiceAnswerView(GameCanvas canvas)
        {
            RemoveElement(canvas, UCANSWERCHOICENAME);
        }
        #endregion

        #region 显示消消乐开始区界面
        /// <summary>
        /// Start screen for the XiaoXiaoLe game, following the same single-instance pattern as the
        /// choice start screen.
        /// </summary>
        internal void ShowXiaoXiaoLeStartView(SWGameData gameData,GameCanvas canvas)
        {
            try
            {
                if (canvas.FindName(UCSTARTXIAOXIAOLENAME) != null)
                {
                    return;
                }
                UCStartXiaoXiaoLe calcView = new UCStartXiaoXiaoLe();
                calcView.DataContext = gameData;
                calcView.Name = UCSTARTXIAOXIAOLENAME;
                canvas.Children.Add(calcView);
                canvas.RegisterName(UCSTARTXIAOXIAOLENAME, calcView);

            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
            }
        }

        internal void CloseXiaoXiaoLeStartView(GameCanvas canvas)
        {
            RemoveElement(canvas, UCSTARTXIAOXIAOLENAME);
        }
        #endregion

        #region 消消乐答案显示区
        /// <summary>
        /// 消消乐中间区域
        /// </summary>
        /// <param name="canvas"></param>
        internal UCXiaoXiaoLeArea ShowXiaoXiaoLeAreaView(SWGameData gameData, List<IAnswerImage> lstAnswerImage, GameCanvas canvas)
        {
            // Null on return means the area already existed or creation failed; use
            // GetXiaoXiaoLeAreaView to get an existing one.
            UCXiaoXiaoLeArea areaView = null;
            try
            {
                if (canvas.FindName(UCXIAOXIAOLEAREANAME) != null)
                {
                    return areaView;
                }

                // The answer images go in through the constructor, and the game data is the
                // DataContext; the list is handed over as is.
                areaView = new UCXiaoXiaoLeArea(lstAnswerImage)
                {
                    DataContext = gameData,
                    Name = UCXIAOXIAOLEAREANAME
                };

                canvas.Children.Add(areaView);
                canvas.RegisterName(UCXIAOXIAOLEAREANAME, areaView);
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
            }
            return areaView;
        }


        /// <summary>
        /// 关闭消消乐中间显示区
        /// </summary>
        /// <param name="canvas"></param>
        internal void CloseXiaoXiaoLeAreaView(GameCanvas canvas)
        {
            RemoveElement(canvas, UCXIAOXIAOLEAREANAME);
        }

        /// <summary>
        /// Null when the area was never shown, has been closed, or the name holds another type.
        /// </summary>
        internal UCXiaoXiaoLeArea GetXiaoXiaoLeAreaView(GameCanvas canvas)
        {
            object view = canvas.FindName(UCXIAOXIAOLEAREANAME);
            if (view != null)
            {
                return view as UCXiaoXiaoLeArea;
            }
            else
            {
                return null;
            }
        }

        #endregion

        #region 消消乐帮助文字区

        /// <summary>
        /// 显示消消乐帮助文字区
        /// </summary>
        /// <param name="canvas"></param>
        internal void ShowXiaoXiaoLeCalcView(SWGameData gameData, GameCanvas canvas)
        {
            try
            {
                if (canvas.FindName(UCCALCXIAOXIAOLENAME) != null)
                {
                    return;
                }
                // The whole player list is passed in at construction, and the whole game data is
                // the DataContext.
                var calcView = new UCCalcXiaoXiaoLe(gameData.LstPlayer);
                calcView.IsPlayAudio = gameData.IsPlayMusic;
                calcView.DataContext = gameData;
                calcView.Name = UCCALCXIAOXIAOLENAME;
                canvas.Children.Add(calcView);
                canvas.RegisterName(UCCALCXIAOXIAOLENAME, calcView);
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
            }
        }

        /// <summary>
        /// 关闭消消乐帮助文字区
        /// </summary>
        /// <param name="canvas"></param>
        internal void CloseXiaoXiaoLeCalcView(GameCanvas canvas)
        {
            RemoveElement(canvas, UCCALCXIAOXIAOLENAME);
        }
        #endregion

        #region 消消乐回答区
        /// <summary>
        /// 消消乐回答区
        /// </summary>
        /// <param name="canvas"></param>
        internal void ShowXiaoXiaoLeAnswerView(SWGameData gameData, GameCanvas canvas)
        {
            try
            {
                if (canvas.FindName(UCANSWERXIAOXIAOLENAME) != null)
                {
                    return;
                }
                // Answer area for XiaoXiaoLe, bound to the whole game data like the other answer
                // areas.
                UCAnswerXiaoXiaoLe ucView = new UCAnswerXiaoXiaoLe();
                ucView.DataContext = gameData;
                ucView.Name = UCANSWERXIAOXIAOLENAME;
                canvas.Children.Add(ucView);
                canvas.RegisterName(UCANSWERXIAOXIAOLENAME, ucView);

            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
            }
        }

        /// <summary>
        /// 关闭消消乐回答区
        /// </summary>
        /// <param name="canvas"></param>
        internal void CloseXiaoXiaoLeAnswerView(GameCanvas canvas)
        {
            RemoveElement(canvas, UCANSWERXIAOXIAOLENAME);
        }
        #endregion

        #region 显示读图开始区界面
        /// <summary>
        /// Start screen for the group game; the canvas namescope is its only record.
        /// </summary>
        internal void ShowGroupStartView(SWGameData gameData,GameCanvas canvas)
        {
            try
            {
                if (canvas.FindName(UCSTARTGROUPNAME) != null)
                {
                    return;
                }

                UCStartGroup gameStartView = new UCStartGroup();
                gameStartView.DataContext = gameData;
                gameStartView.Name = UCSTARTGROUPNAME;
                canvas.Children.Add(gameStartView);
                canvas.RegisterName(UCSTARTGROUPNAME, gameStartView);

            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
            }
        }

        internal void CloseGroupStartView(GameCanvas canvas)
        {
            RemoveElement(canvas, UCSTARTGROUPNAME);
        }
        #endregion

        #region 分目猜成语计算区
        /// <summary>
        /// 显示组词游戏的计算区
        /// </summary>
        /// <param name="canvas"></param>
        internal void ShowGroupCalcView(SWGameData gameData, GameCanvas canvas)
        {
            try
            {
                

                if (canvas.FindName(UCCALCGROUPNAME) != null)
                {
                    return;
                }


                // Built the same way as the XiaoXiaoLe calc view: player list to the constructor,
                // music flag copied once, game data as DataContext.
                var calcView = new UCCalcGroup(gameData.LstPlayer);
                calcView.IsPlayAudio = gameData.IsPlayMusic;
                calcView.DataContext = gameData;
                
                calcView.Name = UCCALCGROUPNAME;
                canvas.Children.Add(calcView);
                canvas.RegisterName(UCCALCGROUPNAME, calcView);

            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
            }
        }

        /// <summary>
        /// 关闭组词游戏的计算区
        /// </summary>
        /// <param name="canvas"></param>
        internal void CloseGroupCalcView(GameCanvas canvas)
        {
            RemoveElement(canvas, UCCALCGROUPNAME);
        }
        #endregion

        #region 猜词语回答区
        /// <summary>
        /// 猜词语回答区
        /// </summary>
        /// <param name="canvas"></param>
        internal void ShowGroupAnswerView(SWGameData gameData, GameCanvas canvas)
        {
            try
            {
                if (canvas.FindName(UCANSWERGROUPNAME) != null)
                {
                    return;
                }

                // Answer area for the group game; returns nothing, so callers cannot get this
                // instance from here.
                UCAnswerGroup gameAnswerView = new UCAnswerGroup();
                gameAnswerView.DataContext = gameData;
                gameAnswerView.Name = UCANSWERGROUPNAME;
                canvas.Children.Add(gameAnswerView);
                canvas.RegisterName(UCANSWERGROUPNAME, gameAnswerView);

            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
            }
        }

        /// <summary>
        /// 关闭猜词语回答区
        /// </summary>
        /// <param name="canvas"></param>
        internal void CloseGroupAnswerView(GameCanvas canvas)
        {
            RemoveElement(canvas, UCANSWERGROUPNAME);
        }
        #endregion

        #region 显示答案显示区
        /// <summary>
        /// 分组猜成语显示区
        /// </summary>
        /// <param name="canvas"></param>
        internal UCGroupArea ShowGroupAreaView(SWGameData gameData, List<IAnswerImage> lstAnswerImage, GameCanvas canvas)
        {
            // Null on return means the area was already present or creation failed.
            UCGroupArea areaView = null;
            try
            {
                if (canvas.FindName(UCGROUPAREANAME) != null)
                {
                    return areaView;
                }

                // Receives the answer images through its constructor, the same way as
                // UCXiaoXiaoLeArea.
                areaView = new UCGroupArea(lstAnswerImage)
                {
                    DataContext = gameData,
                    Name = UCGROUPAREANAME
                };

                canvas.Children.Add(areaView);
                canvas.RegisterName(UCGROUPAREANAME, areaView);
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
            }
            return areaView;
        }
        /// <summary>
        /// 关闭分组猜成语显示区
        /// </summary>
        /// <param name="canvas"></param>
        internal void CloseGroupAreaView(GameCanvas canvas)
        {
            RemoveElement(canvas, UCGROUPAREANAME);
        }
        /// <summary>
        /// Gives access to the group area when ShowGroupAreaView has returned null because it
        /// already exists.
        /// </summary>
        internal UCGroupArea GetGroupAreaView(GameCanvas canvas)
        {
            object view = canvas.FindName(UCGROUPAREANAME);
            if (view != null)
            {
                return view as UCGroupArea;
            }
            else
            {
                return null;
            }
        }
        #endregion

        #region 显示答题结果图片
        /// <summary>
        /// Adds a tick image at the given point; calling it again adds another image, because
        /// nothing checks for an existing one.
        /// </summary>
        public void ShowRightImg(GameCanvas canvas, Point showPoint)
        {
            try
            {
                var resultImg = new UCImagePlayer();
                // Pack URI that loads the image from resources built into the TalmeRen.Game
                // assembly.
                string path = "pack://application:,,,/TalmeRen.Game;component/Images/Game/icon_answer_right.png";
                resultImg.SetResourceImage(path);
                //标记为答案区显示的正确错误图片
                resultImg.Tag = "FillBlankResult";

                // Fixed 66×58 size, whatever the size of the answer cell it marks.
                resultImg.Width = 66;
                resultImg.Height = 58;
                resultImg.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                resultImg.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                // Drawn up and to the left of the point: for showPoint (200, 300) the top-left
                // corner is at (140, 250).
                resultImg.Margin = new Thickness(showPoint.X - 60, showPoint.Y - 50, 0, 0);
                // Not registered by name, so several result images can coexist and RemoveElement
                // cannot reach them; the tag set above is the only handle for clearing them.
                canvas.Children.Add(resultImg);
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
            }
        }

        /// <summary>
        /// Same as ShowRightImg but with the wrong-answer image; size, offset and tag are
        /// identical, so one clear removes both kinds.
        /// </summary>
        public void ShowWrongImg(GameCanvas canvas, Point showPoint)
        {
            try
            {
                var resultImg = new UCImagePlayer();
                string path = "pack://application:,,,/TalmeRen.Game;component/Images/Game/icon_answer_wrong.png";
                resultImg.SetResourceImage(path);
                //标记为答案区显示的正确错误图片
                resultImg.Tag = "FillBlankResult";

                resultImg.Width = 66;
                resultImg.Height = 58;
                resultImg.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                resultImg.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                resultImg.Margin = new Thickness(showPoint.X - 60, showPoint.Y - 50, 0, 0);
                canvas.Children.Add(resultImg);
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
            }
        }

        /// <summary>
        /// Removes result markers by their tag, not by name, because the Show methods above never
        /// register them.
        /// </summary>
        public void ClearFillBlankReusult(GameCanvas canvas)
        {
            // Walks from the end so removing a child does not shift the indices still to be
            // visited; a forward loop would skip the item after each removal.
            for (var i = canvas.Children.Count - 1; i >= 0; i--)
            {
                var child = canvas.Children[i];
                // Only children that cast to Image and carry the "FillBlankResult" tag are
                // removed; any other child, tagged or not, stays.
                var img = child as System.Windows.Controls.Image;
                if (img != null && img.Tag != null && img.Tag.ToString() == "FillBlankResult")
                {
                    // No UnregisterName is needed because these images were never registered.
                    canvas.Children.Remove(child);
                }
            }
        }

        #endregion

        #region 显示闪电
        /// <summary>
        /// 显示闪电
        /// </summary>
        /// <param name="canvas"></param>
        internal void ShowUCThunder(GameCanvas canvas,SWConnectionLine swInfo)
        {
            try
            {
                if (canvas.FindName(THUNDERNAME) != null)
                {
                    return;
                }

                // The connection-line info goes in at construction; later only the end point
                // changes, through RefreshUCThunder.
                var thunder = new UCThunder(swInfo);
                thunder.Name = THUNDERNAME;
                
                canvas.Children.Add(thunder);
                canvas.RegisterName(THUNDERNAME, thunder);
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
            }
        }

        /// <summary>
        /// 关闭闪电
        /// </summary>
        /// <param name="canvas"></param>
        internal void CloseUCThunder(GameCanvas canvas)
        {
            RemoveElement(canvas, THUNDERNAME);
        }

        /// <summary>
        /// Moves the end of an existing lightning effect, for example while a line is being
        /// dragged; it does nothing if no thunder is shown.
        /// </summary>
        internal void RefreshUCThunder(GameCanvas canvas,Point end)
        {
            try
            {
                // The as cast also gives null if the name holds some other control, and that case
                // is skipped the same way as a missing one.
                UCThunder uc = canvas.FindName(THUNDERNAME) as UCThunder;
                if (uc == null)
                {
                    return;
                }

                // The thunder control does the redrawing itself; this method only routes the point
                // to it.
                uc.RefreshThunder(end);
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
            }
        }
        #endregion

        #region 显示分类回答区
        /// <summary>
        /// 分类回答区
        /// </summary>
        /// <param name="canvas"></param>
        internal UCAnswerClassify ShowClassifyAnswerView(SWGameData gameData, GameCanvas canvas)
        {
            // Unlike the other Show methods, this one returns the instance it created from inside
            // the try, and null in every other case.
            try
            {
                if (canvas.FindName(UCANSWERCLASSIFYNAME) != null)
                {
                    // An existing classify answer area yields null rather than that instance.
                    return null;
                }
                UCAnswerClassify ucView = new UCAnswerClassify();
                ucView.DataContext = gameData;
                ucView.Name = UCANSWERCLASSIFYNAME;
                canvas.Children.Add(ucView);
                canvas.RegisterName(UCANSWERCLASSIFYNAME, ucView);
                return ucView;

            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
            }

            return null;
        }

        /// <summary>
        /// 关闭分类回答区
        /// </summary>
        /// <param name="canvas"></param>
        internal void CloseClassifyAnswerView(GameCanvas canvas)
        {
            RemoveElement(canvas, UCANSWERCLASSIFYNAME);
        }
        #endregion

        #region 分类固定图片
        /// <summary>
        /// The only Show method that replaces an existing control: an old logo is removed first, so
        /// calling it again redraws the logo from the current data.
        /// </summary>
        internal void ShowFixLogo(GameCanvas canvas,SWGameData data)
        {
            try
            {
                if (canvas.FindName(UCCLASSIFYFIXLOGONAME) != null)
                {
                    // RemoveElement also unregisters the name, which makes the RegisterName call
                    // below valid for the new control.
                    RemoveElement(canvas, UCCLASSIFYFIXLOGONAME);
                }
                // The data must be SWClassifyGameData; any other type gives null here, the FixImg
                // access below throws, and the catch reports it.
                SWClassifyGameData gameData = data as SWClassifyGameData;
                UCImagePlayer ucView = new UCImagePlayer();
                // Hit testing is off so clicks and drags pass through the logo to the elements
                // beneath it.
                ucView.IsHitTestVisible = false;
                // Path, size and position all come from FixImg, so the logo's look is set by the
                // game data and not by this method.
                ucView.SetStaticImage(gameData.FixImg.StrImagePath);
                ucView.Width = gameData.FixImg.DblWidth;
                ucView.Height = gameData.FixImg.DblHeight;
                ucView.HorizontalAlignment = HorizontalAlignment.Left;
                ucView.VerticalAlignment = VerticalAlignment.Top;
                // UniformToFill keeps the image's aspect ratio while covering the whole
                // Width×Height box, cropping whatever overflows.
                ucView.Stretch = System.Windows.Media.Stretch.UniformToFill;
                // Left/Top alignment plus this margin places the logo at (DblX, DblY) from the
                // canvas's top-left corner.
                ucView.Margin = new Thickness(gameData.FixImg.DblX, gameData.FixImg.DblY,0,0);
                ucView.Name = UCCLASSIFYFIXLOGONAME;
                canvas.Children.Add(ucView);
                canvas.RegisterName(UCCLASSIFYFIXLOGONAME, ucView);
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
            }
        }
        #endregion
    }
}
