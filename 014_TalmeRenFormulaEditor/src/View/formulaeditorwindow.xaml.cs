/*
 * Code-behind for a modal formula editor window. The constructor creates the business-logic object
 * and binds it as the DataContext, ShowDialog loads a formula into it before opening, and
 * ImportToApp raises an event that hands the result out. Symbol radio buttons and their popups
 * share three hover-state properties. Delayed background checks read those properties and then
 * uncheck buttons on the UI thread. Other handlers toggle the history panel, size formula images
 * by pixel size and size the sample view box from the screen width and scale ratio.
 */
using System;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using TalmeRen.FormulaEditor.Bizlogic;
using Application = System.Windows.Application;

namespace TalmeRen.FormulaEditor.View
{
    /// <summary>
    ///     FormulaEditorWindow.xaml 的交互逻辑
    /// </summary>
    public partial class FormulaEditorWindow : Window
    {
        /// <summary>
        /// Subscribers receive the formula document, its brush and a width and height, which
        /// ImportToApp passes in doubled.
        /// </summary>
        public delegate void ImportToAppEventHandler(object sender, string document,
            Brush formulaColor, double width, double height);

        public FormulaEditorWindow()
        {
            InitializeComponent();
            // The business-logic object gets this window and becomes the binding source, and
            // ShowDialog(string, Brush) depends on it being set here.
            editorBizlogic = new FormulaEditorWindowBizlogic(this);
            DataContext = editorBizlogic;
            EditorContainer.AlwaysEditable = true;
            EditorContainer.Focus();
        } 

        /// <summary>
        /// Last symbol button that was checked; the popup handlers compare against it after their
        /// delay.
        /// </summary>
        private RadioButton selectedRadioButton { get; set; }


        /// <summary>
        /// Holds the popup while the pointer is over it and is null otherwise; the button-leave
        /// task reads it.
        /// </summary>
        private Popup currentPopup { get; set; }


        /// <summary>
        /// True while the pointer is over a symbol button; read by the popup-leave task.
        /// </summary>
        private bool inRadioButton { get; set; }

        private System.Windows.Threading.DispatcherTimer checkPopTimer { get; set; }


        private FormulaEditorWindowBizlogic editorBizlogic { get; set; }

        public void ShowDialog(string formulaDocument, Brush formulaColor)
        {
            // The formula is imported first because base.ShowDialog blocks until the window
            // closes.
            editorBizlogic.ImportFormula(formulaDocument, formulaColor);
            base.ShowDialog();
        }

        protected override void OnGotFocus(RoutedEventArgs e)
        {
            base.OnGotFocus(e);
            EditorContainer.Focus();
            // Whenever the window gains focus, focus moves to the editor and the formula is made
            // editable again.
            EditorContainer.FormulaView.Context.IsEditable = true;
        }

        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // A click on the background unchecks the open symbol button, and a left-button press
            // then drags the window.
            if (selectedRadioButton != null) selectedRadioButton.IsChecked = false;

            if (e.LeftButton == MouseButtonState.Pressed) DragMove();
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            // If something subscribes to Canceled, closing is left to it; otherwise the window
            // closes itself.
            if (Canceled != null)
                Canceled(this, null);
            else
                Close();
        }

        public void ImportToApp(string formulaText, Brush formulaColor, double pwidth, double pheight)
        {
            // Sizes are doubled, so 120×40 is sent as 240×80; with no subscriber, nothing happens.
            ImportFormulaToApp?.Invoke(this, formulaText, formulaColor, pwidth * 2, pheight * 2);
        }


        private void BtnHistory_Click(object sender, RoutedEventArgs e)
        {
            if (plHistory.Visibility == Visibility.Visible)
                plHistory.Visibility = Visibility.Collapsed;
            else
                plHistory.Visibility = Visibility.Visible;
        }


        public event ImportToAppEventHandler ImportFormulaToApp;

        public event EventHandler Canceled;

        #region 符号表绑定

        private void SymbolButton_MouseEnter(object sender, MouseEventArgs e)
        {
            if (sender is RadioButton)
            {
                (sender as RadioButton).IsChecked = true;
                // Hovering checks the button and marks the pointer as inside it.
                inRadioButton = true;
            }
        }

        private void SymbolButton_MouseLeave(object sender, MouseEventArgs e)
        {
            if (sender is RadioButton)
            {
                inRadioButton = false;
                var rbtn = sender as RadioButton;
                Console.WriteLine("离开符号按钮 :" + rbtn.Name);
                // The 100 ms wait lets the pointer reach the popup; if the popup has set
                // currentPopup by then, the button stays checked. Otherwise it is unchecked
                // through the Dispatcher, because this runs on a pool thread.
                System.Threading.Tasks.Task.Factory.StartNew(() =>
                {
                    System.Threading.Thread.Sleep(100);
                    if (currentPopup != null) return;
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        rbtn.IsChecked = false;
                        Console.WriteLine("离开符号按钮 :" + rbtn.Name + "关闭");
                    }));
                });
            }
        }

        private void SymbolButton_Checked(object sender, RoutedEventArgs e)
        {
            if (sender is RadioButton) selectedRadioButton = sender as RadioButton;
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
                // The button is captured now because selectedRadioButton can change during the
                // delay.
                var oldSelected = selectedRadioButton;

                System.Threading.Tasks.Task.Factory.StartNew(() =>
                {
                    System.Threading.Thread.Sleep(50);
                    if (selectedRadioButton == null) return;
                    // The button stays checked if, after 50 ms, the pointer is back on that same
                    // button; otherwise the button that owned this popup is unchecked.
                    if (inRadioButton && selectedRadioButton == oldSelected) return;

                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        oldSelected.IsChecked = false;
                        Console.WriteLine("离开弹窗未返回原按钮 :" + oldSelected.Name + "关闭");
                    }));
                });
            }
        }

        private void BtnChangeColor_Click(object sender, RoutedEventArgs e)
        {
            // The new colour is the clicked radio button's own Foreground.
            var newColor = (sender as RadioButton).Foreground;
            EditorContainer.FormulaView.Context.Foreground = newColor;
        }


        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            // A change to the window's Foreground is passed to the formula context as well.
            if (e.Property == ForegroundProperty)
            {
                var newColor = (Brush) GetValue(ForegroundProperty);
                EditorContainer.FormulaView.Context.Foreground = newColor;
            }
        }


        #endregion

        private void FormulaImage_Loaded(object sender, RoutedEventArgs e)
        {
            var img = sender as Image;

            var imgPath = img.Tag.ToString();
            // Tag holds a URI, and LocalPath turns it into a file path.
            imgPath = new Uri(imgPath).LocalPath;
            var bitmap = new BitmapImage();
            using (var fs = new System.IO.FileStream(imgPath, System.IO.FileMode.Open, System.IO.FileAccess.Read,
                System.IO.FileShare.ReadWrite))
            {
                bitmap.BeginInit();
                // OnLoad decodes the whole image before the stream is disposed, and ReadWrite
                // sharing lets the file be opened while others use it.
                bitmap.CacheOption = BitmapCacheOption.OnLoad;
                bitmap.StreamSource = fs;
                bitmap.EndInit();
            }


            var newWidth = bitmap.PixelWidth;
            var newHeight = bitmap.PixelHeight;
            // Images under 70 px high are shown at a height of 26. Up to 400 px wide they use
            // Uniform, and wider ones use UniformToFill, which crops. Taller images keep their
            // defaults.
            if (newHeight < 70 && newWidth <= 400)
            {
                img.Stretch = Stretch.Uniform;
                img.Height = 26;
            }
            else if (newHeight < 70 && newWidth > 400)
            {
                img.Height = 26;
                img.Stretch = Stretch.UniformToFill;
            }


            img.Source = bitmap;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The screen size is scaled by ScreenScaleRatio before it is compared with the
            // thresholds below.
            var width = SystemParameters.PrimaryScreenWidth * Utilities.ScreenHelper.ScreenScaleRatio;
            var height = SystemParameters.PrimaryScreenHeight * Utilities.ScreenHelper.ScreenScaleRatio;
            if (width <= 1920)
            {
                // With a ratio of 1.5, the view box becomes about 413×680.
                sampleViewBox.Height = 620 / Utilities.ScreenHelper.ScreenScaleRatio;
                sampleViewBox.Width = 1020 / Utilities.ScreenHelper.ScreenScaleRatio;
            }
            else if (width == 3840 && width > 1920)
            {
                // At exactly 3840, only 30% of the ratio above 1 reduces the size: a ratio of 2
                // gives a divisor of 1.3, about 477×785.
                sampleViewBox.Height = 620 / (((Utilities.ScreenHelper.ScreenScaleRatio - 1) * 0.3) + 1);
                sampleViewBox.Width = 1020 / (((Utilities.ScreenHelper.ScreenScaleRatio - 1) * 0.3) + 1);
            }
            else
            {
                // Other widths use 10%: a ratio of 1.5 gives a divisor of 1.05, about 590×971.
                sampleViewBox.Height = 620 / (((Utilities.ScreenHelper.ScreenScaleRatio - 1) * 0.1) + 1);
                sampleViewBox.Width = 1020 / (((Utilities.ScreenHelper.ScreenScaleRatio - 1) * 0.1) + 1);
            }
        }
    }
}
