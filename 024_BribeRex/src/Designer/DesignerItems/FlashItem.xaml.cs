/*
 * Canvas item for a Flash element. It shows a play button while the pointer is over it and opens a
 * player window when the move thumb is clicked without being dragged. A press records the canvas
 * position and the release compares it; only an identical position counts as a click, after which
 * the registry helper is asked whether the player is installed, and an install is offered when it
 * is not. The SWFlash held in SwElement supplies the path, icon and display name, which decide the
 * visible parts and the 100 or 130 height. ConvertRatio shifts or scales the element's stored
 * position when the page aspect changes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TalmeRen.Animation;
using TalmeRen.Enumerates;
using TalmeRen.Entity.Elements;
using TalmeRen.Entity.Elements.Media;
using TalmeRen.FlashPlayer;
using TalmeRen.Utilities;
using TalmeRen.ExMessageBox;
using BribeRex.Common;

namespace BribeRex.Designer.DesignerItems
{
    public partial class FlashItem : DesignerItem
    {
        /// <summary>
        /// Canvas position captured on the move thumb's left press; null means no press is pending,
        /// and it is cleared on every release.
        /// </summary>
        Point? downPoint = null;
        bool is_flashplayer_busy = false;
        /// <summary>
        /// InitView reads SwElement, so it has to run after the element is assigned.
        /// </summary>
        public FlashItem(SWFlash swFlash)
        {
            InitializeComponent();
            SwElement = swFlash;
            SetBinding();
            MouseEnter += FlashItem_MouseEnter;
            MouseLeave += FlashItem_MouseLeave;
            // Preview (tunnelling) handlers let this item see the press and release before the
            // thumb's own drag handling.
            MoveThumb.PreviewMouseLeftButtonDown += FlashItem_PreviewMouseDown;
            MoveThumb.PreviewMouseLeftButtonUp += FlashItem_PreviewMouseUp;
            InitView();
        }

        void FlashItem_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            downPoint = e.GetPosition(CurrentCanvas);
        }

        void FlashItem_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (downPoint != null)
            {
                var pos = e.GetPosition(CurrentCanvas);
                // Exact equality decides the click, so any movement counts as a drag and opens
                // nothing; down (10,10) with up (10,10) opens the player, while up (10,11) does
                // not.
                if (pos.X == downPoint.Value.X && pos.Y == downPoint.Value.Y)
                {
                    var result = FlashPlayerRegistryHelper.Instance.IsInstalled(FlashPlayerRegistryHelper.FlashPlayerTypeEnums.Flash);
                    // Item1 of the returned tuple is the installed flag.
                    if (result.Item1)
                    {
                        ShowFlashPlayer();
                    }
                    else
                    {
                        // Any answer other than OK leaves things as they are.
                        if (ShowMessageBox.Show("请安装flash播放器", ExMessageBoxButton.CancelOK) == ExMessageBoxResult.OK)
                        {
                            // The callback checks installation again, then goes through the main
                            // window's Dispatcher so the player window or the failure message is
                            // created on that window's thread.
                            FlashPlayerRegistryHelper.Instance.Install(() =>
                            {
                                var installCheck = FlashPlayerRegistryHelper.Instance.IsInstalled(FlashPlayerRegistryHelper.FlashPlayerTypeEnums.Flash);
                                if (installCheck.Item1)
                                {
                                    ServiceRegistry.WinBase.Dispatcher.Invoke(() =>
                                    {
                                        ShowFlashPlayer();
                                    });
                                }
                                else
                                {
                                    ServiceRegistry.WinBase.Dispatcher.Invoke(() =>
                                    {
                                        ShowMessageBox.Show("安装失败，请重试！", ExMessageBoxButton.OK);
                                    });
                                }
                            }, FlashPlayerRegistryHelper.FlashPlayerTypeEnums.Flash);
                        }
                    }
                }
            }
            // Reset whether or not a click was recognised, so the next release needs a fresh
            // press.
            downPoint = null;
        }

        private void ShowFlashPlayer()
        {
            // A non-modal window owned by the main window, given the element's StrPath; the cast
            // assumes SwElement is an SWFlash.
            Window win = new WinFlashPlayer((SwElement as SWFlash).StrPath);
            win.Owner = ServiceRegistry.WinBase;
            win.Show();
        }

        void FlashItem_MouseEnter(object sender, MouseEventArgs e)
        {
            btnPlay.Visibility = Visibility.Visible;
        }

        void FlashItem_MouseLeave(object sender, MouseEventArgs e)
        {
            btnPlay.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Matches InitView: 130 high when a display name is set, 100 otherwise, with width 100 in
        /// both cases.
        /// </summary>
        public override Size GetDefaultSize()
        {
            if (SwElement as SWFlash != null && !string.IsNullOrEmpty((SwElement as SWFlash).StrShowFlashName))
                return new Size(100, 130);
            else
                return new Size(100, 100);
        }

        /// <summary>
        /// Only the stored position changes and the size is untouched. For example, 4:3 to 16:9
        /// turns X 500 into 260, and the reverse adds the 240 back; 16:9 to equal ratio turns (90,
        /// 300) into (120, 220), since 90*4/3=120 and (300-135)*4/3=220. Unlisted types leave the
        /// position as it is.
        /// </summary>
        public override void ConvertRatio(PageConvertRatioType type)
        {
            switch (type)
            {
                case PageConvertRatioType.FourThreeToSixteenNine:
                    SwElement.DblX = SwElement.DblX - 240;
                    break;
                case PageConvertRatioType.FourThreeToEqualRatio:
                    // Y is offset before it is scaled, so Y 100 becomes (100+180)*0.75 = 210.
                    SwElement.DblY = (SwElement.DblY + 180) * 0.75;
                    SwElement.DblX = SwElement.DblX * 0.75;
                    break;
                case PageConvertRatioType.SixteenNineToFourThree:
                    SwElement.DblX = SwElement.DblX + 240;
                    break;
                case PageConvertRatioType.SixteenNineToEqualRatio:
                    SwElement.DblX = SwElement.DblX * 4.0 / 3;
                    SwElement.DblY = (SwElement.DblY - 135) * 4.0 / 3;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Updates only the path; unlike the three-argument overload, it does not refresh the icon
        /// view or the height.
        /// </summary>
        public override void SetSource(string strSource)
        {
            base.SetSource(strSource);
            (SwElement as SWFlash).StrPath = strSource;

        }
        /// <summary>
        /// Sets path, icon key and display name together, then reruns InitView so visibility and
        /// height follow the new values.
        /// </summary>
        public void SetSource(string strSource, string ico, string iconName)
        {
            base.SetSource(strSource);
            var flash = SwElement as SWFlash;
            flash.StrPath = strSource;
            flash.StrShowIco = ico;
            flash.StrShowFlashName = iconName;
            InitView();
        }
        private void InitView()
        {
            var flash = SwElement as SWFlash;
            // A non-empty icon swaps the default ellipse for the icon view; an empty icon leaves
            // both visibilities as they already are.
            if (!string.IsNullOrEmpty(flash.StrShowIco))
            {
                ellVideo.Visibility = Visibility.Collapsed;
                iconView.Visibility = Visibility.Visible;
            }
            if (!string.IsNullOrEmpty(flash.StrShowFlashName))
            {
                this.Height = 130;
            }
            else
            {
                this.Height = 100;
            }

            // A case-insensitive match on this one icon key gives the ring a margin of -2 on every
            // side.
            if (string.Equals("drawingImage_icon_fla", flash.StrShowIco, StringComparison.CurrentCultureIgnoreCase))
            {
                ellSubject2.Margin = new Thickness(-2);
            }
        }
    }
}
