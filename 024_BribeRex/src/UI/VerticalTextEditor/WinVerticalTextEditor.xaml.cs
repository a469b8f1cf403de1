/*
 * Hosts the vertical text editor window. It builds a view model over its rich text box and preview
 * dock panel, and closes itself when the view model signals the end of editing. A confirmed result
 * is passed on to callers through EditVerticalTextItemFinished. It also vets clipboard content for
 * the bound command and forwards the colour picker's finish to the view model.
 */
using System;
using System.Windows.Input;
using MahApps.Metro.Controls;
using TalmeRen.Entity.Elements.Text;

namespace BribeRex.UI.VerticalTextEditor
{
    /// <summary>
    /// WinVerticalTextEditor.xaml 的交互逻辑
    /// </summary>
    public partial class WinVerticalTextEditor : MetroWindow
    {
        public WinVerticalTextEditor(SWVerticalText swVerticalText)
        {
            
            this.InitializeComponent();

            // InitializeComponent must already have run, because the view model receives the named
            // richTextBox and dockPanel controls and attaches its handlers to them in its own
            // constructor.
            WinVerticalTextEditorVM vm = new WinVerticalTextEditorVM(this.richTextBox, this.dockPanel,swVerticalText);

            vm.CloseWinVerticalTextEditor += (isSubmit, swData) =>
            {
                // The window closes on both submit and cancel. Only a submit (isSubmit true) is
                // reported to subscribers, and it carries the same SWVerticalText instance the
                // view model edited in place.
                this.Close();
                if (isSubmit)
                {
                    this.EditVerticalTextItemFinished?.Invoke(true, swData);
                }
            };
            this.DataContext = vm;
        }

        /// <summary>
        ///禁止粘贴非文本类型数据 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // The command is refused when the clipboard holds no text, or when it holds audio, a
            // file drop list or an image alongside text; marking the event handled stops it
            // routing further.
            if (!System.Windows.Clipboard.ContainsText()||System.Windows.Clipboard.ContainsAudio()||System.Windows.Clipboard.ContainsFileDropList()||System.Windows.Clipboard.ContainsImage())
            {
                    e.Handled = true;
                    e.CanExecute = false;
            }

        }

        /// <summary>
        /// 选色结束,给选择的文字设置前景色
        /// </summary>
        private void cpForeground_SelectColorEnd(object sender, System.Windows.RoutedEventArgs e)
        {
            (this.DataContext as WinVerticalTextEditorVM)?.ForegroundChangedCommand.Execute();
        }

        #region 事件
        /// <summary>
        /// 编辑竖排文字结束
        /// </summary>
        public event Action<bool, SWVerticalText> EditVerticalTextItemFinished;
        #endregion
    }
}
