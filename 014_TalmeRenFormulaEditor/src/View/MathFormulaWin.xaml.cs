/*
 * Hosts a formula editor window, binding a MathFormulaWinBizlogic as DataContext and keeping three
 * colour radio buttons, the editor foreground and the grid background in step. Symbol buttons
 * insert formula fragments parsed from XML held in their CommandParameter. Hover state for symbol
 * radio buttons and their popups is shared through selectedRadioButton, currentPopup and
 * inRadioButton. The mouse-leave handlers wait briefly on a background task and then uncheck
 * through the dispatcher, so moving from a button into its popup keeps it open. Callers load an
 * existing formula with ShowDialog(document, color), and get the result back through
 * ImportFormulaToApp or Canceled.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml.Linq;
using TalmeRen.FormulaEditor.Bizlogic;
using TalmeRen.FormulaEditor.Model;
using TalmeRen.FormulaEditor.Utility;
using TalmeRen.Utilities;
using System.Windows.Threading;
using System.Threading.Tasks;
using TalmeRen.FormulaEditor.Interface;
namespace TalmeRen.FormulaEditor.View
{
    /// <summary>
    /// MathFormulaWin.xaml 的交互逻辑
    /// </summary>
    public partial class MathFormulaWin : Window
    {
        //自定义委托
        public delegate void ImportToAppEventHandler(object sender, string document, Brush formulaColor, double width, double height);
        //声明事件
        public event ImportToAppEventHandler ImportFormulaToApp;
        /// <summary>
        /// When anything is subscribed, the cancel button raises this instead of closing the
        /// window, so the subscriber decides whether to close.
        /// </summary>
        public event EventHandler Canceled;
        /// <summary>
        /// Last symbol button that became checked, set in SymbolButton_Checked; it is never reset
        /// to null, only unchecked.
        /// </summary>
        private RadioButton selectedRadioButton { get; set; }
        /// <summary>
        /// Non-null only while the pointer is inside a symbol popup; the button mouse-leave delay
        /// reads it to decide whether to uncheck.
        /// </summary>
        private Popup currentPopup { get; set; }
        /// <summary>
        /// True while the pointer is over a symbol button; the popup mouse-leave delay uses it to
        /// keep the popup open when the pointer returns to the same button.
        /// </summary>
        private bool inRadioButton { get; set; }
        private DispatcherTimer checkPopTimer { get; set; }
        /// <summary>
        /// 绑定的model
        /// </summary>
        private MathFormulaWinBizlogic editorBizlogic { get; set; }

        /// <summary>
        /// Chooses the initial colour button and the background paired with it.
        /// </summary>
        private bool _isDarkBg = false;
        public MathFormulaWin(bool isDarkBg = false)
        {
            InitializeComponent();
            // The bizlogic receives this window and is used as the binding source for the XAML.
            editorBizlogic = new MathFormulaWinBizlogic(this);
            this.DataContext = editorBizlogic;
            EditorContainer.AlwaysEditable = true;
            EditorContainer.Focus();
            _isDarkBg = isDarkBg;
            if (_isDarkBg)
            {
                EditorContainer.FormulaView.Context.Foreground = Brushes.White;
                colorButton1.IsChecked = true;
                editorGrid.Background = ColorHelper.ConvertToSolidColorBrush("#8e9ea0");
            }
            else
            {
                EditorContainer.FormulaView.Context.Foreground = Brushes.Black;
                colorButton2.IsChecked = true;
                editorGrid.Background = ColorHelper.ConvertToSolidColorBrush("#f7f8fa");
            }
            this.Loaded += MathFormulaWin_Loaded;
        }

        private void MathFormulaWin_Loaded(object sender, RoutedEventArgs e)
        {
            // Re-syncs the colour buttons and background with whatever foreground has been set
            // since construction. Brushes are compared by colour with the shared White and Black
            // brushes, so any other brush selects the third button.
            if (HasSameColor(EditorContainer.FormulaView.Context.Foreground, Brushes.White.Color))
            {
                colorButton1.IsChecked = true;
                editorGrid.Background = ColorHelper.ConvertToSolidColorBrush("#8e9ea0");
            }
            else
            {
                editorGrid.Background = ColorHelper.ConvertToSolidColorBrush("#f7f8fa");
                if (HasSameColor(EditorContainer.FormulaView.Context.Foreground, Brushes.Black.Color))
                    colorButton2.IsChecked = true;
                else
                    colorButton3.IsChecked = true;
            }
        }

        private static bool HasSameColor(Brush brush, System.Windows.Media.Color color)
        {
            // A non-solid brush gives null here, so the comparison is false and such brushes never
            // match a colour.
            return (brush as SolidColorBrush)?.Color == color;
        }


        /// <summary>
        /// After importing, each colour button whose Foreground colour equals formulaColor is
        /// checked, in order. Setting IsChecked does not raise Click, so BtnChangeColor_Click does
        /// not run and the background is not changed here. If no button matches, or the brush is
        /// not solid, the constructor's selection remains.
        /// </summary>
        public void ShowDialog(string formulaDocument, Brush formulaColor)
        {
            editorBizlogic.ImportFormula(formulaDocument, formulaColor);
            if (formulaColor is SolidColorBrush)
            {
                if (System.Windows.Media.Color.Equals((formulaColor as SolidColorBrush).Color, (colorButton1.Foreground as SolidColorBrush).Color))
                {
                    colorButton1.IsChecked = true;
                }
                if (System.Windows.Media.Color.Equals((formulaColor as SolidColorBrush).Color, (colorButton2.Foreground as SolidColorBrush).Color))
                {
                    colorButton2.IsChecked = true;
                }
                if (System.Windows.Media.Color.Equals((formulaColor as SolidColorBrush).Color, (colorButton3.Foreground as SolidColorBrush).Color))
                {
                    colorButton3.IsChecked = true;
                }
            }
            // Blocks until the window closes.
            base.ShowDialog();
        }
        protected override void OnGotFocus(RoutedEventArgs e)
        {
            base.OnGotFocus(e);
            // Any focus the window receives is passed on to the editor, which is also made
            // editable again.
            this.EditorContainer.Focus();
            this.EditorContainer.FormulaView.Context.IsEditable = true;
        }
        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (selectedRadioButton != null)
            {
                // A click on the window surface unchecks the open symbol button.
                selectedRadioButton.IsChecked = false;
            }
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // DragMove is only valid while the left button is down, hence the check.
                DragMove();
            }
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            if (this.Canceled != null)
            {
                this.Canceled(this, null);
            }
            else
            {
                this.Close();
            }
        }

        public void ImportToApp(string formulaText, Brush formulaColor, double pwidth, double pheight)
        {
            // Sizes are doubled before they are passed on; for example, 120 by 40 is raised as 240
            // by 80. Nothing happens if there is no subscriber.
            ImportFormulaToApp?.Invoke(this, formulaText, formulaColor, pwidth*2, pheight*2);
        }

        private void BtnHistory_Click(object sender, RoutedEventArgs e)
        {
            // Toggles the history panel between visible and collapsed.
            if (plHistory.Visibility == Visibility.Visible)
            {
                plHistory.Visibility = Visibility.Collapsed;
            }
            else
            {
                plHistory.Visibility = Visibility.Visible;
            }
        }

        private void SymbolButton_MouseEnter(object sender, MouseEventArgs e)
        {
            if (sender is RadioButton)
            {
                (sender as RadioButton).IsChecked = true;
                inRadioButton = true;
            }
        }

        private void SymbolButton_MouseLeave(object sender, MouseEventArgs e)
        {
            if (sender is RadioButton)
            {
                inRadioButton = false;

                var rbtn = sender as RadioButton;
                Console.WriteLine("离开符号按钮 :" + rbtn.Name.ToString());
                // After 100 ms on a thread-pool thread, the button is unchecked on the UI thread
                // only if the pointer has not entered a popup. The delay lets the popup's
                // MouseEnter set currentPopup first when the pointer moves from the button into
                // its popup.
                Task.Factory.StartNew(() =>
                {
                    System.Threading.Thread.Sleep(100);
                    if (currentPopup == null)
                    {
                        this.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            rbtn.IsChecked = false;

                            Console.WriteLine("离开符号按钮 :" + rbtn.Name.ToString() + "关闭");
                        }));
                    }
                });
            }
        }

        private void SymbolButton_Checked(object sender, RoutedEventArgs e)
        {
            if (sender is RadioButton)
            {
                selectedRadioButton = sender as RadioButton;
            }
        }

        private void SymbolPopup_MouseEnter(object sender, MouseEventArgs e)
        {
            if (sender is Popup)
            {
                Console.WriteLine("进入弹窗 ");
                currentPopup = sender as Popup;
            }
        }

        private void SymbolPopup_MouseLeave(object sender, MouseEventArgs e)
        {
            if (sender is Popup)
            {
                Console.WriteLine("离开弹窗 ");
                currentPopup = null;
                // The selection is captured now, because the delayed check below compares it with
                // whatever is selected 50 ms later.
                var oldSelected = selectedRadioButton;
                Task.Factory.StartNew(() =>
                {
                    System.Threading.Thread.Sleep(50);
                    if (selectedRadioButton != null)
                    {
                        
                        // If the pointer leaves the popup back onto the same button, inRadioButton
                        // is true and the selection is unchanged, so the popup stays open. Leaving
                        // to anywhere else unchecks the old button.
                        if (!(inRadioButton && selectedRadioButton == oldSelected))
                        {
                            this.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                oldSelected.IsChecked = false;
                                Console.WriteLine("离开弹窗未返回原按钮 :" + oldSelected.Name.ToString() + "关闭");
                            }));
                        }
                    }
                });
            }
        }

        private void BtnChangeColor_Click(object sender, RoutedEventArgs e)
        {
            // Each colour button's own Foreground becomes the formula colour. colorButton1 pairs
            // with the first background and every other button with the second, the same pairing
            // used in the constructor and in Loaded.
            var c = (sender as RadioButton).Foreground;
            EditorContainer.FormulaView.Context.Foreground = c;
            if (Object.Equals(sender, colorButton1))
            {
                editorGrid.Background = ColorHelper.ConvertToSolidColorBrush("#8e9ea0");
            }
            else
            {
                editorGrid.Background = ColorHelper.ConvertToSolidColorBrush("#f7f8fa");
            }
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            // Setting the window's Foreground forwards the brush to the editor. If this happens
            // before Loaded, that handler then selects the matching colour button.
            if (e.Property == Window.ForegroundProperty)
            {
                Brush c = (Brush)this.GetValue(Window.ForegroundProperty);
                EditorContainer.FormulaView.Context.Foreground = c;

            }
        }

        private void FormulaImage_Loaded(object sender, RoutedEventArgs e)
        {
            var img = sender as Image;
            var str = img.Tag.ToString();
            // Tag holds a URI string, and LocalPath turns it into a file path.
            str = new Uri(str).LocalPath;
            BitmapImage bitmap = new BitmapImage();

            // ReadWrite sharing lets the file be opened while another handle has it open for
            // writing. OnLoad decodes during EndInit, so the stream can be disposed right after.
            using (System.IO.FileStream bitmapFile = new System.IO.FileStream(str, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite))
            {
                bitmap.BeginInit();
                bitmap.CacheOption = BitmapCacheOption.OnLoad;
                bitmap.StreamSource = bitmapFile;
                bitmap.EndInit();
            }
            // Displayed size is the pixel size divided by 2.5; for example, 250 by 100 pixels
            // shows as 100 by 40.
            img.Width = bitmap.PixelWidth / 2.5;
            img.Height = bitmap.PixelHeight / 2.5;
            img.Source = bitmap;
        }

        private void BtnSymbolTest_Click(object sender, RoutedEventArgs e)
        {
        }

        private void BtnSymbol_Click(object sender, RoutedEventArgs e)
        {
            if (sender is Button)
            {
                var btn = sender as Button;
                try
                {
                    // CommandParameter holds the XML for a symbol, parsed with whitespace
                    // preserved and deserialized into a MainModel that the editor inserts. Any
                    // parse or deserialization exception is swallowed, so the click then does
                    // nothing.
                    XElement rootNode = XElement.Parse(btn.CommandParameter as string, LoadOptions.PreserveWhitespace);
                    EditorContainer.InputSymbol(FormulaHelper.Deserializer(rootNode) as MainModel);
                }
                catch (Exception)
                {
                }
            }
        }

        private void SCManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            // Marking the event handled stops the window from showing boundary feedback when a
            // touch scroll reaches its limit.
            e.Handled = true;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The branch depends on PrimaryScreenWidth times ScreenScaleRatio. For example, at
            // ratio 1.5 and width 1280 the product is 1920, giving 620/1.5 ≈ 413.3 by 1020/1.5 =
            // 680.
            if (SystemParameters.PrimaryScreenWidth * ScreenHelper.ScreenScaleRatio <= 1920)
            {
                sampleViewBox.Height = 620 / ScreenHelper.ScreenScaleRatio;
                sampleViewBox.Width = 1020 / ScreenHelper.ScreenScaleRatio;
            }
            else if (SystemParameters.PrimaryScreenWidth * ScreenHelper.ScreenScaleRatio == 3840
                    && SystemParameters.PrimaryScreenWidth * ScreenHelper.ScreenScaleRatio > 1920)
            {
                // Here the ratio is damped; for example, at ratio 2 the divisor is 1.3, giving
                // about 476.9 by 784.6.
                sampleViewBox.Height = 620 / ((ScreenHelper.ScreenScaleRatio - 1) * 0.3 + 1);
                sampleViewBox.Width = 1020 / ((ScreenHelper.ScreenScaleRatio - 1) * 0.3 + 1);
            }
            else
            {
                // This damps the ratio further; for example, at ratio 1.5 the divisor is 1.05,
                // giving about 590.5 by 971.4.
                sampleViewBox.Height = 620 / ((ScreenHelper.ScreenScaleRatio - 1) * 0.1 + 1);
                sampleViewBox.Width = 1020 / ((ScreenHelper.ScreenScaleRatio - 1) * 0.1 + 1);
            }
        }
    }
}
