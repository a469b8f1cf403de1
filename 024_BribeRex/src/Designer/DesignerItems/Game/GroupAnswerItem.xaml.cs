/*
 * Shows one answer card of a grouping game, with a background image and editable text, and keeps
 * the game data's word lists in step when that text is edited. A text change replaces the old word
 * in the answer list, or failing that in the distractor list, and a double click switches the card
 * into edit mode.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TalmeRen.Entity.Elements.Game;
using TalmeRen.Entity.Game;
using BribeRex.Common;
using TalmeRen.Entity.Game.Group;

namespace BribeRex.Designer.DesignerItems.Game
{
    /// <summary>
    /// GroupAnswerItem.xaml 的交互逻辑
    /// </summary>
    public partial class GroupAnswerItem : GameClickItem
    {
        private SWGroupAnswer _swEntity = null;

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="entity"></param>
        public GroupAnswerItem(SWGroupAnswer entity)
        {
            InitializeComponent();
            SwElement = entity;
            _swEntity = entity;
            SetBinding();
            RegistryTextChangedEvent(txtContent);
        }


        public override void GameContentChanged_Handle(object sender, EventArgs e)
        {
            // Only the first matching entry is replaced, and the answer list is checked before the
            // distractor list. Text found in neither list leaves the game data unchanged, and the
            // base handler runs in every case.
            GameContentChangedEventArgs swEventArgs = (e as RoutedEventArgs).OriginalSource as GameContentChangedEventArgs;
            if (swEventArgs != null)
            {
                string strOld = swEventArgs.StrOldContent;
                string strNew = swEventArgs.StrNewContent;
                SWGroupGameData gameData = ServiceRegistry.DesignerPage.SwPage.GameData as SWGroupGameData;
                if (gameData != null)
                {
                    if (gameData.LstAnswers.Contains(strOld))
                    {
                        int index = gameData.LstAnswers.IndexOf(strOld);
                        gameData.LstAnswers[index] = strNew;
                    }
                    else if (gameData.LstDisturb.Contains(strOld))
                    {
                        int index = gameData.LstDisturb.IndexOf(strOld);
                        gameData.LstDisturb[index] = strNew;
                    }
                }
            }
            base.GameContentChanged_Handle(sender, e);
        }

        /// <summary>
        /// 设置动态语句
        /// </summary>
        public override void SetDynamicAssignment()
        {
            base.SetDynamicAssignment();
            try
            {
                // The background image comes from the entity's StrBackgroundKey, and any error
                // loading it is shown in a message box instead of being thrown.
                this.SetSource(_swEntity.StrBackgroundKey);
            }
            catch (Exception e)
            {
                TalmeRen.ExMessageBox.ShowMessageBox.ShowError(e.ToString(), e, "", "", "");
            }
        }

        public override void SetSource(string path)
        {
            this.img.SetStaticImage(path);
        }

        /// <summary>
        /// 设置绑定
        /// </summary>
        public override void SetBinding()
        {
            base.SetBinding();
        }

        protected override void OnPreviewMouseDoubleClick(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseDoubleClick(e);
            // After the base handling, a double click puts the item into edit mode and enables its
            // text box for editing, in any startup mode.
            this.SetEditMode(true);
            this.txtContent.SetIsEnableEdit(true, true);
        }

        /// <summary>
        /// 转换比例
        /// </summary>
        /// <param name="type"></param>
        public override void ConvertRatio(TalmeRen.Enumerates.PageConvertRatioType type)
        {
        }
    }
}
