/*
 * Opens the designer's external editors and turns the user's edits into undo history entries. Each
 * editor is opened modally for the single selected item: the formula and chemistry editors for
 * their own items, the math-function editor, and the vertical-text editor. A finish handler then
 * compares old values with new ones and records a history entry only when something differs. It
 * also holds the bindable state for the chart and image option panels and applies image source and
 * frame changes to every selected image item. Image-frame edits are bracketed by a started command
 * that snapshots old values and an end command that closes the history step.
 */
#region

using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using BribeRex.Common;
using BribeRex.Common.Helpers;
using BribeRex.Designer.DesignerItems;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.HistoryCenter.OperaterParameter.Shape;
using BribeRex.UI.MathFunction;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using BribeRex.HistoryCenter.OperaterParameter.Chart;
using BribeRex.HistoryCenter.OperaterParameter.Text;
using BribeRex.UI.VerticalTextEditor;
using TalmeRen.Entity.Elements;
using TalmeRen.Entity.Elements.External;
using TalmeRen.Entity.Elements.Extension;
using TalmeRen.Entity.Elements.Media;
using TalmeRen.Entity.Elements.Shape;
using TalmeRen.Entity.Elements.Text;
using TalmeRen.Enumerates;
using TalmeRen.Extension.Entity.Chart;
using TalmeRen.Extension.Entity.MathFunction;
using TalmeRen.FileExplorer;
using TalmeRen.FormulaEditor.Utility;
using TalmeRen.FormulaEditor.View;
using TalmeRen.Utilities;
using TalmeRen.Utilities.Struct;

#endregion

namespace BribeRex.ViewModels.Core
{
    public partial class DesignerVM : NotificationObject
    {
        /// <summary>
        /// Closes a custom-shape history step. It expects lstCustomShapeOperaterParam to already
        /// hold the old values captured before the edit. It copies each shape's current border
        /// colour, fill colour, inner radius, point count and stroke thickness into the New fields
        /// of its parameter. Then it keeps only the parameters where at least one of those five
        /// values changed.
        /// </summary>
        public void CustomShapeHistoryEnd()
        {
            foreach (var operaterParam in lstCustomShapeOperaterParam)
            {
                // The live designer item is looked up by ID so that the New values reflect the
                // state after the edit.
                var item = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(operaterParam.ID);

                // If two parameters share an ID, FirstOrDefault returns the first one, so only
                // that one gets its New fields filled.
                var opr = lstCustomShapeOperaterParam.FirstOrDefault(o => o.ID == operaterParam.ID);
                if (opr != null)
                {
                    var param = opr as CustomShapeOperaterParam;
                    param.CurrentCustomShapeBorderColorNew = item.SwElement.StrStrokeColor;
                    param.CurrentCustomShapeFillColorNew = item.SwElement.StrFillColor;
                    // Inner radius, point count and stroke thickness exist only on SWCustomShape,
                    // so the element is cast for these three reads.
                    param.DblInnerRadiusNew = (item.SwElement as SWCustomShape).DblInnerRadius;
                    param.DblPointCountNew = (item.SwElement as SWCustomShape).DblPointCount;
                    param.IntStrokeThicknessNew = (item.SwElement as SWCustomShape).IntStrokeThickness;
                }
            }

            //筛选出真正有变化的历史操作
            List<OperaterParamBase> lstRalHistory = lstCustomShapeOperaterParam
                                                    .Select(operaterParam => new
                                                    {
                                                        operaterParam,
                                                        temp = operaterParam as CustomShapeOperaterParam
                                                    }).Where(a => a.temp.CurrentCustomShapeBorderColorOld != a.temp.CurrentCustomShapeBorderColorNew
                                                                  || a.temp.CurrentCustomShapeFillColorOld != a.temp.CurrentCustomShapeFillColorNew
                                                                  || a.temp.DblInnerRadiusOld != a.temp.DblInnerRadiusNew
                                                                  || a.temp.DblPointCountOld != a.temp.DblPointCountNew
                                                                  || a.temp.IntStrokeThicknessOld != a.temp.IntStrokeThicknessNew
                                                    ).Select(a => a.operaterParam).ToList();

            // When nothing changed, no history entry is added, so undo never replays an edit that
            // had no effect.
            if (lstRalHistory.Count > 0)
            {
                // All changed shapes go in as one list, so a single undo reverts the whole
                // multi-shape edit.
                ServiceRegistry.HistoryHelper.AddHistory(lstRalHistory);
            }
        }

        /// <summary>
        /// Static, so every DesignerVM instance shares this one command instance.
        /// </summary>
        public static DelegateCommand ClickExternalEditButtonCommand { get; set; }
        /// <summary>
        /// Remembers which formula item the open formula editor is working on;
        /// EditorWindow_ImportFormulaToApp reads it when the dialog reports back.
        /// </summary>
        private ExternalFormulaItem editItem { get; set; }

        /// <summary>
        /// Plays the same role as editItem, but for the chemistry editor and
        /// ChemistryWindow_ImportFormulaToApp.
        /// </summary>
        private ExternalChemistryItem chemistryItem { get; set; }

        /// <summary>
        /// Opens the editor that matches the type of the selected item. It does nothing unless
        /// exactly one item is selected. Types not tested below are ignored silently.
        /// </summary>
        public void EditExternalFormulaExecuted()
        {
            if ( ServiceRegistry.Selection.Count != 1 ) return;
            var item = ServiceRegistry.Selection[0];
            if ( item is ExternalFormulaItem )
            {
                EditExternalFormulaItem();
            }
            else if ( item is MathFunctionItem )
            {
                EditMathFunctionItem();
            }
            else if (item is ExternalChemistryItem)
            {
                EditExternalChemistryItem();
            }
            else if (item is VerticalTextItem)
            {
                EditVerticalTextItem();
            }
        }

        /// <summary>
        /// Passes the editor a clone of the element, so edits inside the dialog leave the live item
        /// untouched until WndEditVerticalTextItemFinished applies them.
        /// </summary>
        private void EditVerticalTextItem()
        {
            var designerItem = ServiceRegistry.Selection[0] as VerticalTextItem;
            if (designerItem == null) return;
            ServiceRegistry.WinBase.CloseAllPopup();
            var editor = new WinVerticalTextEditor(designerItem.SwElement.Clone(false) as SWVerticalText)
            {
                Owner = ServiceRegistry.WinBase
            };
            // The handler is attached before ShowDialog because ShowDialog blocks until the modal
            // window closes.
            editor.EditVerticalTextItemFinished += WndEditVerticalTextItemFinished;
            editor.ShowDialog();
        }

        /// <summary>
        /// Applies a finished vertical-text edit. Old values are snapshotted first, then UpdateData
        /// applies the edited text, and the New values are read back from the element. Width and
        /// height are read back rather than taken from the dialog, so they reflect whatever
        /// UpdateData computed. A false result means the edit was cancelled, so nothing is applied.
        /// </summary>
        private void WndEditVerticalTextItemFinished(bool result, SWVerticalText swVerticalText)
        {
            if(!result) return;
            // The item is fetched again from Selection[0]; this relies on the selection not
            // changing while the modal editor is open.
            var designerItem = ServiceRegistry.Selection[0] as VerticalTextItem;
            if (designerItem == null) return;
            var oldEle = designerItem.SwElement as SWVerticalText;
            var oprParam = new VerticalTextItemOprParam
            {
                ID = designerItem.SwElement.ID,
                Type = SWElementType.VerticalText,
                OldDocument = oldEle.StrDocument,
                OldItemWidth = oldEle.DblWidth,
                OldItemHeight = oldEle.DblHeight,
                OldCharSpace = oldEle.CharSpace,
                OldLineSpace = oldEle.LineSpace,
                OldIsRightToLeft = oldEle.IsRightToLeft
            };

            designerItem.UpdateData(swVerticalText.CharSpace,swVerticalText.LineSpace,swVerticalText.StrDocument,swVerticalText.IsRightToLeft);
            var elem = designerItem.SwElement as SWVerticalText;

            oprParam.NewDocument = elem.StrDocument;
            oprParam.NewItemWidth = elem.DblWidth;
            oprParam.NewItemHeight = elem.DblHeight;
            oprParam.NewCharSpace = elem.CharSpace;
            oprParam.NewLineSpace = elem.LineSpace;
            oprParam.NewIsRightToLeft = elem.IsRightToLeft;
            // Avoids pushing a no-op history entry when the user confirms without changing
            // anything.
            if(!CheckVerticalTextItemOprValid(oprParam)) return;
            ServiceRegistry.HistoryHelper.AddHistory(oprParam);
        }

        /// <summary>
        /// Returns true if any of the six recorded properties differs between the old and new
        /// snapshots. For example, changing only the line spacing from 1.0 to 1.5 is enough to
        /// return true.
        /// </summary>
        private bool CheckVerticalTextItemOprValid(VerticalTextItemOprParam oprParam)
        {
            return oprParam.OldDocument != oprParam.NewDocument
                   || oprParam.OldItemWidth != oprParam.NewItemWidth
                   || oprParam.OldItemHeight != oprParam.NewItemHeight
                   || oprParam.OldCharSpace != oprParam.NewCharSpace
                   || oprParam.OldLineSpace != oprParam.NewLineSpace
                   || oprParam.OldIsRightToLeft != oprParam.NewIsRightToLeft;
        }

        /// <summary>
        /// Stores the selected item in editItem before the modal dialog opens, so the import
        /// handler can find it later. The editor is started with the item's current formula content
        /// and colour.
        /// </summary>
        private void EditExternalFormulaItem()
        {
            editItem = ServiceRegistry.Selection[0] as ExternalFormulaItem;
            ServiceRegistry.WinBase.CloseAllPopup();
            var editorWindow = new MathFormulaWin(false) { Owner = ServiceRegistry.WinBase };
            editorWindow.ImportFormulaToApp += EditorWindow_ImportFormulaToApp;
            editorWindow.Canceled += EditorWindow_Canceled;
            editorWindow.ShowDialog(( editItem.SwElement as SWExternalFormula ).FormulaContent, ( editItem.SwElement as SWExternalFormula ).FormulaColor);
        }

        /// <summary>
        /// Saving is handled by Wnd_SaveMathFunctionEvent, which takes the target item from
        /// Selection[0] again rather than from a stored field.
        /// </summary>
        private void EditMathFunctionItem()
        {
            var item = ServiceRegistry.Selection[0] as MathFunctionItem;
            ServiceRegistry.WinBase.CloseAllPopup();
            var mathWindow = new WinEditMathFunction(item.SwElement as SWMathFunction)
            {
                Owner = ServiceRegistry.WinBase
            };
            mathWindow.SaveMathFunctionEvent += Wnd_SaveMathFunctionEvent;
            mathWindow.ShowDialog();
        }

        /// <summary>
        /// Chooses the chemistry editor mode from the application startup mode. Teacher mode gets
        /// StuWrite, and every other mode gets Flowchart.
        /// </summary>
        private void EditExternalChemistryItem()
        {
            chemistryItem = ServiceRegistry.Selection[0] as ExternalChemistryItem;
            ServiceRegistry.WinBase.CloseAllPopup();
            var mode = EditorMode.Flowchart;
            if (StartupManager.Instance.Mode == AppStartupMode.Teacher)
            {
                mode = EditorMode.StuWrite;
            }
            var editorWindow = new ChemistryEditorWindow(mode, false) { Owner = ServiceRegistry.WinBase };
            editorWindow.Canceled += ChemistryWindow_Canceled;
            editorWindow.ImportFormulaToApp += ChemistryWindow_ImportFormulaToApp;
            editorWindow.ShowDialog(( chemistryItem.SwElement as SWExternalChemistry ).FormulaContent, ( chemistryItem.SwElement as SWExternalChemistry ).FormulaColor);
        }

        /// <summary>
        /// Applies the chemistry editor's result and records undo history. Old content, colour and
        /// size are captured before any change.
        /// </summary>
        private void ChemistryWindow_ImportFormulaToApp(object sender, string document, Brush formulaColor, double width, double height)
        {
            var swChemistry = chemistryItem.SwElement as SWExternalChemistry;

            //撤销恢复操作
            var oprParam = new ExternalFormulaOperaterParam
            {
                ID = chemistryItem.ID,
                oldContent = swChemistry.FormulaContent,
                oldColor = swChemistry.FormulaColor,
                oldWidth = swChemistry.DblWidth,
                oldHeight = swChemistry.DblHeight
            };
            // Only a change in content or colour counts as an edit. If the user only changes width
            // or height, nothing is applied or recorded.
            if ( swChemistry.FormulaContent != document || swChemistry.FormulaColor != formulaColor )
            {
                swChemistry.FormulaContent = document;
                swChemistry.FormulaColor = formulaColor;
                swChemistry.DblWidth = width;
                swChemistry.DblHeight = height;
                // UpdateFormula is called after all four element fields are set, so the item
                // redraws from the complete new state.
                chemistryItem.UpdateFormula();
                oprParam.newContent = document;
                oprParam.newColor = formulaColor;
                oprParam.newWidth = width;
                oprParam.newHeight = height;
                ServiceRegistry.HistoryHelper.AddHistory(oprParam);
            }
            // Turns the selection decorator back on before the editor closes; this runs whether or
            // not anything changed.
            ServiceRegistry.DesignerCanvas.SetSelectorDecorator(true);
            (sender as ChemistryEditorWindow).Close();
        }

        /// <summary>
        /// Cancelling only closes the window; the item and history are left untouched.
        /// </summary>
        private void ChemistryWindow_Canceled(object sender, EventArgs e)
        {
            (sender as ChemistryEditorWindow).Close();
        }

        /// <summary>
        /// Passes the saved entity to the designer page to update the selected item. No history
        /// entry is recorded here.
        /// </summary>
        private void Wnd_SaveMathFunctionEvent(SWMathFunctionEntity entity)
        {
            var item = ServiceRegistry.Selection[0] as MathFunctionItem;
            ServiceRegistry.DesignerPage.UpdateMathFunctionItem(item, entity);
        }

        /// <summary>
        /// Does the same as ChemistryWindow_ImportFormulaToApp, but for formula items held in
        /// editItem. It does not call SetSelectorDecorator before closing.
        /// </summary>
        private void EditorWindow_ImportFormulaToApp(object sender, string document, Brush formulaColor, double width, double height)
        {
            var externalFormula = editItem.SwElement as SWExternalFormula;
            //撤销恢复操作
            var oprParam = new ExternalFormulaOperaterParam
            {
                ID = editItem.ID,
                oldContent = externalFormula.FormulaContent,
                oldColor = externalFormula.FormulaColor,
                oldWidth = externalFormula.DblWidth,
                oldHeight = externalFormula.DblHeight
            };
            // As with chemistry, a change in size alone does not count as an edit.
            if ( externalFormula.FormulaContent != document || externalFormula.FormulaColor != formulaColor )
            {
                externalFormula.FormulaContent = document;
                externalFormula.FormulaColor = formulaColor;
                externalFormula.DblWidth = width;
                externalFormula.DblHeight = height;
                editItem.UpdateFormula();
                oprParam.newContent = document;
                oprParam.newColor = formulaColor;
                oprParam.newWidth = width;
                oprParam.newHeight = height;
                ServiceRegistry.HistoryHelper.AddHistory(oprParam);
            }

            ( sender as MathFormulaWin ).Close();
        }

        /// <summary>
        /// Cancelling only closes the editor.
        /// </summary>
        private void EditorWindow_Canceled(object sender, EventArgs e)
        {
            ( sender as MathFormulaWin ).Close();
        }

        #region ChartOption

        /// <summary>
        /// Element shown in the chart option panel; setting it raises a change notification so
        /// bindings refresh.
        /// </summary>
        public SWChart ChartSwElement
        {
            get => chartSwElement;
            set
            {
                chartSwElement = value;
                RaisePropertyChanged("ChartSwElement");
            }
        }

        /// <summary>
        /// Chart style currently selected in the option panel.
        /// </summary>
        public ExChartStyle CurrentChartStyle
        {
            get => currentChartStyle;
            set
            {
                currentChartStyle = value;
                RaisePropertyChanged("CurrentChartStyle");
            }
        }

        public DelegateCommand ChangeChartStyleStartedCommand { get; set; }

        /// <summary>
        /// IconByChartType1 through IconByChartType6 hold resource key strings for the six style
        /// buttons. SetChartOptionElement fills them in according to the chart type.
        /// </summary>
        public string IconByChartType1
        {
            get => icon1;
            set
            {
                icon1 = value;
                RaisePropertyChanged("IconByChartType1");
            }
        }

        public string IconByChartType2
        {
            get => icon2;
            set
            {
                icon2 = value;
                RaisePropertyChanged("IconByChartType2");
            }
        }

        public string IconByChartType3
        {
            get => icon3;
            set
            {
                icon3 = value;
                RaisePropertyChanged("IconByChartType3");
            }
        }

        public string IconByChartType4
        {
            get => icon4;
            set
            {
                icon4 = value;
                RaisePropertyChanged("IconByChartType4");
            }
        }

        public string IconByChartType5
        {
            get => icon5;
            set
            {
                icon5 = value;
                RaisePropertyChanged("IconByChartType5");
            }
        }

        public string IconByChartType6
        {
            get => icon6;
            set
            {
                icon6 = value;
                RaisePropertyChanged("IconByChartType6");
            }
        }

        /// <summary>
        /// Binds the chart panel to an element and picks its six style icons. A null element clears
        /// ChartSwElement and returns, leaving the icons as they were. A chart type not handled in
        /// the switch also keeps the previous icons.
        /// </summary>
        public void SetChartOptionElement(SWChart swElement)
        {
            ChartSwElement = swElement;
            if (swElement == null)
            {
                return;
            }
            switch (swElement.ChartType)
            {
                case SWChartType.Bar:
                    IconByChartType1 = "drawingImage_icon_tub1";
                    IconByChartType2 = "drawingImage_icon_tub2";
                    IconByChartType3 = "drawingImage_icon_tub3";
                    IconByChartType4 = "drawingImage_icon_tub4";
                    IconByChartType5 = "drawingImage_icon_tub5";
                    IconByChartType6 = "drawingImage_icon_tub6";
                    break;
                case SWChartType.Line:
                    IconByChartType1 = "drawingImage_icon_zhex1";
                    IconByChartType2 = "drawingImage_icon_zhex2";
                    IconByChartType3 = "drawingImage_icon_zhex3";
                    IconByChartType4 = "drawingImage_icon_zhex4";
                    IconByChartType5 = "drawingImage_icon_zhex5";
                    IconByChartType6 = "drawingImage_icon_zhex6";
                    break;
                case SWChartType.Pole:
                    IconByChartType1 = "drawingImage_icon_shanx1";
                    IconByChartType2 = "drawingImage_icon_shanx2";
                    IconByChartType3 = "drawingImage_icon_shanx3";
                    IconByChartType4 = "drawingImage_icon_shanx4";
                    IconByChartType5 = "drawingImage_icon_shanx5";
                    IconByChartType6 = "drawingImage_icon_shanx6";
                    break;
            }
        }

        public DelegateCommand ChangeImageSourceCommand { get; set; }

        public DelegateCommand ClippingImageCommand { get; set; }

        #endregion

        #region ImageOption

        public DelegateCommand<object> ChangeImageFrameCommand { get; set; }
        public DelegateCommand ChangeImageFrameStartedCommand { get; set; }

        public DelegateCommand ChangeImageFrameEndCommand { get; set; }

        public DelegateCommand MattingImageCommand { get; set; }

        /// <summary>
        /// Element shown in the image option panel.
        /// </summary>
        public SWImage ImageSwElement
        {
            get => imageSwElement;
            set
            {
                imageSwElement = value;
                RaisePropertyChanged("ImageSwElement");
            }
        }

        /// <summary>
        /// Border colour string shown in the image panel; ChangeImageFrameExecuted updates it
        /// together with the selected items.
        /// </summary>
        public string CurrentImageBorderColor
        {
            get => currentImageBorderColor;
            set
            {
                currentImageBorderColor = value;
                RaisePropertyChanged("CurrentImageBorderColor");
            }
        }

        /// <summary>
        /// A null element sets the border colour to null too, through the null-conditional
        /// operator.
        /// </summary>
        public void SetImageOptionElement(SWImage swElement)
        {
            ImageSwElement = swElement;
            CurrentImageBorderColor = swElement?.StrStrokeColor;
        }

        /// <summary>
        /// Lets the user pick one image file and applies it to every selected ImageItem. Each item
        /// gets a MediaSourceOperaterParam holding its old and new paths. All of them go into one
        /// history call, so a single undo restores every image. Only an explicit false from
        /// ShowDialog cancels.
        /// </summary>
        private void ChangeImageSourceExecuted()
        {
            var fileExpWindow = new FileExploreWnd("*.jpg|*.jpeg|*.png|*.bmp|*.gif", !( StartupManager.Instance.Mode == AppStartupMode.StuWrite ))
            {
                Owner = ServiceRegistry.WinBase
            };
            if (fileExpWindow.ShowDialog() == false)
            {
                return;
            }
            // Only the first chosen file is used, even if several were selected.
            var newPath = fileExpWindow.ArrayChosedFiles[0];
            var lst = new List<OperaterParamBase>();
            foreach (var item in ServiceRegistry.Selection)
            {
                var designerItem = item;
                if (designerItem is ImageItem)
                {
                    var imageItem = item as ImageItem;
                    var imageOpr = new MediaSourceOperaterParam
                    {
                        ID = imageItem.ID,
                        Type = SWElementType.Image,
                        Action = SWOperationAction.ModifyMediaSource,
                        OldAttribute = ( imageItem.SwElement as SWImage ).StrPath
                    };
                    // The old path is read before ChangeImageSource runs, because that call
                    // replaces StrPath on the element.
                    ChangeImageSource(imageItem, newPath);
                    imageOpr.NewAttribute = newPath;
                    lst.Add(imageOpr);
                }
            }

            ServiceRegistry.HistoryHelper.AddHistory(lst);
        }

        /// <summary>
        /// Copies the file, then fits the image within half the screen width on both sides while
        /// keeping its aspect ratio. For example, on a screen 1920 wide the limit is 960. An image
        /// of 1920x1080 gives a scale of 960/1920 = 0.5, so it becomes 960x540. Images already
        /// within the limit keep their size.
        /// </summary>
        public void ChangeImageSource(ImageItem imageItem, string source)
        {
            var paths = ImportFileHelper.CopyFile(source);
            var size = ImageHelper.Instance.GetScaleSize(source);
            var maxSize = ScreenHelper.Instance.ScreenWidth / 2;
            if ( size.Width > maxSize || size.Height > maxSize )
            {
                var scale = maxSize / ( Math.Max(size.Width, size.Height) );
                size.Width = size.Width * scale;
                size.Height = size.Height * scale;
            }

            imageItem.SetSource(paths.RealPath, paths.NewCopyedPath);
            // Keeps the item's current X and Y, so it is resized in place rather than moved.
            imageItem.SetItemRect(imageItem.SwElement.DblX, imageItem.SwElement.DblY, size.Width, size.Height);
            imageItem.ReferInverted();
        }

        /// <summary>
        /// Switches the designer into clipping mode for the selected image.
        /// </summary>
        private void ClippingImageExecuted()
        {
            ServiceRegistry.DesignerMode.OnClippingImage(true);
        }

        /// <summary>
        /// Switches the designer into matting mode.
        /// </summary>
        private void MattingImageExecuted()
        {
            ServiceRegistry.DesignerMode.OnMattingImage(true);
        }

        /// <summary>
        /// Paired with ChangeImageFrameEndExecuted: old values are captured here before the frame
        /// changes and compared when the end command runs.
        /// </summary>
        private void ChangeImageFrameStartedExecuted()
        {
            ImageHistoryStarted();
        }

        private void ChangeImageFrameEndExecuted()
        {
            ImageHistoryEnd();
        }

        /// <summary>
        /// Sets the stroke colour on every selected ImageItem and mirrors it into
        /// CurrentImageBorderColor. No history is recorded here; the started and end commands take
        /// care of that.
        /// </summary>
        private void ChangeImageFrameExecuted(object obj)
        {
            foreach (var item in ServiceRegistry.Selection)
            {
                var designerItem = item;
                if (designerItem is ImageItem)
                {
                    ( item as ImageItem ).SwElement.StrStrokeColor = obj.ToString();
                }
            }

            CurrentImageBorderColor = obj.ToString();
        }

        #endregion

        #region ImageHistory

        /// <summary>
        /// Starts a new image-frame history step. It replaces any earlier list rather than adding
        /// to it, so each step starts empty.
        /// </summary>
        public void ImageHistoryStarted()
        {
            lstImageOperaterParam = new List<OperaterParamBase>();
            // Only selected items holding an SWImage are snapshotted; other items in a mixed
            // selection are skipped.
            foreach (DesignerItem item in ServiceRegistry.Selection)
            {
                if (!(item.SwElement is SWImage)) continue;
                // Captures stroke thickness, border colour and frame style, so the end of the step
                // can tell which of them changed.
                var param = new ImageFrameOperaterParam
                {
                    ID = item.ID,
                    StrokeThicknessOld = item.SwElement.IntStrokeThickness,
                    BorderColorOld = item.SwElement.StrStrokeColor,
                    SwFrameStyleOld = ( item.SwElement as SWImage ).SwImageFrameStyle
                };
                lstImageOperaterParam.Add(param);
            }
        }

        #endregion
    }
}
