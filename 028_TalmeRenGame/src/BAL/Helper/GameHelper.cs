using TalmeRen.Entity.Elements.Game;
using TalmeRen.Entity.Elements.Game.InterFace;
using TalmeRen.Entity.Game;
using TalmeRen.Entity.Game.Classify;
using TalmeRen.Game.Controls;
using TalmeRen.Game.Interface;
using TalmeRen.Game.Common;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace TalmeRen.Game.BAL.Helper
{
    /// <summary>
    /// 游戏基类
    /// </summary>
    public abstract class GameHelper
    {
        /// <summary>
        /// 创建准备布局
        /// </summary>
        /// <param name="canvas">当前布局</param>
        public abstract void CreatePrepareLayout(SWGameData gameData, GameCanvas canvas);

        /// <summary>
        /// 创建教学布局
        /// </summary>
        /// <param name="canvas">当前布局</param>
        public abstract void CreateTeachingLayout(SWGameData gameData, GameCanvas canvas);

        /// <summary>
        /// 从配置获取游戏数据对象
        /// </summary>
        /// <returns>游戏数据对象</returns>
        public abstract SWGameData GetGameDataByConfig(SWGameConfig config);

        /// <summary>
        /// 获取游戏实体集合
        /// </summary>
        /// <param name="_gameData">游戏数据</param>
        /// <param name="_config">游戏配置信息</param>
        /// <param name="pageSize">页面大小</param>
        /// <returns>游戏实体集合</returns>
        public abstract List<SWGameItemBase> GetLstSWElement(SWGameConfig _config, SWGameData _gameData, Size pageSize);

        /// <summary>
        /// 获取题目列表位置
        /// </summary>
        /// <param name="config">配置表数据</param>
        /// <param name="titleCount">题目列表数量</param>
        /// <param name="pageSize">页面大小</param>
        /// <returns>列表数据</returns>
        public virtual List<Vector> GetTitlePosition(SWGameConfig config, int titleCount, Size pageSize)
        {
            // The base returns null, not an empty list. Games that lay out titles override this
            // method, and callers must handle null for the rest.
            return null;
        }

        /// <summary>
        /// 获取结果区列表位置
        /// </summary>
        /// <param name="config">配置表数据</param>
        /// <param name="answerCount">结果区列表数量</param>
        /// <param name="pageSize">页面大小</param>
        /// <returns>列表数据</returns>
        public virtual List<Vector> GetAnswerPosition(SWGameConfig config, int answerCount, Size pageSize)
        {
            // The base returns null, as GetTitlePosition does, so null means "no positions" here
            // too.
            return null;
        }

        /// <summary>
        /// 编辑游戏
        /// </summary>
        /// <param name="gameData">游戏数据</param>
        /// <param name="pageSize">页面大小</param>
        /// <param name="owner">父窗体</param>
        /// <returns>(游戏数据，图片集合)游戏数据</returns>
        public virtual (SWGameData, List<SWGameItemBase>) EditGame(SWGameData gameData, Size pageSize, Window owner)
        {
            // The base returns a tuple whose two items are both null, not a null tuple. Callers
            // must check Item1 and Item2 to tell that a game has no editor.
            return (null, null);
        }

        /// <summary>
        /// 全屏编辑游戏
        /// </summary>
        /// <param name="gameData">游戏数据</param>
        /// <param name="pageSize">页面大小</param>
        /// <param name="owner">父窗体</param>
        /// <returns>返回全屏编辑的元素集合</returns>
        public virtual List<SWGameItemBase> EditGame(SWGameData gameData, List<SWGameItemBase> lstEntity, Size pageSize, Window owner)
        {
            // The base returns null when a game has no full-screen editor, so callers must handle
            // a null list.
            return null;
        }

        /// <summary>
        /// 全屏编辑游戏(属性依赖注入)
        /// </summary>
        /// <param name="gameData">游戏数据</param>
        /// <param name="lstEntity">当前画布上保存的实体</param>
        /// <param name="pageSize">页面大小</param>
        /// <param name="owner">父窗体</param>
        /// <returns>返回全屏编辑的游戏数据及元素集合</returns>
        public virtual (SWGameData, List<SWGameItemBase>) EditGameWithDI(SWGameData gameData, List<SWGameItemBase> lstEntity, Size pageSize, Window owner)
        {
            // Like EditGame, both items are null when a game does not override this method.
            return (null, null);
        }

        /// <summary>
        /// 激活游戏
        /// </summary>
        /// <param name="canvas">游戏画布</param>
        /// <param name="gameData">游戏数据</param>
        public virtual void Activate(GameCanvas canvas, SWGameData gameData)
        {
            // ToList takes a snapshot of the matching children first, so an OnActivate handler
            // that adds or removes canvas children cannot break the enumeration of Children.
            // Children that do not implement IAnimationView are skipped.
            canvas.Children.OfType<IAnimationView>().ToList().ForEach(element =>
            {
                element.OnActivate();
            });
        }

        /// <summary>
        /// 挂起游戏
        /// </summary>
        /// <param name="canvas">游戏画布</param>
        /// <param name="gameData">游戏数据</param>
        public virtual void HangUp(GameCanvas canvas, SWGameData gameData)
        {
            // This is snapshotted for the same reason as in Activate. Every IAnimationView child
            // is told to hang up, whether or not it was activated before.
            canvas.Children.OfType<IAnimationView>().ToList().ForEach(element =>
            {
                element.OnHangUp();
            });
        }

        /// <summary>
        /// 初始化游戏布局(绘制图片，添加标题，本游戏新增加的文字1等)
        /// </summary>
        /// <param name="gameData">游戏数据</param>
        /// <param name="canvas">游戏画布</param>
        /// <param name="isEnabled">游戏是否可用</param>
        public virtual void InitGameLayout(SWGameData gameData, GameCanvas canvas, bool isEnabled)
        {
        }

        /// <summary>
        /// 清除游戏布局中的本游戏相关的所有元素
        /// </summary>
        /// <param name="gameData">游戏数据</param>
        /// <param name="canvas">游戏画布</param>
        public virtual void ClearGameLayout(SWGameData gameData, GameCanvas canvas)
        {
        }

        /// <summary>
        /// 开始游戏
        /// </summary>
        /// <param name="gameData">游戏数据</param>
        /// <param name="lstAnswerImage">游戏答案集合</param>
        /// <param name="canvas">游戏画布</param>
        public virtual void StartGame(SWGameData gameData, List<IAnswerImage> lstAnswerImage, GameCanvas canvas)
        {
        }

        /// <summary>
        /// 暂停游戏
        /// </summary>
        /// <param name="canvas">游戏画布</param>
        public virtual void PauseGame(GameCanvas canvas)
        {
            // An override should call the base so that the pause view is shown.
            LayoutFactory.Instance.ShowPauseView(canvas);
        }

        /// <summary>
        /// 游戏继续
        /// </summary>
        /// <param name="gameData">游戏数据</param>
        /// <param name="canvas">游戏画布</param>
        public virtual void ContinueGame(SWGameData gameData, GameCanvas canvas)
        {
            // An override that restarts timers or animations should still call the base, or the
            // pause view stays on the canvas.
            LayoutFactory.Instance.ClosePauseView(canvas);
        }

        /// <summary>
        /// 重置游戏
        /// </summary>
        /// <param name="gameData">游戏数据</param>
        /// <param name="canvas">游戏画布</param>
        public virtual void ResetGame(SWGameData gameData, GameCanvas canvas)
        {
            // The base only closes the pause view. Games that keep their own state must restore it
            // in an override.
            LayoutFactory.Instance.ClosePauseView(canvas);
        }

        /// <summary>
        /// 游戏时间到执行
        /// </summary>
        public virtual void TimesUp(SWGameData gameData, GameCanvas canvas)
        {
        }

        /// <summary>
        /// 点击显示答案按钮
        /// </summary> 
        public virtual void ShowAnswer(SWGameData gameData, GameCanvas canvas, object parm = null)
        {
        }

        /// <summary>
        /// 倒计时警示，例如笑脸
        /// </summary>
        public virtual void CountdownWarning(GameCanvas canvas)
        {
        }

        /// <summary>
        /// 关闭倒计时警示，例如笑脸
        /// </summary>
        public virtual void StopCountdownWarning(GameCanvas canvas)
        {
        }

        /// <summary>
        /// 添加显示答案的按钮
        /// </summary>
        public virtual void ShowUCAnswerButton(GameCanvas canvas)
        {
            LayoutFactory.Instance.ShowAnswerButton(canvas);
        }

        /// <summary>
        /// 移除显示答案的按钮
        /// </summary>
        public virtual void CloseUCAnswerButton(GameCanvas canvas)
        {
            LayoutFactory.Instance.CloseAnswerButton(canvas);
        }

        /// <summary>
        /// One-shot sounds go through the static AudioHelper.Play, not the Instance used for
        /// background music. StopBgm therefore does not call anything on this path.
        /// </summary>
        public void PlayAudio(string str)
        {
            AudioHelper.Play(str);
        }

        /// <summary>
        /// Background music loops by default, and it plays until StopBgm is called unless isRepeat
        /// is false.
        /// </summary>
        public void StartBgm(string bgmPath, bool isRepeat = true)
        {
            AudioHelper.Instance.PlayAudio(bgmPath, isRepeat);
        }

        public void StopBgm()
        {
            // This only stops audio started through AudioHelper.Instance.
            AudioHelper.Instance.StopAudio();
        }

        /// <summary>
        /// 添加全部正确的动画
        /// </summary>
        /// <param name="canvas">游戏画布</param>
        public virtual void ShowUCAllRight(GameCanvas canvas)
        {
            LayoutFactory.Instance.ShowUCAllRight(canvas);
        }

        /// <summary>
        /// 移除全部正确的动画
        /// </summary>
        /// <param name="canvas">游戏画布</param>
        public virtual void CloseUCAllRight(GameCanvas canvas)
        {
            LayoutFactory.Instance.CloseUCAllRight(canvas);
        }

        /// <summary>
        /// 重置区域内的元素位置
        /// </summary>
        /// <param name="lstElement">元素列表</param>
        /// <param name="pageSize">页面大小</param>
        public virtual void ResetElementLocation(List<SWGameItemBase> lstElement, Size pageSize)
        {
        }

        /// <summary>
        /// 修改标题名称
        /// </summary>
        public virtual void ChangeGameTitle(GameCanvas canvas, string newTitle)
        {
        }

        /// <summary>
        /// 自动化脚本显示答对的图片
        /// </summary>
        public void ShowRightImg(GameCanvas canvas, Point showPoint)
        {
            // This is not virtual, so every game shows the same right-answer mark at the given
            // point.
            LayoutFactory.Instance.ShowRightImg(canvas, showPoint);
        }

        /// <summary>
        /// 自动化脚本显示答错的图片
        /// </summary>
        public void ShowWrongImg(GameCanvas canvas, Point showPoint)
        {
            // This is not virtual, for the same reason as ShowRightImg.
            LayoutFactory.Instance.ShowWrongImg(canvas, showPoint);
        }

        /// <summary>
        /// 清除填空游戏显示的结果
        ///注意：此方法不参与游戏逻辑开发
        /// </summary>
        public void ClearFillBlankReusult(GameCanvas canvas)
        {
            // This is not virtual, and it only calls the layout factory.
            LayoutFactory.Instance.ClearFillBlankReusult(canvas);
        }

        /// <summary>
        /// 游戏结束时显示学科Logo
        /// </summary>
        /// <param name="canvas">当前游戏页面布局</param>
        public virtual void ShowFixLogo(GameCanvas canvas, SWGameData data)
        {
            // The game data is passed on so that the factory can pick the logo.
            LayoutFactory.Instance.ShowFixLogo(canvas, data);
        }
        /// <summary>
        /// 添加连线动画
        /// </summary>
        public virtual void ShowUCThunder(GameCanvas canvas, SWConnectionLine swInfo)
        {
            LayoutFactory.Instance.ShowUCThunder(canvas, swInfo);
        }

        /// <summary>
        /// 闭连线动画
        /// </summary>
        public virtual void CloseUCThunder(GameCanvas canvas)
        {
            LayoutFactory.Instance.CloseUCThunder(canvas);
        }

        /// <summary>
        /// 刷新连线动画位置
        /// </summary>
        public virtual void RefreshUCThunder(GameCanvas canvas, Point end)
        {
            // Only the end point is passed in. The line's other details come from the earlier
            // ShowUCThunder call.
            LayoutFactory.Instance.RefreshUCThunder(canvas, end);
        }

        #region 生成sw文件相关

        #region 生成图片

        /// <summary>
        /// 获取新增的元素集合
        /// </summary>
        protected virtual List<SWGameItemBase> GetAddLstSWElement(SWGameConfig _config, SWGameData _gameData, Size pageSize, SWGameEdit ed)
        {
            // The base returns null. An override may return new elements to add for the given
            // edit.
            return null;
        }
        #endregion

        #endregion
    }
}
