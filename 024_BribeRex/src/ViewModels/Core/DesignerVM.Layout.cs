/*
 * Keeps three kinds of designer state in step with undo history and the side panels: image-frame
 * and sub-line style edits, page layouts, and the sub-line and geometry panel options. Style edits
 * use a snapshot list: entries hold the old values, an end method copies the current element
 * values in as new values, and only entries that really changed go to HistoryHelper. A layout
 * switch reads a layout code and loads its JSON from a resource file. It then removes empty text
 * boxes left by the previous layout and creates or moves the template items, collecting every undo
 * entry in LayoutHistoryList before passing them all to history in one call. LayoutItemsID is the
 * shared record of which canvas items came from the current layout: ClearLayoutItem reads it and
 * UpdateLayout rebuilds it, so clearing must come before applying.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using BribeRex.Common;
using BribeRex.Designer;
using BribeRex.Designer.DesignerItems;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.HistoryCenter.OperaterParameter.Shape;
using TalmeRen.Entity.Elements;
using TalmeRen.Entity.Elements.Line;
using TalmeRen.Entity.Elements.Text;
using TalmeRen.Entity.Pages;
using TalmeRen.Entity.Pages.Background;
using TalmeRen.Enumerates;
using TalmeRen.Utilities;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;

namespace BribeRex.ViewModels.Core
{
    /// <summary>
    /// 切换布局逻辑
    /// </summary>
    public partial class DesignerVM :NotificationObject
    {
        /// <summary>
        /// Expects lstImageOperaterParam to already hold ImageFrameOperaterParam entries with their
        /// Old values filled in; this method fills in the New values from the canvas and then
        /// records only the real changes.
        /// </summary>
        public void ImageHistoryEnd()
        {
            foreach (var item in lstImageOperaterParam)
            {
                // The canvas is looked up by element ID, so each entry is matched to the live item
                // that now carries its style.
                var designerItem = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(item.ID);

                // The entry is searched again by ID; when IDs in the list are unique this finds
                // the same entry as the loop variable.
                var temp = lstImageOperaterParam.FirstOrDefault(o=>o.ID==item.ID);

                if (temp != null)
                {
                    ((temp as ImageFrameOperaterParam)).StrokeThicknessNew = designerItem.SwElement.IntStrokeThickness;
                    ((temp as ImageFrameOperaterParam)).BorderColorNew = designerItem.SwElement.StrStrokeColor;
                    ((temp as ImageFrameOperaterParam)).SwFrameStyleNew = ((designerItem.SwElement as TalmeRen.Entity.Elements.Media.SWImage)).SwImageFrameStyle;
                }

            }
            // An entry is kept only when stroke thickness, border colour or frame style differ.
            // For example, old thickness 2 and new 2 with the same colour and style is dropped,
            // while 2 to 4 is kept.
            var historyList = lstImageOperaterParam.Select(operaterParam=>new {operaterParam= operaterParam,temp= operaterParam as ImageFrameOperaterParam }).Where(a =>
            (a.temp.StrokeThicknessOld != a.temp.StrokeThicknessNew) || (a.temp.BorderColorOld != a.temp.BorderColorNew) || (a.temp.SwFrameStyleOld != a.temp.SwFrameStyleNew)).Select(a=>a.operaterParam).ToList() ;
            // No history step is added when nothing changed, so an edit that ends where it began
            // leaves the undo stack unchanged.
            if(historyList.Count>0)
            {
                ServiceRegistry.HistoryHelper.AddHistory(historyList);
            }
            
        }



        #region 布局
        /// <summary>
        /// Collects the undo entries of one layout switch. ChoseLayoutExecuted creates a new list
        /// each time, and ClearLayoutItem and UpdateLayout append to it, so they can only run after
        /// that list exists.
        /// </summary>
        List<OperaterParamBase> LayoutHistoryList { get; set; }
        /// <summary>
        /// 列出背景素材表的表（公共库）
        /// </summary>
        public ObservableCollection<SWBackground> LstBackground { get; set; }
        /// <summary>
        /// 绑定布局命令
        /// </summary>
        public DelegateCommand<object> ChoseLayoutCommand { get; set; }
        /// <summary>
        /// Must run before any layout switch, since ClearLayoutItem and UpdateLayout use
        /// LayoutItemsID without creating it.
        /// </summary>
        public void InitLayoutData()
        {
            LstBackground = new ObservableCollection<SWBackground>();
            LayoutItemsID = new List<Guid>();
        }

        /// <summary>
        /// 选择布局
        /// </summary>
        /// <param name="obj"></param>
        private void ChoseLayoutExecuted(object obj)
        {
            //布局码，每个布局都有一行代码（通常是作为参数将布局信息输入）
            string str = obj.ToString();
            //通过布局码得到布局数据，
            string json = GetLayoutData(str);//json，布局元素的集合
            // Choosing the layout the page already has returns before any change, so no items are
            // removed and no history is written.
            if (str == ServiceRegistry.DocumentVM.PageControllerVM.SelectedPageVM.SwPage.StrChoseLayout)
            {
                return;
            }

            // A fresh list per switch keeps entries of earlier switches out of this undo step.
            LayoutHistoryList = new List<OperaterParamBase>();
            //看数据库设计，应用历史命令App该类型用来设置布局码
            LayoutHistoryList.Add(new LayoutUpdateOperaterParam()
            {
                Type = SWElementType.Layout,
                Action = SWOperationAction.Format,
                OldAttribute = GetLayoutData(ServiceRegistry.DocumentVM.PageControllerVM.SelectedPageVM.SwPage.StrChoseLayout),
                NewAttribute = json,
            });
            // Runs while LayoutItemsID still lists the previous layout's items; ApplySimpleLayout
            // overwrites that list, so swapping these two calls would clear the wrong items.
            ClearLayoutItem();

            // Adds or repositions the new layout's items and appends their undo entries after the
            // removals.
            ApplySimpleLayout(json);


            // A second layout entry is added after the item entries. The page's layout code is
            // still the old one here, because it is only set below.
            LayoutHistoryList.Add(new LayoutUpdateOperaterParam()
            {
                Type = SWElementType.Layout,
                Action = SWOperationAction.Format,
                OldAttribute = GetLayoutData(ServiceRegistry.DocumentVM.PageControllerVM.SelectedPageVM.SwPage.StrChoseLayout),
                NewAttribute = json,
            });
            // The layout entries, removals, moves and additions are passed together in one call.
            ServiceRegistry.HistoryHelper.AddHistory(LayoutHistoryList);

            // The page keeps the new code only after history is written, so both OldAttribute
            // reads above saw the previous code.
            ServiceRegistry.DocumentVM.PageControllerVM.SelectedPageVM.SwPage.StrChoseLayout = str;
            // Listeners get the new layout code; with no subscriber the null-conditional call does
            // nothing.
            LayoutItemChangedCallback?.Invoke(str);

        }
        /// <summary>
        /// 清除布局元素
        /// </summary>
        private void ClearLayoutItem()
        {
            // Selection is cleared before items are removed.
            ServiceRegistry.SelectionService.ClearSelection();
            // This is the number of items placed by the previous layout, not the number of all
            // elements on the page.
            int preLayoutCount = LayoutItemsID.Count;//获取该页的元素个数
            List<DesignerItem> items = ServiceRegistry.DesignerCanvas.Children.OfType<DesignerItem>().ToList();
            // An empty canvas leaves nothing to remove.
            if (items.Count == 0) return;
            // Walks the IDs from the end. Entries are not removed from LayoutItemsID here;
            // UpdateLayout clears the list later.
            for (int i = preLayoutCount - 1; i >= 0; i--)
            {
                Guid layID = LayoutItemsID[i];
                // An ID whose item the user already deleted gives null and is skipped.
                DesignerItem item = items.FirstOrDefault(item2 => item2.ID == layID);
                // Only text items whose document IsNullDocument reports as empty are removed. Text
                // boxes the user typed into stay, as do all other element types.
                if (item != null && item is TextItem && (item as TextItem).SwElement is SWText && (item as TextItem).richTextBox.IsNullDocument(((item as TextItem).SwElement as SWText).StrDocument))
                {
                    // The removal is stored with the element as the old state and null as the new
                    // state, so undo can bring the cloned element back.
                    LayoutHistoryList.Add(new CreateDeleteItemOperaterParam()
                    {
                        Action = SWOperationAction.Add,
                        PageID = ServiceRegistry.DesignerPage.SwPage.Guid,
                        ID = item.SwElement.ID,
                        Type = item.SwElement.SwElementType,
                        SWElementOld = item.SwElement.Clone(false),
                        SWElementNew = null
                    });
                    ServiceRegistry.DesignerPage.RemoveDesignerItem(item, true);
                }
            }
        }
        /// <summary>
        /// 加载布局
        /// </summary>
        /// <param name="layoutJson"></param>
        private void ApplySimpleLayout (string layoutJson)
       {
                // The JSON is expected to be a list of SWPageTemplate, each holding an element and
                // its tip settings.
                List<SWPageTemplate> elementList = JsonHelper.ToObject<List<SWPageTemplate>>(layoutJson);//把layoutJson从给定的json转化为模板元素集合
                // On a null or empty list, UpdateLayout is skipped, so LayoutItemsID keeps its
                // previous IDs.
                if (elementList != null && elementList.Count > 0)
                {
                        UpdateLayout(elementList);//应用锡剧只到画布上
                } 
       }
        /// <summary>
        /// 布局元素集合的更新
        /// </summary>
        /// <param name="elementList">要从被更新成布局元素集合元素数据</param>
        private void UpdateLayout(List<SWPageTemplate> elementList)
        {
            // The canvas items are captured once, before any template items are added, so new
            // items are never matched against each other.
            ServiceRegistry.SelectionService.ClearSelection();
            List<DesignerItem> items = ServiceRegistry.DesignerCanvas.Children.OfType<DesignerItem>().ToList();
            
            // LayoutItemsID is rebuilt from the template alone; a duplicate template ID is stored
            // once.
            LayoutItemsID.Clear();
            foreach (SWPageTemplate item in elementList)
            {
                if (!LayoutItemsID.Contains(item.Item.ID))
                {
                    LayoutItemsID.Add(item.Item.ID);
                }
                //判断item是否在画布上选择的元素是否也在布局里
                if (items.Any(s => s.ID == item.Item.ID))//当前更新的的元素与已经设定有布局状态的重庆只有位置变更，没有新加元素
                {
                    DesignerItem designerItem = items.FirstOrDefault(s => s.ID == item.Item.ID);
                    if (designerItem is TextItem)
                    {
                        //要变更到新布局状态的参数
                        LayoutHistoryList.Add(new MoveResizeRotateOperaterParam()
                        {
                            Action = SWOperationAction.Resize,
                            ID = designerItem.SwElement.ID,
                            Type = designerItem.SwElement.SwElementType,
                            DblLocationXOld = designerItem.SwElement.DblX,
                            DblLocationYOld = designerItem.SwElement.DblY,
                            DblWidthOld = designerItem.SwElement.DblWidth,
                            DblHeightOld = designerItem.SwElement.DblHeight,
                            RotateAngelOld = designerItem.SwElement.DblRotate,
                            DblLocationXNew = item.Item.DblX,
                            DblLocationYNew = item.Item.DblY,
                            DblHeightNew = item.Item.DblHeight,
                            DblWidthNew = item.Item.DblWidth,
                            RotateAngelNew = 0
                        });
                        (designerItem as TextItem).Tips = item.TipText;
                        (designerItem as TextItem).TipFontSize = item.TipFontSize;//提示文本的字体大小与布局模板的大小设为同一大小
                        (designerItem as TextItem).IsShowStroke = true;
                        (designerItem as TextItem).SwElement.DblHeight = item.Item.DblHeight;//？设置宽度、高度和坐标？
                        (designerItem as TextItem).SwElement.DblWidth = item.Item.DblWidth;
                        (designerItem as TextItem).SwElement.DblX = item.Item.DblX;
                        (designerItem as TextItem).SwElement.DblY = item.Item.DblY;

                    }
                }
                else
                {
                    // A template ID not on the canvas gets a new item built from the template
                    // element, with the same ID as the template.
                    DesignerItem designerItem = DesignerItemFactory.Create(item.Item);
                    designerItem.SetDynamicAssignment();
                    // The clone is taken before the tip settings are applied and before the item
                    // is added to the page.
                    LayoutHistoryList.Add(new CreateDeleteItemOperaterParam()
                    {
                        Action = SWOperationAction.Add,
                        PageID = ServiceRegistry.DesignerPage.SwPage.Guid,
                        ID = designerItem.SwElement.ID,
                        Type = designerItem.SwElement.SwElementType,
                        SWElementOld = null,
                        SWElementNew = designerItem.SwElement.Clone(false)
                    });
                    // New text boxes take their tip text, tip size and font family and size from
                    // the template, so an empty box shows the tip in that style.
                    if (designerItem is TextItem)
                    {
                        (designerItem as TextItem).Tips = item.TipText;
                        (designerItem as TextItem).TipFontSize = item.TipFontSize;
                        (designerItem as TextItem).IsShowStroke = true;
                        (designerItem as TextItem).SetFontFamily(item.TipFontFamily);
                        (designerItem as TextItem).SetFontSize(item.TipFontSize);

                    }

                    // Added only after its history entry exists, so the entry order matches the
                    // order of changes.
                    ServiceRegistry.DesignerPage.AddDesignerItem(designerItem);
                }
            }            
        }
       /// <summary>
       /// 布局快速切换
       /// </summary>
       /// <param name="strJson"></param>
       public void UpdateLayoutByJson(string strJson)
        {
            // Unlike ChoseLayoutExecuted, this path creates and moves nothing and writes no
            // history. It only refreshes tips on text items whose IDs are in the template.
            try
            {
                // Any exception in this block is discarded. If parsing throws, the page's layout
                // code is left unchanged.
                List<SWPageTemplate> elementList = JsonHelper.ToObject<List<SWPageTemplate>>(strJson);
                // The code stays "null" when the list is null or empty, and that value is stored
                // on the page below.
                string strLayoutID = "null";
                if (elementList != null && elementList.Count > 0)
                {
                    List<DesignerItem> items = ServiceRegistry.DesignerCanvas.Children.OfType<DesignerItem>().ToList();
                    foreach (SWPageTemplate item in elementList)
                    {
                        // Only text items with a matching ID get tip text, tip size and a visible
                        // stroke; other matches are skipped.
                        if (items.Any(s => s.ID == item.Item.ID && s is TextItem))
                        {
                            (items.First(s => s.ID == item.Item.ID && s is TextItem) as TextItem).Tips = item.TipText;
                            (items.First(s => s.ID == item.Item.ID && s is TextItem) as TextItem).TipFontSize = item.TipFontSize;//提示文本的字体大小变为布局模板上的文本字体大小
                            (items.First(s => s.ID == item.Item.ID && s is TextItem) as TextItem).IsShowStroke = true;//文本显示边框？
                        }        
                    }
                    // The layout code is taken from the first template entry only.
                    strLayoutID = elementList[0].StrChoseLayout;//记录布局码 
                }
                // The code is stored, and listeners are told, even when no item matched.
                ServiceRegistry.DocumentVM.PageControllerVM.SelectedPageVM.SwPage.StrChoseLayout = strLayoutID;
                LayoutItemChangedCallback?.Invoke(strLayoutID);

            }
            catch (Exception)
            {
            }
        } 
        /// <summary>
        /// 给相应的集合中增加布局模板
        /// </summary>
        private void CreateLayout()
        {
            // Builds one template per designer item on the canvas.
            List<SWPageTemplate> elementList = new List<SWPageTemplate>();//？
            List<DesignerItem> items = ServiceRegistry.DesignerCanvas.Children.OfType<DesignerItem>().ToList();
            foreach (var item in items)
            {
                SWPageTemplate resElement = new SWPageTemplate();

                // Each template holds a clone of the element, so later edits to the canvas do not
                // change the template.
                resElement.Item = item.SwElement.Clone(true);
                // Every item gets the same fixed tip text, tip size of 88, font and alignment; the
                // template gives no per-item values.
                resElement.TipText = "双击以输入内容";
                resElement.TipFontSize = 88;
                resElement.TipFontFamily = "微软雅黑";
                resElement.TipHorizontalAlignment = HorizontalAlignment.Center;
                resElement.TipVerticalAlignment = VerticalAlignment.Top;

                elementList.Add(resElement);
            }
            JsonHelper.ToJson(elementList);
        }
        /// <summary>
        /// 获取布局元素（通过布局码）
        /// </summary>
        /// <param name="strChoseLayout"></param>
        /// <returns></returns>
        private string GetLayoutData(string strChoseLayout)
        {
            // On an unknown code the result stays empty.
            string resStr = string.Empty;
            string path = string.Empty;
            // Codes "two" to "eight" map to 2.txt to 8.txt in Resources\Layout under the
            // application base directory. "null" and any other code leave the path empty.
            switch (strChoseLayout)
            {
                case "two":
                    path = AppDomain.CurrentDomain.BaseDirectory + "\\Resources\\Layout\\2.txt";
                    break;
                case "three":
                    path = AppDomain.CurrentDomain.BaseDirectory + "\\Resources\\Layout\\3.txt";
                    break;
                case "four":
                    path = AppDomain.CurrentDomain.BaseDirectory + "\\Resources\\Layout\\4.txt";
                    break;
                case "five":
                    path = AppDomain.CurrentDomain.BaseDirectory + "\\Resources\\Layout\\5.txt";
                    break;
                case "six":
                    path = AppDomain.CurrentDomain.BaseDirectory + "\\Resources\\Layout\\6.txt";
                    break;
                case "seven":
                    path = AppDomain.CurrentDomain.BaseDirectory + "\\Resources\\Layout\\7.txt";
                    break;
                case "eight":
                    path = AppDomain.CurrentDomain.BaseDirectory + "\\Resources\\Layout\\8.txt";
                    break;
                case "null":
                    break;
            }
            // An empty path skips the read, so "null" yields an empty string. A mapped file that
            // does not exist makes the StreamReader constructor throw.
            if (!String.IsNullOrEmpty(path))
            {
                using (StreamReader sr = new StreamReader(path, Encoding.UTF8))
                {
                    // Every line is read but only the last one is kept, so the layout JSON must be
                    // on the file's final line. For a file with three lines, line three is
                    // returned.
                    while (!sr.EndOfStream)
                    {
                        resStr = sr.ReadLine();
                    }
                }
            }

            return resStr;
        }



        #endregion
        #region 子线
        /// <summary>
        /// 子线开始绘制命令
        /// </summary>
        public DelegateCommand SWLineStartedCommand { get; set; }
        /// <summary>
        /// 子线完成绘制命令
        /// </summary>
        public DelegateCommand SWLineEndCommand { get; set; }
        /// <summary>
        /// 子线属性
        /// </summary>
        public SWLine LineSwElement
        {
            // The backing field holds the sub-line element the option panel edits.
            get { return lineSwElement; }
            set
            {
                // Any assignment raises the notification, even when the same element is set again.
                lineSwElement = value;

                RaisePropertyChanged("LineSwElement");
            }
        }
        /// <summary>
        /// 设置子线属性
        /// </summary>
        /// <param name="swElement"></param>
        public void SetLineOptionElement(SWLine swElement)
        {
            // Lets callers outside the view model set the panel's line element through the
            // property, so its change notification fires.
            LineSwElement = swElement;
        }
        /// <summary>
        /// 子线开始绘制事件
        /// </summary>
        public void SWLineStartedExecuted()
        {
            // A new snapshot list replaces the previous one, and SWLineEndExecuted reads this
            // list, so this method must run first.
            lstLineOperaterParam = new List<OperaterParamBase>();

            // One entry per selected item stores its stroke colour, thickness, dotted style and
            // arrow style before editing. Each item's element is cast to SWLine.
            foreach (DesignerItem item in ServiceRegistry.Selection)
            {
                LineOperaterParam operaterParam = new LineOperaterParam()
                {
                    ID = item.SwElement.ID,
                    StrStrokeColorOld = item.SwElement.StrStrokeColor,
                    IntStrokeThicknessOld = item.SwElement.IntStrokeThickness,
                    SwDottedStyleOld = ((item.SwElement as SWLine).SwDottedStyle),
                    SwArrowStyleOld= ((item.SwElement as SWLine).SwArrowStyle)
                };
                lstLineOperaterParam.Add(operaterParam);
            }
        }
        /// <summary>
        /// 子线绘制完成事件
        /// </summary>
        public void SWLineEndExecuted()
        {
            // Copies the current canvas values into the New fields of each snapshot entry.
            foreach (var item in lstLineOperaterParam)
            {
                var designerItem = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(item.ID);

                var temp = lstLineOperaterParam.FirstOrDefault(o => o.ID == item.ID);

                if (temp != null)
                {
                    ((temp as LineOperaterParam)).StrStrokeColorNew = designerItem.SwElement.StrStrokeColor;
                    ((temp as LineOperaterParam)).IntStrokeThicknessNew = designerItem.SwElement.IntStrokeThickness;
                    ((temp as LineOperaterParam)).SwDottedStyleNew = (((designerItem.SwElement as SWLine)).SwDottedStyle);
                    ((temp as LineOperaterParam)).SwArrowStyleNew = (((designerItem.SwElement as SWLine)).SwArrowStyle);
                }

            }
            // An entry is kept when any of the four line properties differ, for example thickness
            // 1 to 3 with all else equal.
            var historyList = lstLineOperaterParam.Select(operaterParamBase => new { operaterParamBase = operaterParamBase, temp = operaterParamBase as LineOperaterParam }).Where(a =>
            (a.temp.StrStrokeColorOld != a.temp.StrStrokeColorNew) || 
            (a.temp.IntStrokeThicknessOld != a.temp.IntStrokeThicknessNew)||
            (a.temp.SwDottedStyleOld != a.temp.SwDottedStyleNew)||
            (a.temp.SwArrowStyleOld != a.temp.SwArrowStyleNew)).Select(a => a.operaterParamBase).ToList();
            // An edit that changed nothing adds no history step.
            if (historyList.Count > 0)
            {
                ServiceRegistry.HistoryHelper.AddHistory(historyList);
            }
        }

        /// <summary>
        /// 绘制子线的按钮选中状态,用于关联按钮，同时控制子线TabItem的显示
        /// </summary>
        public bool IsCheckedSubLineTgBtn
        {
            // The backing field holds the toggle state that the panel binds to.
            get { return isCheckedSubLineTgBtn; }
            set
            {
                // Each assignment calls AddSubLine with the new state, even when the value does
                // not change.
                isCheckedSubLineTgBtn = value;
                RaisePropertyChanged("IsCheckedSubLineTgBtn");
                AddSubLine(value);
            }
        }
        /// <summary>
        /// 自定义绘制几何图形面板的鼠标形状
        /// </summary>
        public System.Windows.Input.Cursor LineSegmentOptionPanelCursor
        {
            // The backing field holds the cursor shown over the geometry panel.
            get { return _lineSegmentOptionPanelCursor; }
            set
            {
                _lineSegmentOptionPanelCursor = value;
                RaisePropertyChanged("LineSegmentOptionPanelCursor");
            }
        }
        /// <summary>
        /// 自定义绘制几何图形面板内的填充色选项
        /// </summary>
        public System.Windows.Media.Color GeometryFillColor
        {
            // The backing field holds the fill colour the panel shows.
            get { return geometryFillColor; }
            set
            {
                geometryFillColor = value;
                RaisePropertyChanged("GeometryFillColor");
            }
        }
        /// <summary>
        /// 自定义绘制几何图形面板内的描边颜色选项
        /// </summary>
        public string LineSegmentBorderColor
        {
            // The backing field holds the border colour the panel shows.
            get { return lineSegmentBorderColor; }
            set
            {
                // Setting the same colour again still notifies and applies it.
                lineSegmentBorderColor = value;
                RaisePropertyChanged("LineSegmentBorderColor");
                ChangeLineSegmentBorderColor(value);

            }
        }
        /// <summary>
        /// 自定义绘制几何图形面板内的描边粗细选项
        /// </summary>
        public double LineSegmentStrokeThickness
        {
            // The backing field holds the stroke thickness the panel shows.
            get { return lineSegmentStrokeThickness; }
            set
            {
                // An unchanged thickness returns early, so nothing is notified or applied.
                if (lineSegmentStrokeThickness == value)
                    return;
                lineSegmentStrokeThickness = value;
                RaisePropertyChanged("LineSegmentStrokeThickness");
                // The double is converted to an int with ToInt32 before it is applied.
                ChangeLineSegmentBorderThickness((value).ToInt32());

            }
        }
        /// <summary>
        /// 自定义绘制几何图形面板内的主线长度输入框是否可用
        /// </summary>
        public bool LineSegmentIsLineLengthSettingEnabled
        {
            // The backing field holds whether the main line length box is enabled.
            get { return _lineSegmentIsLineLengthSettingEnabled; }
            set
            {
                // An equal value returns early and raises no notification.
                if (_lineSegmentIsLineLengthSettingEnabled == value)
                    return;
                _lineSegmentIsLineLengthSettingEnabled = value;
                RaisePropertyChanged("LineSegmentIsLineLengthSettingEnabled");
            }
        }
        /// <summary>
        /// 自定义绘制几何图形面板内的主线长度取值
        /// </summary>
        public double LineSegmentMainLineLength
        {
            // The backing field holds the main line length the panel shows.
            get { return lineSegmentMainLineLength; }
            set
            {
                // An equal length returns early, so ChangeLineSegmentMainLineLength only runs on a
                // real change.
                if (lineSegmentMainLineLength == value)
                    return;
                lineSegmentMainLineLength = value;
                RaisePropertyChanged("LineSegmentMainLineLength");
                ChangeLineSegmentMainLineLength(value);

            }
        }
        /// <summary>
        /// 自定义绘制几何图形面板内的辅线虚线/实线选项
        /// </summary>
        public int LineSegmentDottedStyleIndex
        {
            // The backing field holds the index of the dotted or solid option.
            get { return lineSegmentDottedStyleIndex; }
            set
            {
                // There is no equality check, so each assignment re-applies the style;
                // ChangeLineSegmentDottedStyle takes no argument.
                lineSegmentDottedStyleIndex = value;
                RaisePropertyChanged("LineSegmentDottedStyleIndex");
                ChangeLineSegmentDottedStyle();
            }
        }

        /// <summary>
        /// 自定义绘制几何图形面板内的线条结尾箭头样式
        /// </summary>
        public int LineSegmentArrowStyleIndex
        {
            // The backing field holds the index of the arrow style option.
            get { return lineSegmentArrowStyleIndex; }
            set
            {
                // Each assignment re-applies the style, even with the same index.
                lineSegmentArrowStyleIndex = value;
                RaisePropertyChanged("LineSegmentArrowStyleIndex");

                // ChangeLineSegmentArrowStyle takes no argument, so it runs only after the field
                // above is set.
                ChangeLineSegmentArrowStyle();
            }
        }

        /// <summary>
        /// 重置几何图形的初始位置命令
        /// </summary>
        public DelegateCommand LineSegmentResetPointCommand { get; set; }
        #endregion
    }
}
