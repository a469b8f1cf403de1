/*
 * Keeps the designer's toolbar state in step with the selected text, and edits the play settings
 * of selected video and music-list items. SetTextOptionValue takes the formats of a text
 * selection, works out which bold, size, colour, font and alignment values every part shares, and
 * blanks out the ones that differ. It then refreshes the baseline, line-space and marker-style
 * selectors from SelectedRichTextItems. HandleTextSelectionChanged is a lighter path that copies a
 * single format with no comparison. The video commands change the chosen items and record old and
 * new values as history entries, so the edits can be traced back.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using BribeRex.Common;
using BribeRex.Common.Helpers;
using BribeRex.Designer;
using BribeRex.Designer.DesignerItems;
using BribeRex.HistoryCenter;
using BribeRex.HistoryCenter.OperaterParameter;
using TalmeRen.Cloud;
using TalmeRen.Entity.Elements.Media;
using TalmeRen.Entity.Font;
using TalmeRen.Enumerates;
using TalmeRen.Ink;
using TalmeRen.PDF;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace BribeRex.ViewModels.Core
{
    /// <summary>
    /// 设计器的ViewModel
    /// </summary>
    public partial class DesignerVM : NotificationObject
    {
        /// <summary>
        /// 设置文本相应的选项值
        /// </summary>
        /// <param name="textFormats">选中文本的所有文本格式</param>
        public void SetTextOptionValue(List<FontFormat> textFormats)
        {
            // An empty list, or any null entry, leaves every option untouched, because each check
            // below indexes textFormats[0] and reads the members of each entry.
            if (textFormats == null || textFormats.Count == 0 || textFormats.Any(p => p == null))
            {
                // isFromTextControl is not set on this path, so no flag needs undoing.
                return;
            }
            //是文本操作传递过来的值
            isFromTextControl = true;

            // Each flag is true only when every format agrees. For example, two runs of 12pt and
            // 14pt give blSize false, so FontSize becomes null and the toolbar shows no size.
            var blBold = textFormats.All(p => p.IsBold);
            var blItalic = textFormats.All(p => p.IsItalic);
            var blUnderLine = textFormats.All(p => p.IsUnderLine);
            // Fonts are compared by their Source string, and null-conditional access is used so a
            // format with no FontFamily compares as null rather than throwing.
            var blFontFamiliy = textFormats.All(p => p.FontFamily?.Source == textFormats?[0].FontFamily?.Source);
            var blSize = textFormats.All(p => p.FontSize == textFormats[0].FontSize);
            var blColor = textFormats.All(p => p.Foreground == textFormats[0].Foreground);
            var blBackColor = textFormats.All(a => a.Background == textFormats[0].Background);
            var blArtStyle = textFormats.All(a => a.ArtStyle == textFormats[0].ArtStyle);

            // Alignment is set first and uses the same list; it also resets the vertical alignment
            // toggles from the rich text items.
            InitialTextAlign(textFormats);

            // The index is taken from the first format even when the art styles differ, and is one
            // less than the enum's number. For example, an ArtStyle whose value is 1 gives index
            // 0.
            SelectedTextArtStyleIndex = (int)(textFormats[0].ArtStyle) - 1;
            // Bold, italic and underline take the all-agree result directly, so a mixed selection
            // shows the toggle as off rather than blank.
            IsBold = blBold;
            IsItalic = blItalic;
            IsUnderLine = blUnderLine;
            FontSize = blSize ? (double?)textFormats[0].FontSize : null;
            Foreground = blColor ? textFormats[0].Foreground?.Color : null;
            FontBackground = blBackColor ? textFormats[0].Background?.Color : null;
            // There are three outcomes: an empty string when the first format has no family, null
            // when the families differ, and the family name when all agree.
            FontFamily = textFormats[0].FontFamily == null ? string.Empty : (blFontFamiliy ? textFormats[0].FontFamily.ToString() : null);
            // The flag goes back to false only after every option above has been assigned, so it
            // covers the whole batch of updates from the text control.
            isFromTextControl = false;

            // The size and vertical-align commands are asked to re-query CanExecute after the new
            // values are in place.
            ExpandFontSizeCommand?.RaiseCanExecuteChanged();
            ReduceFontSizeCommand?.RaiseCanExecuteChanged();
            TextVerticalAlignCommand?.RaiseCanExecuteChanged();

            // The three helpers below read SelectedRichTextItems[0], so they run only when at
            // least one rich text item is selected.
            if (!SelectedRichTextItems.Any())
                return;
            InitialBaseLineAlignmentCheckboxState();
            InitialLineSpaceSelectedIndex();
            InitialTextMarkerStyleSelectedIndex();
        }

        /// <summary>
        /// 初始化TeBox的基线对齐方式
        /// </summary>
        private void InitialBaseLineAlignmentCheckboxState()
        {
            // Both boxes are cleared first, so a mixed selection, or any alignment other than
            // superscript or subscript, leaves them unchecked.
            IsSubScriptChecked = false;
            IsSuperScriptChecked = false;

            // Indexing [0] relies on the caller having checked that SelectedRichTextItems is not
            // empty.
            var firstBaselineAlignment = SelectedRichTextItems[0].GetBaselineAlignment();
            if (SelectedRichTextItems.Any(a => a.GetBaselineAlignment() != firstBaselineAlignment))
                return;
            if (firstBaselineAlignment == BaselineAlignment.Superscript)
            {
                IsSuperScriptChecked = true;
                return;
            }
            if (firstBaselineAlignment == BaselineAlignment.Subscript)
            {
                IsSubScriptChecked = true;
                return;
            }

        }
        /// <summary>
        /// 初始化行间距选中的索引
        /// </summary>
        private void InitialLineSpaceSelectedIndex()
        {
            // -1 means no entry is selected. It stays this way when nothing is selected or when
            // the items use different line spacing.
            SelectedLineSpaceIndex = -1;
            if (!SelectedRichTextItems.Any())
                return;
            // Once the first item's spacing matches every other item, that value is handed to
            // ChangeLineSpaceSelectedIndex, which maps it to a selector index.
            var firstLineSpace = SelectedRichTextItems[0].GetSelectionLineSpace();
            if (SelectedRichTextItems.Any(a => a.GetSelectionLineSpace() != firstLineSpace))
            {
                return;
            }
            ChangeLineSpaceSelectedIndex(firstLineSpace);
        }
        /// <summary>
        /// 初始化文本标记选中的索引
        /// </summary>
        private void InitialTextMarkerStyleSelectedIndex()
        {
            // The fallback here is index 0, not -1, so mixed or empty selections show the first
            // marker style.
            SelectedTextMarkerStyleIndex = 0;
            if (!SelectedRichTextItems.Any())
                return;

            // As with line spacing, only a marker style shared by all items reaches
            // ChangeTextMarkerStyleSelectedIndex.
            var firstMarkerStyle = SelectedRichTextItems[0].GetMarkerStyle();
            if (SelectedRichTextItems.Any(a => a.GetMarkerStyle() != firstMarkerStyle))
                return;
            ChangeTextMarkerStyleSelectedIndex(firstMarkerStyle);
        }

        /// <summary>
        /// 初始化选中文本框的对齐状态
        /// </summary>
        private void InitialTextAlign(List<FontFormat> textFormats)
        {
            // When the formats disagree, Justify stands in for the mixed state. Justify has no
            // toggle below, so for example Left plus Center leaves all three horizontal toggles
            // off.
            var textAlign = textFormats[0].SwTextAlignment;
            if (!textFormats.All(a => a.SwTextAlignment == textAlign))
            {
                textAlign = TextAlignment.Justify;
            }

            //左 右 中对齐
            IsLeftAlign = false;
            // All three flags are cleared before at most one of them is set, so they never show
            // two horizontal alignments at once.
            IsCenterAlign = false;
            IsRightAlign = false;
            if (textAlign == TextAlignment.Left)
            {
                IsLeftAlign = true;
            }
            else if (textAlign == TextAlignment.Center)
            {
                IsCenterAlign = true;
            }
            else if (textAlign == TextAlignment.Right)
            {
                IsRightAlign = true;
            }
            // Vertical alignment comes from the rich text items, not from the formats, so it is
            // refreshed here as part of every alignment update.
            InitialVerticalContentAlignment();
        }
        /// <summary>
        /// 初始化垂直方向对齐状态
        /// </summary>
        private void InitialVerticalContentAlignment()
        {
            // The three vertical toggles start off, and each early return below leaves them that
            // way.
            IsTopAlignChecked = false;
            IsVerticalCenterAlignChecked = false;
            IsBottomAlignChecked = false;
            // The selection is read once into a local, so every check below works on the same
            // list.
            var theRichTextItems = SelectedRichTextItems;
            if (!theRichTextItems.Any())
                return;
            // When every selected item is a TreeBaseItem, no vertical alignment is shown; a mix of
            // tree items and other items still goes on to the checks below.
            if (theRichTextItems.All(a => a is TreeBaseItem))
                return;
            // Items with different vertical alignments leave every toggle unchecked.
            var firstItemVAlignment = theRichTextItems[0].GetContentVerticalAlignment();
            if (theRichTextItems.Any(a => a.GetContentVerticalAlignment() != firstItemVAlignment))
            {
                return;
            }
            // Stretch has no toggle of its own and is shown as top alignment.
            if (firstItemVAlignment == VerticalAlignment.Top ||
                firstItemVAlignment == VerticalAlignment.Stretch)
            {
                IsTopAlignChecked = true;
            }
            else if (firstItemVAlignment == VerticalAlignment.Center)
            {
                IsVerticalCenterAlignChecked = true;
            }
            else if (firstItemVAlignment == VerticalAlignment.Bottom)
            {
                IsBottomAlignChecked = true;
            }
        }

        /// <summary>
        /// 处理文本操作传递过来的文本改变信息
        /// </summary>
        /// <param name="textFormat"></param>
        public void HandleTextSelectionChanged(FontFormat textFormat)
        {
            // A null format is ignored, and the toolbar keeps its current values.
            if (textFormat == null)
                return;
            // The same flag as in SetTextOptionValue marks these assignments as coming from the
            // text control while they are made.
            isFromTextControl = true;

            // Values are copied from this one format without any agreement checks, so FontSize
            // always gets a number here. Alignment and command states are not refreshed on this
            // path.
            Foreground = textFormat.Foreground?.Color;
            FontSize = textFormat.FontSize;
            IsBold = textFormat.IsBold;
            IsItalic = textFormat.IsItalic;
            IsUnderLine = textFormat.IsUnderLine;
            FontBackground = textFormat.Background?.Color;
            // This uses the same ArtStyle-minus-one mapping as SetTextOptionValue.
            SelectedTextArtStyleIndex = (int)textFormat.ArtStyle - 1;
            // A missing font family becomes an empty string, never null, because there is only one
            // format and so no mixed case.
            FontFamily = textFormat.FontFamily != null ? textFormat.FontFamily.ToString() : string.Empty;
            isFromTextControl = false;
        }


        #region 修改视频

        /// <summary>
        /// “修改视频”命令
        /// </summary>
        public DelegateCommand ChangeVideoSourceCommand { get; set; }

        /// <summary>
        /// “循环播放”命令
        /// </summary>
        public DelegateCommand<object> ChangeMediaAutoPlayingCommand { get; set; }

        /// <summary>
        ///“一直播放”命令
        /// </summary>
        public DelegateCommand<object> ChangeMediaKeepPlayingCommand { get; set; }

        /// <summary>
        ///“播放次数”命令
        /// </summary>
        public DelegateCommand<object> ChangeMediaPlayLoopCommand { get; set; }

        /// <summary>
        /// “视频参数”元素
        /// </summary>
        public SWVideo VideoSwElement
        {
            // Returns the video element last handed in through SetVideoOptionElement or this
            // setter.
            get
            {
                return videoSwElement;
            }
            set
            {
                // The change notification is raised on every assignment, even when the same
                // element is set again.
                videoSwElement = value;
                RaisePropertyChanged("VideoSwElement");
            }
        }

        /// <summary>
        /// 设置视频样式选项
        /// </summary>
        /// <param name="swElement"></param>
        public void SetVideoOptionElement(SWVideo swElement)
        {
            // All setting goes through the VideoSwElement setter, so bound views get the
            // property-changed notice.
            VideoSwElement = swElement;
        }

        /// <summary>
        /// 修改视频执行程序
        /// </summary>
        private void ChangeVideoSourceExecuted()
        {
            // The file dialog receives true in every startup mode except Lesson.
            var blTv = (StartupManager.Instance.Mode == AppStartupMode.Lesson) ? false : true;

            // The filter lists video extensions first and audio extensions second, so both can be
            // chosen as a new source.
            TalmeRen.FileExplorer.FileExploreWnd fileExploreWin = new TalmeRen.FileExplorer.FileExploreWnd("video(*.avi,*.wmv,*.mpg,*.mpeg,*.mp4,*.3gp,*.rmvb,*.rm,*.mov,*.asf,*.flv,*.mkv,*.tv,*.vob)|*.avi;*.wmv;*.mpg;*.mpeg;*.mp4;*.3gp;*.rmvb;*.rm;*.mov;*.asf;*.flv;*.mkv;*.tv;*.vob|music(*.wav,*.wma,*.mp3)|*.wav;*.wma;*.mp3", blTv);
            fileExploreWin.Owner = ServiceRegistry.WinBase;
            // ShowDialog returns a nullable bool, and only an explicit false cancels here.
            if (fileExploreWin.ShowDialog() == false)
            {
                return;
            }
            // Only the first chosen file is used, and every selected video item gets that same
            // file.
            var file = fileExploreWin.ArrayChosedFiles[0];

            // One history entry is collected per video item, so the whole change is recorded in a
            // single AddHistory call.
            List<OperaterParamBase> listParam = new List<OperaterParamBase>();
            foreach (ISelectable item in ServiceRegistry.Selection)
            {
                // Selected items that are not VideoItem are skipped and are neither changed nor
                // recorded.
                if (item is VideoItem)
                {
                    var video = (item as VideoItem);
                    // The old path is captured before ChangeVideoSource runs, because that call
                    // replaces the element's source.
                    var param = new MediaSourceOperaterParam
                    {
                        ID = video.ID,
                        Type = SWElementType.Video,
                        Action = SWOperationAction.ResetMedia,
                        OldAttribute = (video.SwElement as SWVideo).StrPath,

                    };
                    ChangeVideoSource(video, file);
                    // The history records the path the user picked, not the path of the imported
                    // copy.
                    param.NewAttribute = file;
                    listParam.Add(param);
                }
            }
            ServiceRegistry.HistoryHelper.AddHistory(listParam);
        }

        /// <summary>
        /// 改变视频源
        /// </summary>
        /// <param name="videoItem"></param>
        /// <param name="Source"></param>
        public void ChangeVideoSource(VideoItem videoItem, string Source)
        {
            // The file is first copied through ImportFileHelper, and the copy's RealPath is what
            // the item plays, with the user's original path passed along as well.
            var copyResult = Common.Helpers.ImportFileHelper.CopyFile(Source);
            videoItem.SetSource(copyResult.RealPath, Source);
            // After the source changes, the item is resized to the new media's default size. It
            // keeps its X and Y position, so only width and height change.
            var size = videoItem.GetDefaultSize();
            videoItem.SetItemRect(videoItem.SwElement.DblX, videoItem.SwElement.DblY, size.Width, size.Height);
        }

        /// <summary>
        /// 修改循环播放执行程序
        /// </summary>
        private void ChangeMediaAutoPlayingExecuted(object obj)
        {
            // The parameter is parsed with bool.Parse on its string form, so it must be a bool or
            // the text "True" or "False"; anything else throws.
            List<OperaterParamBase> listParam = new List<OperaterParamBase>();

            foreach (ISelectable item in ServiceRegistry.Selection)
            {
                if (item is VideoItem)
                {
                    // The "new" fields are read from the element as it stands, while the old
                    // auto-play value is taken as the opposite of the command parameter. The entry
                    // therefore matches the change only if the element already holds the new value
                    // when this runs.
                    var media = ((item as VideoItem).SwElement as TalmeRen.Entity.Elements.Media.SWMedia);
                    var param = new MediaPlayModeOperaterParam
                    {
                        ID = media.ID,
                        Type = SWElementType.Video,
                        Action = SWOperationAction.ChangePlayMode,
                        oldAutoPlay = !bool.Parse(obj.ToString()),
                        oldKeepPlaying = media.BlKeepPlaying,
                        oldLoop = media.BlLoop,
                        newAutoPlay = media.BlAutoPlaying,
                        newKeepPlaying = media.BlKeepPlaying,
                        newLoop = media.BlLoop,
                    };
                    listParam.Add(param);
                }
                else if (item is MusicListItem)
                {
                    // For music lists, only auto-play differs between the old and new values.
                    // Keep-playing and loop are copied unchanged into both.
                    var media = ((item as MusicListItem).SwElement as TalmeRen.Entity.Elements.Media.SWMusicList);
                    var param = new MediaPlayModeOperaterParam
                    {
                        ID = media.ID,
                        Type = SWElementType.List,
                        Action = SWOperationAction.ChangePlayMode,
                        oldAutoPlay = !bool.Parse(obj.ToString()),
                        oldKeepPlaying = media.BlKeepPlaying,
                        oldLoop = media.BlLoop,
                        newAutoPlay = media.BlAutoPlaying,
                        newKeepPlaying = media.BlKeepPlaying,
                        newLoop = media.BlLoop,
                    };
                    listParam.Add(param);
                }
            }
            // All entries are added together, even when the selection held no media items.
            ServiceRegistry.HistoryHelper.AddHistory(listParam);
        }

        /// <summary>
        /// 修改一直播放执行程序
        /// </summary>
        private void ChangeMediaKeepPlayingExecuted(object obj)
        {
            // This follows the same pattern as auto-play, but with keep-playing as the toggled
            // value.
            List<OperaterParamBase> listParam = new List<OperaterParamBase>();

            foreach (ISelectable item in ServiceRegistry.Selection)
            {
                if (item is VideoItem)
                {
                    // Only oldKeepPlaying comes from the parameter. The other old fields equal the
                    // new ones, which marks keep-playing as the single setting this entry changes.
                    var media = ((item as VideoItem).SwElement as TalmeRen.Entity.Elements.Media.SWMedia);
                    var param = new MediaPlayModeOperaterParam
                    {
                        ID = media.ID,
                        Type = SWElementType.Video,
                        Action = SWOperationAction.ChangePlayMode,
                        oldAutoPlay = media.BlAutoPlaying,
                        oldKeepPlaying = !bool.Parse(obj.ToString()),
                        oldLoop = media.BlLoop,
                        newAutoPlay = media.BlAutoPlaying,
                        newKeepPlaying = media.BlKeepPlaying,
                        newLoop = media.BlLoop,
                    };

                    listParam.Add(param);
                }
                else if (item is MusicListItem)
                {
                    // The music-list branch records the same fields, typed as List.
                    var media = ((item as MusicListItem).SwElement as TalmeRen.Entity.Elements.Media.SWMusicList);
                    var param = new MediaPlayModeOperaterParam
                    {
                        ID = media.ID,
                        Type = SWElementType.List,
                        Action = SWOperationAction.ChangePlayMode,
                        oldAutoPlay = media.BlAutoPlaying,
                        oldKeepPlaying = !bool.Parse(obj.ToString()),
                        oldLoop = media.BlLoop,
                        newAutoPlay = media.BlAutoPlaying,
                        newKeepPlaying = media.BlKeepPlaying,
                        newLoop = media.BlLoop,
                    };

                    listParam.Add(param);
                }
            }
            // All collected entries are passed to the history helper in one call.
            ServiceRegistry.HistoryHelper.AddHistory(listParam);
        }

        /// <summary>
        /// 修改播放次数执行程序
        /// </summary>
        private void ChangeMediaPlayLoopExecuted(object obj)
        {
            // This follows the same pattern again, with loop as the toggled value.
            List<OperaterParamBase> listParam = new List<OperaterParamBase>();
            foreach (ISelectable item in ServiceRegistry.Selection)
            {
                if (item is VideoItem)
                {
                    // The old loop value is the opposite of the parameter. For example, a
                    // parameter of "True" records the old loop as false and the new loop as the
                    // element's BlLoop.
                    var media = ((item as VideoItem).SwElement as TalmeRen.Entity.Elements.Media.SWMedia);
                    var param = new MediaPlayModeOperaterParam
                    {
                        ID = media.ID,
                        Type = SWElementType.Video,
                        Action = SWOperationAction.ChangePlayMode,
                        oldAutoPlay = media.BlAutoPlaying,
                        oldKeepPlaying = media.BlKeepPlaying,
                        oldLoop = !bool.Parse(obj.ToString()),
                        newAutoPlay = media.BlAutoPlaying,
                        newKeepPlaying = media.BlKeepPlaying,
                        newLoop = media.BlLoop,
                    };

                    listParam.Add(param);
                }
                else if (item is MusicListItem)
                {
                    // The music-list case records the same loop change under the List type.
                    var media = ((item as MusicListItem).SwElement as TalmeRen.Entity.Elements.Media.SWMusicList);
                    var param = new MediaPlayModeOperaterParam
                    {
                        ID = media.ID,
                        Type = SWElementType.List,
                        Action = SWOperationAction.ChangePlayMode,
                        oldAutoPlay = media.BlAutoPlaying,
                        oldKeepPlaying = media.BlKeepPlaying,
                        oldLoop = !bool.Parse(obj.ToString()),
                        newAutoPlay = media.BlAutoPlaying,
                        newKeepPlaying = media.BlKeepPlaying,
                        newLoop = media.BlLoop,
                    };
                    listParam.Add(param);
                }
            }
            // Recording all entries in one call keeps a change that spans several selected items
            // together as one history step.
            ServiceRegistry.HistoryHelper.AddHistory(listParam);
        }

        #endregion

        #region
        /// <summary>
        /// 插入行命令
        /// </summary>
        public DelegateCommand InsertRowCommand { get; set; }

        /// <summary>
        /// 添加行命令
        /// </summary>
        public DelegateCommand AddRowCommand { get; set; }

        /// <summary>
        /// 插入列命令
        /// </summary>
        public DelegateCommand InsertColumnCommand { get; set; }

        /// <summary>
        /// 添加列命令
        /// </summary>
        public DelegateCommand AddColumnCommand { get; set; }

        /// <summary>
        /// 删除行命令
        /// </summary>
        public DelegateCommand DeleteRowCommand { get; set; }

        /// <summary>
        /// 删除列命令
        /// </summary>
        public DelegateCommand DeleteColumnCommand { get; set; }

        /// <summary>
        /// 合并单元格命令
        /// </summary>
        public DelegateCommand MegerCellCommand { get; set; }

        /// <summary>
        /// 取消合并单元格命令
        /// </summary>
        public DelegateCommand UnMergeCommand { get; set; }

        /// <summary>
        /// 设置单元格背景颜色命令
        /// </summary>
        public DelegateCommand<Color?> SetCellBackgroundCommand { get; set; }

        /// <summary>
        /// 设置边框颜色命令
        /// </summary>
        public DelegateCommand<Color?> SetTableBorderBrushCommand { get; set; }

        /// <summary>
        /// 设置边框粗细命令
        /// </summary>
        public DelegateCommand<int?> SetBorderThinessCommand { get; set; }

        /// <summary>
        /// 设置边框样式命令
        /// </summary>
        public DelegateCommand<int?> SetBorderStyleCommand { get; set; }


        /// <summary>
        /// 应用表格样式命令
        /// </summary>
        public DelegateCommand<TalmeRen.Entity.Table.TableTheme> AppyThemeCommand { get; set; }

        /// <summary>
        /// 表格样式集合
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<TalmeRen.Entity.Table.TableTheme> TableThemes { get; set; }

        /// <summary>
        /// 调整行高命令
        /// </summary>
        public DelegateCommand AdjustRowHeightCommand { get; set; }

        /// <summary>
        /// 调整列宽命令
        /// </summary>
        public DelegateCommand AdjustColumnWidthCommand { get; set; }


        #endregion
    }
}
