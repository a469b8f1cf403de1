/*
 * Shared entry point that forwards game operations for a page to the manager for its game type,
 * holding one "current" manager chosen by SetGameType. GetManager keeps one manager per type in a
 * dictionary filled from GameManagerFactory, so repeated lookups reuse the same object and its
 * state. Most forwarding methods use CurrentGame, so SetGameType with a real game type has to run
 * before them. The startup mode decides the path: Designer mode uses the prepare-side registration
 * and layout, and Teaching mode uses the teaching side. SaveGame and ImportGame ask the factory
 * for a new manager instead of the cached one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using BribeRex.Common.Game.Manager;
using BribeRex.Designer;
using TalmeRen.Entity.Elements.Game;
using TalmeRen.Entity.Game;
using TalmeRen.Entity.Pages;
using TalmeRen.Game.Common;
using BribeRex.Designer.DesignerItems;
using TalmeRen.Enumerates;
using TalmeRen.ExMessageBox;

namespace BribeRex.Common.Game
{
    public class GameService
    {
        /// <summary>
        /// Per-type manager cache. A value can be null when the factory has no manager for that
        /// type, because GetManager stores whatever the factory returns.
        /// </summary>
        Dictionary<SWGameType, GameManager> DicGame { get; set; }

        private GameManager _currentGame;

        public GameManager CurrentGame { get { return _currentGame; } set { _currentGame = value; } }
        private GameService()
        {
            DicGame = new Dictionary<SWGameType, GameManager>();
            // ClickGameItemCommand is static but assigned only here, so it stays null until
            // Instance is first read.
            ClickGameItemCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand<Object>(ClickGameItemExecuted);
        }

        private static GameService _instance;
        public static GameService Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new GameService();
                }
                return _instance;
            }
        }

        public static Microsoft.Practices.Prism.Commands.DelegateCommand<Object> ClickGameItemCommand { get; set; }

        /// <summary>
        /// PAGEGAME clears CurrentGame and skips all registration. Any other type makes the cached
        /// manager current. In Designer mode the designer's theme list is refreshed and then
        /// RegistryPrepareGame runs. In Teaching mode RegistryGame runs. In any other mode only
        /// CurrentGame changes.
        /// </summary>
        public void SetGameType(SWGameType type)
        {
            if (type == SWGameType.PAGEGAME)
            {
                CurrentGame = null;
                return;
            }

            CurrentGame = GetManager(type);

            if (StartupManager.Instance.Mode == AppStartupMode.Designer)
            {
                ServiceRegistry.DesignerVM.SetGameThemeList(type);
                CurrentGame?.RegistryPrepareGame();
            }
            else if (StartupManager.Instance.Mode == AppStartupMode.Teaching)
            {
                CurrentGame?.RegistryGame();
            }
        }


        /// <summary>
        /// 把页面游戏数据等比转换到webview中
        /// </summary>
        public void ConvertRatio(SWPage swPage)
        {
            // Looks up the manager by the page's own game type, so it does not depend on which
            // game is current. It assumes that type has a manager.
            GetManager(swPage.GameData.Type).ConvertRatio(swPage);
        }

        /// <summary>
        /// 激活游戏
        /// </summary>
        public void Activate(DesignerPage designerPage)
        {
            CurrentGame?.Activate(designerPage);
        }


        /// <summary>
        /// 挂起游戏
        /// </summary>
        public void HangUp(DesignerPage designerPage)
        {
            CurrentGame?.HangUp(designerPage);
        }

        /// <summary>
        /// Example: the first call with PAIR creates a PairManager and stores it, and a second call
        /// with PAIR returns that same object. For an unmapped type null is stored once and
        /// returned from then on, with no retry of the factory.
        /// </summary>
        public GameManager GetManager(SWGameType type)
        {
            if (!DicGame.ContainsKey(type))
            {
                DicGame.Add(type, GameManagerFactory.Instance.GetManagerByGameType(type));
            }
            return DicGame[type];
        }

        /// <summary>
        /// 读取配置文件
        /// </summary>
        public SWGameConfig GetConfigById(string id, SWGameType type)
        {
            string cachePath = CommonHelper.Instance.GetCacheDirByGameType(type);
            // Builds the path as the type's cache folder, then the id folder, then template.json.
            string path = System.IO.Path.Combine(cachePath, id, "template.json");
            return GameJsonToObject.Instance.ConvertConfigByGameType(path, type);
        }

        /// <summary>
        /// 获取游戏缓存路径
        /// </summary>
        public string GetConfigCachePath(string id, SWGameType type)
        {
            string cachePath = CommonHelper.Instance.GetCacheDirByGameType(type);
            return Path.Combine(cachePath, id);
        }

        /// <summary>
        /// 根据配置文件 获取游戏数据
        /// </summary>
        public SWGameData GetGameDataByConfig(SWGameConfig config)
        {
            // Dereferences CurrentGame with no null check, so it needs SetGameType with a non-page
            // type first. The same holds for the style, edit, drag and click forwarders below that
            // do not use "?.".
            return CurrentGame.GetGameDataByConfig(config);
        }

        /// <summary>
        /// 根据配置及数据生成元素列表
        /// </summary>
        public List<SWGameItemBase> GetLstSWElement(SWGameConfig config, SWGameData gameData)
        {
            // The layout bounds are the width and height of the page currently held in
            // ServiceRegistry, not of any page passed in.
            return CurrentGame.GetLstSWElement(config, gameData, new Size(ServiceRegistry.DesignerPage.SwPage.DblWidth, ServiceRegistry.DesignerPage.SwPage.DblHeight));
        }

        /// <summary>
        /// 初始化游戏布局
        /// </summary>
        public void InitialGameLayout(SWGameData gameData, DesignerPage designerPage)
        {
            // The page's game layout is initialised before the manager fills it. The manager is
            // chosen from gameData.Type rather than CurrentGame.
            designerPage.InitGameLayout();
            GameManager gameManager = GetManager(gameData.Type);
            if (StartupManager.Instance.Mode == AppStartupMode.Designer)
            {
                gameManager.InitialPrepare(gameData, designerPage);
            }
            else if (StartupManager.Instance.Mode == AppStartupMode.Teaching)
            {
                gameManager.InitialTeaching(gameData, designerPage);
            }
        }

        /// <summary>
        /// 关闭游戏
        /// </summary>
        public void CloseGameHandle()
        {
            if (CurrentGame != null)
            {
                CurrentGame.CloseGame();
            }
        }

        public void ChangeGameStyle(string templateId)
        {
            CurrentGame.ChangeGameStyle(templateId);
        }

        public void ChangeGameStyleHistory(string templateId)
        {
            CurrentGame.ChangeGameStyleHistory(templateId);
        }

        public void ChangeGameDIStyle(SWGamePropertyImg propertyImg)
        {
            CurrentGame.ChangeGameDIStyle(propertyImg);
        }

        public void ChangeGameDIStyleHistory(Guid id, GameImageInfo info)
        {
            CurrentGame.ChangeGameDIStyleHistory(id, info);
        }

        public void EditGame()
        {
            CurrentGame.EditGame();
        }

        public void EditGameHistory(List<SWGameItemBase> oldLstEntity, List<SWGameItemBase> newLstEntity)
        {
            // The "?." makes this a no-op when no game is current, unlike the edit forwarders
            // above.
            CurrentGame?.EditGameHistory(oldLstEntity, newLstEntity);
        }

        public void EditGameHistory(SWGameData oldGameData, SWGameData newGameData, List<SWGameItemBase> oldLstEntity, List<SWGameItemBase> newLstEntity)
        {
            CurrentGame?.EditGameHistory(oldGameData, newGameData, oldLstEntity, newLstEntity);
        }
        /// <summary>
        /// 开始拖拽
        /// </summary>
        /// <param name="di"></param>
        public void DragItemStrat(DesignerItem di)
        {
            CurrentGame.DragItemStrat(di);
        }

        public void DragItem(DesignerItem di, Rect rect, Point? touchPoint = null)
        {
            // touchPoint is optional and passed on unchanged, including null.
            CurrentGame.DragItem(di, rect, touchPoint);
        }


        public void DragItemCompeleted(DesignerItem di)
        {
            CurrentGame.DragItemCompeleted(di);
        }
        /// <summary>
        /// 点击元素
        /// </summary>
        public void ClickGameItem(object obj)
        {
            CurrentGame.ClickGameItem(obj);
        }

        private void ClickGameItemExecuted(object obj)
        {
            // Target of ClickGameItemCommand, so command clicks take the same path as direct
            // ClickGameItem calls.
            ClickGameItem(obj);
        }

        /// <summary>
        /// 点击保存 
        /// </summary>
        public void SaveGame(SWGameData gameData, Func<bool, string, string> saveAction)
        {
            // Uses a new manager from the factory, so state in the cached manager for this type is
            // not seen here. A type the factory does not map yields null here.
            GameManager gameManager = GameManagerFactory.Instance.GetManagerByGameType(gameData.Type);
            gameManager.SaveGame(gameData, saveAction);
        }

        /// <summary>
        /// 点击导入
        /// </summary>
        public void ImportGame(SWGameData gameData, string strDocPath)
        {
            GameManager gameManager = GameManagerFactory.Instance.GetManagerByGameType(gameData.Type);
            gameManager.ImportGame(gameData, strDocPath);
        }

        public void ChangeGameTitle(string newTitle)
        {
            CurrentGame?.ChangeGameTitle(newTitle);
        }

        /// <summary>
        /// 游戏允许离开
        /// 仅用于分页判断（备课/授课）
        /// </summary>
        public bool CanLeaveGame()
        {
            // Returns false when no game is current, so in that case leaving is reported as not
            // allowed.
            return CurrentGame?.CanLeaveGame() ?? false;
        }

    }
}
