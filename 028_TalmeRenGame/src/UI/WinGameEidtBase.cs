/*
 * Base window for game editors: on Loaded it shrinks itself to fit the virtual screen. ClickOk and
 * ClickClose store Result, notify CloseEditWindow, close, and make WinFactory drop its held
 * editor. ReturnClose only hides the window, so the factory can hand the same instance back later.
 */
using System;
using System.Windows;
using TalmeRen.Entity.Game;

using TalmeRen.Game.Entitys;
namespace TalmeRen.Game.UI
{
    public class WinGameEidtBase : Window
    {
        public Action<WinEditCloseType> CloseEditWindow;

        /// <summary>
        /// 编辑数据，如果有的话
        /// </summary>
        SWGameEdit GameEditData { get; set; }

        public WinEditCloseType Result { get; set; }

        public WinGameEidtBase(SWGameConfig config, bool isEdit)
        {
            //各种各样的分辨率下，如何处理高度与宽度
            Loaded += WinGameEidtBase_Loaded;
        }

        private void WinGameEidtBase_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // Leaves 70 for height and 20 for width. On a 1080-high screen, a window 1100 high
            // becomes 1010 high with Top 20.
            if (SystemParameters.VirtualScreenHeight - 70 < this.ActualHeight)
            {
                this.Height = this.MaxHeight = SystemParameters.VirtualScreenHeight - 70;
                Top = 20;
            }
            if (SystemParameters.VirtualScreenWidth - 20 < this.ActualWidth)
            {
                this.Width = this.MaxWidth = SystemParameters.VirtualScreenWidth - 20;
                Left = 10;
            }
        }



        /// <summary>
        /// The listener runs before Close, so it sees Result already set.
        /// </summary>
        public virtual void ClickOk()
        {
            Result = WinEditCloseType.OK;
            OnCloseEditWindow(WinEditCloseType.OK);
            Close();
            WinFactory.Instance.Release();
        }

       

        public virtual void ClickClose()
        {
            Result = WinEditCloseType.Close;
            OnCloseEditWindow(Result);
            Close();
            WinFactory.Instance.Release();
        }

        public void ShowEdit()
        {

        }

        /// <summary>
        /// Needs Owner set, because it is used directly. The owner's opacity is restored here and
        /// the listener gets Return.
        /// </summary>
        public virtual void ReturnClose()
        {
            Result = WinEditCloseType.Return;
            this.Owner.Opacity = 1;
            OnCloseEditWindow(Result);
            this.Hide();
        }

        public void OnCloseEditWindow(WinEditCloseType type)
        {
            CloseEditWindow?.Invoke(type);
        }
    }
}
