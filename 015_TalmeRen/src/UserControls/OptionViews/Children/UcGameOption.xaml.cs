/*
 * Shows the game settings for the designer's current selection and writes changes back. InitData
 * reads the page's game data from ServiceRegistry.DesignerPage and fills the DesignerVM held in
 * DataContext. When no game item is selected, it loads the page background as a solid color or a
 * picture. When game items are selected, it shows the first item's background image and enables
 * the image buttons according to the selected item types. The event handlers write the music flag
 * back to the page and pass picked colors to a view-model command. DataContext must already be a
 * DesignerVM before any of these run.
 */
using BribeRex.Common;
using BribeRex.Designer.DesignerItems;
using BribeRex.Designer.DesignerItems.Game;
using BribeRex.ViewModels.Core;
using TalmeRen.Common;
using TalmeRen.Entity.Elements.Game;
using TalmeRen.Enumerates;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using TalmeRen.UserControls.OptionViews.Interface;

namespace TalmeRen.UserControls.OptionViews.Children
{
    /// <summary>
    /// UcGameOption.xaml 的交互逻辑
    /// </summary>
    public partial class UcGameOption : UserControl, IOptionView
    {
        /// <summary>
        /// Casts DataContext with as, so this is null when DataContext is not a DesignerVM, and the
        /// members below that dereference it would throw.
        /// </summary>
        private DesignerVM DesignerVM
        {
            get
            {
                return this.DataContext as DesignerVM;
            }
        }

        public UcGameOption()
        {
            InitializeComponent();
        }

        public void InitData(List<ISelectable> selection)
        {
            // OfType keeps only GameItem instances and drops nulls, so a selection holding no game
            // items goes to the page-background branch.
            List<GameItem> lstDI = selection.OfType<GameItem>().ToList();

            if (ServiceRegistry.DesignerPage.IsGamePage())
            {
                // Copies the music flag before branching so that both branches show it. On other
                // pages the view model keeps its earlier value.
                DesignerVM.IsPlayMusic = ServiceRegistry.DesignerPage.SwPage.GameData.IsPlayMusic;
            }
            //无选中的Game元素，设置游戏背景
            if (lstDI.Count == 0)
            {
                // With no game item selected, the color grid and both image buttons are always
                // available.
                gridColor.Visibility = Visibility.Visible;
                btnShowImgListPopup.IsEnabled = true;
                btnSelLocationImg.IsEnabled = true;

                // On game pages the background list for the game type is loaded before the current
                // background is chosen from it.
                if (ServiceRegistry.DesignerPage.IsGamePage())
                {
                    DesignerVM.GetGameBackgroundList(ServiceRegistry.DesignerPage.SwPage.GameData.Type);
                }
                if (ServiceRegistry.DesignerPage.SwPage.SwBackground.SwBackgroundType == SWBackgroundType.SolidColor)
                {
                    // A null key skips the update, so the view model keeps whatever background it
                    // showed before.
                    if (ServiceRegistry.DesignerPage.SwPage.SwBackground.StrSourceOrKey != null)
                    {
                        DesignerVM.GameBackgroundType = SWBackgroundType.SolidColor;
                        // Clearing the picture leaves the solid color as the only active
                        // background.
                        DesignerVM.CurrentBackground = null;
                        // Parses a color string such as "#FF0000" into a Color. ColorConverter
                        // throws for a string it cannot parse.
                        DesignerVM.CurrentPageColor = (Color)ColorConverter.ConvertFromString(ServiceRegistry.DesignerPage.SwPage.SwBackground.StrSourceOrKey);
                    }
                }
                else if (ServiceRegistry.DesignerPage.SwPage.SwBackground.SwBackgroundType == SWBackgroundType.Picture)
                {
                    if (ServiceRegistry.DesignerPage.SwPage.SwBackground.StrSourceOrKey != null)
                    {
                        DesignerVM.GameBackgroundType = SWBackgroundType.Picture;
                        DesignerVM.CurrentBackground = ImageResourceManager.Instance.GetImageSource(ServiceRegistry.DesignerPage.SwPage.SwBackground.StrSourceOrKey);
                        // A transparent color lets the picture show through.
                        DesignerVM.CurrentPageColor = Colors.Transparent;
                    }
                }
                // Returning here keeps the element-specific logic below from running on an empty
                // selection.
                return;
            }
            gridColor.Visibility = Visibility.Collapsed;
            // Only the first selected item's background is shown; the other selected items do not
            // affect it.
            GameItem dragItem = lstDI[0];
            if (dragItem == null)
                return;
            //游戏元素图片背景
            SWGameItemBase gameItem = dragItem.SwElement as SWGameItemBase;
            if (gameItem != null)
            {
                // A null or empty key leaves the view model's current background unchanged.
                if (!string.IsNullOrEmpty(gameItem.StrBackgroundKey))
                {
                    DesignerVM.GameBackgroundType = SWBackgroundType.Picture;
                    DesignerVM.CurrentBackground = ImageResourceManager.Instance.GetImageSource(gameItem.StrBackgroundKey);
                }
            }
            //游戏元素分布页面，仅支持配对题，分类题
            if (lstDI.All(p => p is ClassifyQuestionItem || p is PairQuestionItem || p is FillBlankAnswerItem || p is PairAnswerItem))
            {
                // All() needs every selected item to match. For example, a PairQuestionItem
                // selected together with a ClassifyAnswerItem disables this button.
                btnSelLocationImg.IsEnabled = true;
            }
            else
            {
                btnSelLocationImg.IsEnabled = false;
            }
            //配对题，分类题问题项对应的图片库
            if (lstDI.All(p => p is ClassifyQuestionItem || p is PairQuestionItem))
            {
                // The question check runs first. Only a selection made entirely of question items
                // loads the question image library.
                DesignerVM.GetGameQuestionImgList(ServiceRegistry.DesignerPage.SwPage.GameData.Type);
                btnShowImgListPopup.IsEnabled = true;
            }
            //填空题，配对题答案项对应的图片库
            else if (lstDI.All(p => p is FillBlankAnswerItem || p is PairAnswerItem))
            {
                // Fill-blank and pair answer items use the same answer image library as the next
                // group.
                DesignerVM.GetGameAnswerImgList(ServiceRegistry.DesignerPage.SwPage.GameData.Type);
                btnShowImgListPopup.IsEnabled = true;
            }
            //小小分类题，小小配对题，分类题答案项对应的图片库
            else if (lstDI.All(p => p is GroupAnswerItem || p is XiaoXiaoLeAnswerItem || p is ClassifyAnswerItem))
            {
                DesignerVM.GetGameAnswerImgList(ServiceRegistry.DesignerPage.SwPage.GameData.Type);
                btnShowImgListPopup.IsEnabled = true;
            }
            else
            {
                // A mixed selection, such as a PairQuestionItem together with a PairAnswerItem,
                // matches none of the groups and disables the image list.
                btnShowImgListPopup.IsEnabled = false;
            }
        }

        /// <summary>
        /// Compares exact runtime types, so two different subclasses count as different. An empty
        /// or single-item list returns true.
        /// </summary>
        private bool CheckSameType(List<GameItem> lstDI)
        {
            System.Type itemType = typeof(object);
            for (int i = 0; i < lstDI.Count; i++)
            {
                if (i == 0)
                {
                    itemType = lstDI[i].GetType();
                }
                else
                {
                    if (itemType != lstDI[i].GetType())
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        private void CbMusic_Click(object sender, RoutedEventArgs e)
        {
            if (ServiceRegistry.DesignerPage.IsGamePage())
            {
                if (this.cbMusic.IsChecked == true)
                {
                    // Applies only on game pages. A null IsChecked (indeterminate) falls to the
                    // else branch and stores false.
                    ServiceRegistry.DesignerPage.SwPage.GameData.IsPlayMusic = true;
                }
                else
                {
                    ServiceRegistry.DesignerPage.SwPage.GameData.IsPlayMusic = false;
                }
            }
        }

        private void colorPicker_SelectColorEnd(object sender, RoutedEventArgs e)
        {
            // Passes the element that raised the event as the command parameter.
            DesignerVM.GameBrushChangedCommand.Execute(e.OriginalSource);
        }
    }
}
