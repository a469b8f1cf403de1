/*
 * Hosts a 3D star model control for an SWStarModel element inside the designer. The constructor
 * stores the element, loads its data in Read mode, hooks up events and binds. Each DataChanged
 * event from the control becomes a history entry holding the old and new data strings. Undo and
 * Redo hand such strings back to the control. Frozen switches the control to a thumbnail and stops
 * auto-turning, Unfrozen switches it back to HD, and the zoom buttons follow the control's enable
 * events.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using static BribeRex.Common.ServiceRegistry;
using BribeRex.HistoryCenter.OperaterParameter;
using TalmeRen.Entity.Elements.Extension;
using TalmeRen.Enumerates;
using TalmeRen.Extension.Enums;

namespace BribeRex.Designer.DesignerItems
{
    /// <summary>
    ///     3D 星球演示模型
    /// </summary>
    public partial class StarModelItem : DesignerItem
    {
        #region 私有成员

        /// <summary>
        ///     星球演示模型数据
        /// </summary>
        private SWStarModel swStarModel => SwElement as SWStarModel;

        #endregion

        #region 构造函数

        public StarModelItem(SWStarModel swStarModel)
        {
            InitializeComponent();
            // Set before InitData: swChart-style access through swStarModel casts SwElement, so
            // InitData would read Data from null if this came later.
            SwElement = swStarModel;
            InitData();
            InitEvent();
            SetBinding();
        }

        #endregion

        #region 实例方法

        #region 数据

        /// <summary>
        ///     初始化数据
        /// </summary>
        private void InitData()
        {
            StarModel.Init(swStarModel.Data, TalmeRen.Extension.Enums.EditMode.Read);
        }

        #endregion

        #region 事件

        /// <summary>
        ///     初始化事件
        /// </summary>
        private void InitEvent()
        {
            this.Loaded += StarModelItem_Loaded;
            // Every data change reported by the control is turned into an undo history entry.
            StarModel.DataChanged += StarModel_DataChanged;
            // The zoom buttons are enabled or disabled whenever the control reports whether
            // scaling in or out is still allowed.
            StarModel.IsAllowScaleInChanged += b => btnScaleIn.IsEnabled = b;
            StarModel.IsAllowScaleOutChanged += b => btnScaleOut.IsEnabled = b;
        }

        /// <summary>
        /// 载入时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void StarModelItem_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// 元素数据改变
        /// </summary>
        /// <param name="strOldData"></param>
        /// <param name="strNewData"></param>
        private void StarModel_DataChanged(string strOldData, string strNewData)
        {
            // The entry stores this item's ID, the element type and both data strings. Undo and
            // Redo below take the same kinds of strings.
            HistoryHelper.AddHistory(new StarModelInternalOperaterParam
            {
                ID = ID,
                Type = SwElement.SwElementType,
                StrOldData = strOldData,
                StrNewData = strNewData,
            });
        }

        #endregion       

        /// <summary>
        ///     撤销
        /// </summary>
        /// <param name="strOldData">旧数据</param>
        public void Undo(string strOldData)
        {
            // The control restores its state from the earlier data string; Redo does the same with
            // the newer one.
            StarModel.Undo(strOldData);
        }

        /// <summary>
        ///     重做
        /// </summary>
        /// <param name="strNewData">新数据</param>
        public void Redo(string strNewData)
        {
            StarModel.Redo(strNewData);
        }

        /// <summary>
        ///     释放内存
        /// </summary>
        public void Release()
        {
            StarModel.Release();
        }

        /// <summary>
        ///     冻结操作
        /// </summary>
        public override void Frozen()
        {
            // A thumbnail is set first, then auto-turning is stopped, so the frozen item stays
            // still.
            StarModel.SetThumbnail();
            StarModel.StopAutoTurn();
        }

        /// <summary>
        ///     解冻操作
        /// </summary>
        public override void Unfrozen()
        {
            // Only HD display is restored here; auto-turning is not restarted.
            StarModel.SetHD();
        }

        /// <summary>
        ///     获取默认大小
        /// </summary>
        public override Size GetDefaultSize()
        {
            // The default size equals the current page's width and height, so a new model covers
            // the whole page.
            return new Size(Common.ServiceRegistry.DesignerPage.SwPage.DblWidth, Common.ServiceRegistry.DesignerPage.SwPage.DblHeight);
        }

        #endregion

        public override void ConvertRatio(PageConvertRatioType type)
        {
            // Only DblWidth changes and the base conversion is not called. Types not listed leave
            // the element unchanged.
            switch (type)
            {
                case PageConvertRatioType.IpadPort2MSEdu:
                case PageConvertRatioType.Ipad2MSEdu:
                    // Conversions to the MSEdu layouts set the width to 1440, and conversions to
                    // the Ipad layouts set it to 1920.
                    SwElement.DblWidth = 1440;
                    break;
                case PageConvertRatioType.MSEduPort2Ipad:
                case PageConvertRatioType.MSEdu2Ipad:
                    SwElement.DblWidth = 1920;
                    break;
            }
        }

        private void BtnReset_Click(object sender, RoutedEventArgs e)
        {
            this.StarModel.ReSetDefaultCamera(true, null);
        }

        private void BtnScaleOut_Click(object sender, RoutedEventArgs e)
        {
            this.StarModel.ScaleOut();
        }

        private void BtnScaleIn_Click(object sender, RoutedEventArgs e)
        {
            this.StarModel.ScaleIn();
        }
    }
}
