/*
 * Static lookup for shared application objects, keyed by type name. Register and Get store and
 * fetch one object per type argument, and they throw when the type is already present or absent.
 * Most properties reach the main window, designer page or selector through the registered
 * ElementManager and then follow nested objects with null propagation, so ElementManager must be
 * registered first. The class also picks the default page background for each startup mode, copies
 * document metadata, and detects when a held item is flung toward another screen.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using BribeRex.Animation;
using BribeRex.Common.Clipboard;
using BribeRex.Common.Game;
using BribeRex.Designer;
using BribeRex.Designer.DesignerItems;
using BribeRex.Designer.SelectorDecorator;
using BribeRex.HistoryCenter;
using BribeRex.UI.MainWindows;
using BribeRex.ViewModels.Core;
using TalmeRen.Entity.Document;
using TalmeRen.Entity.GlobalVariables;
using TalmeRen.Entity.Pages;
using TalmeRen.Entity.Pages.Background;
using TalmeRen.Enumerates;
using TalmeRen.ExMessageBox;
using TalmeRen.Utilities;

namespace BribeRex.Common
{
    /// <summary>
    /// 
    /// 服务注册
    /// 
    /// </summary>
    public static class ServiceRegistry
    {
        /// <summary>
        /// Key:类名字符串，Value:object
        /// </summary>
        private static Dictionary<string, object> services = new Dictionary<string, object>();

        /// <summary>
        /// 按页面操作历史记录
        /// </summary>
        public static bool HistoryByPage { get; set; }

        #region static 属性
        #region 基础结构属性
        /// <summary>
        /// （包含页面背景，图层元素等的数据）
        /// </summary>
        public static SWDocument SwDocument { get; set; }

        /// <summary>
        /// WinTeaching窗体
        /// </summary>
        public static WinBase WinBase
        {
            // Throws InvalidOperationException if no ElementManager is registered, and returns
            // null if no window is stored under WinBase.
            get
            {
                return Get<ElementManager>().Get<WinBase>();
            }
        }

        /// <summary>
        /// 画布编辑模式的枚举（主要涉及编辑右键的菜单）
        /// </summary>
        public static DesignerMode DesignerMode
        {
            get
            {
                return Get<ElementManager>().Get<WinBase>()?.DesignerMode;
            }
        }

        /// <summary>
        /// 动画管理
        /// </summary>
        public static AnimationManager Animation
        {
            get
            {
                // This property and Clipboard dereference WinBase directly, so both throw
                // NullReferenceException while no window is stored.
                return WinBase.Animation;
            }
        }

        /// <summary>
        /// 剪贴板操作对象
        /// </summary>
        public static ClipboardService Clipboard
        {
            get
            {
                return WinBase.ClipboardService;
            }
        }

        /// <summary>
        /// DocumentVM（包含页面和交互页面集合）
        /// </summary>
        public static DocumentVM DocumentVM
        {
            get
            {
                return WinBase?.DataContext as DocumentVM;
            }
        }

        /// <summary>
        /// 历史记录操作类
        /// </summary>
        public static HistoryHelper HistoryHelper
        {
            get
            {
                // When HistoryByPage is set, the current designer page's history is used;
                // otherwise the window's history is used. Either path gives null when its owner is
                // missing.
                if (HistoryByPage)
                {
                    return DesignerPage?.HistoryHelper;
                }
                return WinBase?.HistoryHelper;
            }
        }

        /// <summary>
        /// 绘制操作的ViewModel
        /// </summary>
        public static DesignerVM DesignerVM
        {
            get
            {
                return DocumentVM?.DesignerVM;
            }
        }


        /// <summary>
        /// 被选择项
        /// </summary>
        public static SelectorView SelectorView
        {
            get
            {
                return Get<ElementManager>().Get<SelectorView>();
            }
        }

        /// <summary>
        /// 绘制操作的根节点，包含xaml绘制视图和绘制操作代码集合
        /// </summary>
        public static DesignerPage DesignerPage
        {
            get
            {
                return Get<ElementManager>().Get<DesignerPage>();
            }
        }

        /// <summary>
        /// 当前绘制画布
        /// </summary>
        public static DesignerCanvas DesignerCanvas
        {
            get
            {
                // DesignerCanvas, SelectionService and Selection chain from DesignerPage with ?.,
                // so a missing link returns null. The ElementManager lookup underneath can still
                // throw.
                return DesignerPage?.DesignerCanvas;
            }
        }

        /// <summary>
        /// 保存布局选中/取消选中的集合
        /// </summary>
        public static SelectionService SelectionService
        {
            get
            {
                return DesignerCanvas?.SelectionService;
            }
        }

        /// <summary>
        /// 布局的文件选中集合
        /// </summary>
        public static List<ISelectable> Selection
        {
            get
            {
                return SelectionService?.CurrentSelection;
            }
        }

        /// <summary>
        /// 游戏相关操作类
        /// </summary>
        public static GameService GameService
        {
            get
            {
                // Comes from GameService's own Instance, not from the registry, so it works
                // without registering anything.
                return GameService.Instance;
            }
        }
        #endregion 基础结构属性
        #region 易创页面背景
        /// <summary>
        /// 页面默认背景
        /// </summary>
        public static SWBackground DefaultBackground { get; private set; } = new SWBrushBackground();

        /// <summary>
        /// 通过外部传参等方式对页面背景进行了修改
        /// </summary>
        public static bool HasManualSetDefaultBackground { get; set; } = false;

        /// <summary>
        /// 设置应用启动默认使用的页面背景
        /// </summary>
        /// <param name="mode"></param>
        public static void SetDefaultBackground(AppStartupMode mode)
        {
            // When HasManualSetDefaultBackground is set, the existing background is kept in every
            // mode except LessonPrepare, which always switches to its image background. A mode not
            // listed here leaves the current value, which starts as a default-constructed brush
            // background.
            switch (mode)
            {
                case AppStartupMode.NormalWindow:
                    if (HasManualSetDefaultBackground == false)
                    {
                        // NormalWindow uses the brush "#ffffff", while Projector below uses
                        // "#202020".
                        DefaultBackground = new SWBrushBackground()
                        {
                            SwBackgroundType = SWBackgroundType.Brush,
                            StrSourceOrKey = "#ffffff",
                        };
                    }
                    break;
                case AppStartupMode.TeacherBook:
                    if (HasManualSetDefaultBackground == false)
                    {
                        DefaultBackground = new SWImageBackground()
                        {
                            SwBackgroundType = SWBackgroundType.Image,
                            StrSourceOrKey = "WinTeachingNormal"
                        };
                    }
                    break;
                case AppStartupMode.LessonPrepare:

                    DefaultBackground = new SWImageBackground()
                    {
                        SwBackgroundType = SWBackgroundType.Image,
                        StrSourceOrKey = "jiangtai"
                    };
                    break;
                case AppStartupMode.Projector:

                    if (HasManualSetDefaultBackground == false)
                    {
                        DefaultBackground = new SWBrushBackground()
                        {
                            SwBackgroundType = SWBackgroundType.Brush,
                            StrSourceOrKey = "#202020"
                        };
                    }
                    break;
                case AppStartupMode.WhiteBoardNormalWindow:
                    if (HasManualSetDefaultBackground == false)
                    {
                        DefaultBackground = new SWBrushBackground()
                        {
                            SwBackgroundType = SWBackgroundType.Brush,
                            StrSourceOrKey = "#Transparent"
                        };
                    }
                    break;
                default:
                    break;
            }
        }
        #endregion 易创页面背景

        #endregion static 属性

        #region 注册
        /// <summary>
        /// 添加
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="service"></param>
        public static void Register<T>(T service) where T : class
        {
            // The key is the type argument's name. Registering two objects as the same T throws,
            // but one object can be registered under different type arguments.
            if (!services.ContainsKey(typeof(T).ToString()))
            {
                services.Add(typeof(T).ToString(), service);
                return;
            }
            throw new InvalidOperationException("the object have been registered");
        }

        /// <summary>
        /// 获取
        /// </summary>
        /// <typeparam name="T"></typeparam>
        public static T Get<T>() where T : class
        {
            // Throws instead of returning null, and the message includes the missing type name.
            if (services.ContainsKey(typeof(T).ToString()))
            {
                return services[typeof(T).ToString()] as T;
            }
            throw new InvalidOperationException("the string associated with the object does not exist:" + typeof(T).ToString());
        }
        #endregion 注册

        #region 文档操作相关

        /// <summary>
        /// 初始化SwDocument数据
        /// （注：此方法将不创建页）
        /// </summary>
        public static void InitDocument()
        {
            SwDocument.InitDocument();
        }

        /// <summary>
        /// 更新SwDocument数据
        /// </summary>
        /// <param name="newDoc"></param>
        public static void SetDocumentInfo(SWDocument newDoc)
        {
            // Copies metadata onto the existing SwDocument instance, so code holding that instance
            // sees the new values. SwDocument must already be set.
            SwDocument.DblVerson = newDoc.DblVerson;
            SwDocument.DocumentID = newDoc.DocumentID;
            SwDocument.DocumentPath = newDoc.DocumentPath;
            SwDocument.IntGradeID = newDoc.IntGradeID;
            SwDocument.StrID = newDoc.StrID;

            SwDocument.IsSavedLocally = newDoc.IsSavedLocally;
            SwDocument.StrFileCode = newDoc.StrFileCode;
            SwDocument.IntSubjectID = newDoc.IntSubjectID;

            // IsSaved is set to true whatever newDoc holds.
            SwDocument.IsSaved = true;
            SwDocument.StrAuthor = newDoc.StrAuthor;
            SwDocument.StrCreateTime = newDoc.StrCreateTime;
            SwDocument.StrFolderName = newDoc.StrFolderName;
            SwDocument.StrTitle = newDoc.StrTitle;
            SwDocument.StrUpdateTime = newDoc.StrUpdateTime;
        }
        #endregion 文档操作相关

        #region 拖拽相关
        /// <summary>
        /// 判断元素是否被甩出主屏
        /// </summary>
        /// <param name="paramHistory"></param>
        /// <param name="paremDesignerItem"></param>
        public static void ThrowMinorScreen(Vector paramHistory, DesignerItem paremDesignerItem)
        {
            // Without a recorded press point, the hold flag is cleared and nothing else happens.
            Vector? lastPostion = ScreenHelper.Instance.PressedPoint;
            if (!lastPostion.HasValue)
            {
                paremDesignerItem.IsHoldOnPressed = false;
                return;
            }

            if (paremDesignerItem.IsHoldOnPressed && paremDesignerItem.IsDragToOtherWindows == DragMovingOutType.None)
            {
                // The secondary screen counts as being to the right when its working area starts
                // more than 10 units right of the main window's left edge.
                bool positionToRight = ScreenHelper.Instance.WorkingSecondaryArea().Left - 10 > WinBase.Left;//出去的坐标是否在副屏的右侧
                //速度足够快，且方向向主屏外侧，开始向主屏外侧移动时处理
                if (paramHistory.Length > 100 && positionToRight == (paramHistory.X > 0))
                {
                    // The drag vector must be longer than 100 and point toward that side. For (80,
                    // 60) the length is exactly 100, so nothing happens. For (80, 70), about
                    // 106.3, with the secondary screen on the right, the item is marked
                    // OutOnSecondaryScreen.
                    paremDesignerItem.IsDragToOtherWindows = positionToRight ? DragMovingOutType.OutOnSecondaryScreen : DragMovingOutType.OutOnMainScreen;
                    // With the press point cleared, later calls during the same press stop at the
                    // first check, which also clears IsHoldOnPressed.
                    ScreenHelper.Instance.PressedPoint = null;
                }
            }
        }
        #endregion
    }
}
