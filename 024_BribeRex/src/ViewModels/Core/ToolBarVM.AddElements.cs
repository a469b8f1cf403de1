/*
 * Toolbar command handlers that put new elements onto the current designer page. Most handlers
 * close open popups and, in teaching mode, force the selector operation type and check the
 * selector toggle. They then either hand drawing over to ServiceRegistry.DesignerMode or have
 * ServiceRegistry.DesignerPage create the item directly. Poetry from the resource centre is
 * fetched on a background task and inserted through the UI dispatcher. GetAllSubjectPicture fills
 * DicSubjectPicture from an XML resource, and the vertical-text and game handlers record undo
 * history through HistoryHelper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalaSoft.MvvmLight.Command;
using Microsoft.Practices.Prism.ViewModel;
using TalmeRen.Utilities;
using System.Xml.Linq;
using System.IO;
using TalmeRen.Cloud;
using TalmeRen.Entity.Cloud.Users;
using BribeRex.Common;
using TalmeRen.Entity.ToolBar;
using BribeRex.Designer.DesignerItems;
using System.Windows.Threading;
using BribeRex.ViewModels.Core;
using TalmeRen.Enumerates;
using TalmeRen.ExMessageBox;
using Brasator.Controls;
using System.Windows;
using TalmeRen.Entity.Elements.Tables;
using TalmeRen.Entity.Elements;
using System.Windows.Controls;
using System.Threading.Tasks;
using BribeRex.UI;
using TalmeRen.Entity.Cloud;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.HistoryCenter;
using BribeRex.UI.VerticalTextEditor;
using TalmeRen.Entity.Elements.Text;
using TalmeRen.Entity.Elements.Extension;
using TalmeRen.Extension.Entity.Chart;
using TalmeRen.Extension.Controls.Geometry3D;
using MahApps.Metro.Controls;
using TalmeRen.TestQuestion.UI;
using TalmeRen.Entity.Pages;
using System.Timers;
using TalmeRen.Game.UI;
using TalmeRen.Game.Entitys;
using TalmeRen.Entity.Game;
using TalmeRen.Entity.Elements.Game;
using BribeRex.ViewModels.Page;
using Newtonsoft.Json;

namespace BribeRex.ViewModels.Core
{
    public partial class ToolBarVM : NotificationObject
    {
        /// <summary>
        /// The toolbar's ObjParameter text is parsed as an SWElementType name, so it must match a
        /// member name exactly; Enum.Parse throws on any other text. Drawing mode is entered first,
        /// and only then is the edit area opened for that type.
        /// </summary>
        private void AddTeachingShapeExecuted(object teachingToolBar)
        {
            TeachingToolBarBase sw = teachingToolBar as TeachingToolBarBase;
            SWElementType type = (SWElementType)Enum.Parse(typeof(SWElementType), sw.ObjParameter.ToString());
            ServiceRegistry.DesignerMode.OnDrawElement();
            ServiceRegistry.DesignerMode.OpenEditArea(type);
        }

        private void AddTextExecuted()
        {
            ServiceRegistry.DesignerMode.OnDrawElement();
            ServiceRegistry.DesignerMode.OpenEditArea(SWElementType.Text);
        }

        /// <summary>
        /// Opens the vertical text editor as a modal window owned by the main window, seeded with
        /// an empty SWVerticalText.
        /// </summary>
        private void AddVerticalTextExecuted()
        {
            WinVerticalTextEditor winVerticalTextEditor = new WinVerticalTextEditor(new SWVerticalText());
            winVerticalTextEditor.Owner = ServiceRegistry.WinBase;
            // Subscribed before ShowDialog, which blocks until the window closes. A false flag
            // means the edit was abandoned, so nothing is added to the page.
            winVerticalTextEditor.EditVerticalTextItemFinished += (bl, swData) =>
            {
                if (!bl)
                    return;

                AddVerticalTextItem(swData);
            };
            winVerticalTextEditor.ShowDialog();
        }

        /// <summary>
        /// Creates the vertical text item, copies the editor's spacing, document and direction into
        /// it, and centres it on the page. It then records a creation step in history.
        /// </summary>
        private void AddVerticalTextItem(SWVerticalText swVerticalText)
        {
            VerticalTextItem verticalTextItem = ServiceRegistry.DesignerPage.AddDesignerItemByType(
                SWElementType.VerticalText) as VerticalTextItem;
            verticalTextItem.UpdateData(swVerticalText.CharSpace, swVerticalText.LineSpace,
                                        swVerticalText.StrDocument, swVerticalText.IsRightToLeft);
            // Centring example: a page DblWidth of 1000 and an element width of 200 give left =
            // (1000 - 200) / 2 = 400. An element wider than the page gets a negative offset.
            double left = (ServiceRegistry.DesignerPage.SwPage.DblWidth - verticalTextItem.SwElement.DblWidth) / 2.0;
            double top = (ServiceRegistry.DesignerPage.SwPage.DblHeight - verticalTextItem.SwElement.DblHeight) / 2.0;
            Canvas.SetLeft(verticalTextItem, left);
            Canvas.SetTop(verticalTextItem, top);
            // Called only after both canvas coordinates have been set.
            verticalTextItem.OnMoveEnd();
            // A null SWElementOld marks this history entry as a creation. The new element is
            // stored as Clone(true) of the item's element, taken after the text and position were
            // applied.
            CreateDeleteItemOperaterParam createDeleteItemOperaterParam =
                        new CreateDeleteItemOperaterParam
                        {
                            ID = verticalTextItem.ID,
                            PageID = ServiceRegistry.DesignerPage.SwPage.Guid,
                            Type = verticalTextItem.SwElement.SwElementType,
                            SWElementOld = null,
                            SWElementNew = verticalTextItem.SwElement.Clone(true)
                        };
            ServiceRegistry.HistoryHelper.AddHistory(createDeleteItemOperaterParam);
        }
        #region 数字资源
        /// <summary>
        /// In teaching mode, SELECTION is chosen when SelectorTitle equals the literal title
        /// compared here and ORDINARY otherwise. This happens before the table is added. The table
        /// is then looked up as the first selected item.
        /// </summary>
        private void AddChsTableExecuted()
        {
            ServiceRegistry.WinBase.CloseAllPopup();
            if (StartupManager.Instance.IsTeaching)
            {
                //强制教学模式下的选择状态 SWOperationType.SELECTION
                ServiceRegistry.DesignerMode.SetOperationType(SelectorTitle == "圈选" ? SWOperationType.SELECTION : SWOperationType.ORDINARY);
                this.IsCheckedSelector = true;
            }
            ServiceRegistry.DesignerPage.AddChsTable();
            // If nothing is selected, or the first selection is not a ChsTableItem, the table
            // stays on the page with its default state.
            if (ServiceRegistry.Selection.Count < 1)
                return;
            if (!(ServiceRegistry.Selection[0] is ChsTableItem ucItem))
                return;
            //编辑模式下，选中元素并将编辑状态设置为可编辑
            if (StartupManager.Instance.Mode == AppStartupMode.Edit)
            {
                ucItem.SetEditMode(true);
                ucItem.ucChsTable.SetIsEnableEdit(true);
            }
            else if (StartupManager.Instance.IsTeaching)
            {
                ucItem.SetChsTableHandwriting(true);
            }
        }
        private void AddPoetryExecuted()
        {
            ServiceRegistry.WinBase.CloseAllPopup();
            if (StartupManager.Instance.IsTeaching)
            {
                //强制教学模式下的选择状态 SWOperationType.SELECTION
                ServiceRegistry.DesignerMode.SetOperationType(SelectorTitle == "圈选" ? SWOperationType.SELECTION : SWOperationType.ORDINARY);
                this.IsCheckedSelector = true;
            }
            // Inserts by a fixed identifier string rather than a user-chosen one.
            ServiceRegistry.DesignerPage.AddPoetry("1162");
        }

        /// <summary>
        /// 资源库古诗文插入
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e">id</param>
        public void ResourceCenterPoetryInsert(object sender, object e)
        {
            // The event argument is cast to string and used as the poetry id. Both cloud calls use
            // the current user's ticket and run off the UI thread. Only the continuation touches
            // UI objects, and it does so through Dispatcher.Invoke.
            Task<SWPoetry>.Factory
                .StartNew(
                () =>
                {
                    SWPoetry pt = JsonConvert.DeserializeObject<SWPoetry>(
                        CloudCenter.Instance.GetPoetryDetail(CloudCenter.Instance.SwUserInfo.StrTicket, (string)e));
                    Dictionary<string, object> r = JsonConvert.DeserializeObject<Dictionary<string, object>>(
                        CloudCenter.Instance.GetPoetryAuthorDetail(
                            CloudCenter.Instance.SwUserInfo.StrTicket, pt.AuthorId));

                    // The author remark is optional. A null dictionary or a missing key leaves
                    // AuthorDetail as the poetry detail deserialised it.
                    if (r != null && r.ContainsKey("authorRemark"))
                    {
                        pt.AuthorDetail = r["authorRemark"].ToString();
                    }
                    // A fresh Guid is assigned, so inserting the same poem twice produces two
                    // elements with distinct IDs.
                    pt.ID = Guid.NewGuid();
                    return pt;
                })
                .ContinueWith((swp) =>
                {
                    // A fault from either cloud call or either deserialisation lands here as an
                    // AggregateException. Returning here avoids reading Result, which would
                    // rethrow.
                    if (swp.IsFaulted)
                    {
                        Application.Current.Dispatcher.Invoke(() => ShowMessageBox.ShowError(swp.Exception.ToString(), swp.Exception));
                        return;
                    }
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        ServiceRegistry.WinBase.CloseAllPopup();
                        if (StartupManager.Instance.IsTeaching)
                        {
                            //强制教学模式下的选择状态 SWOperationType.SELECTION
                            ServiceRegistry.DesignerMode.SetOperationType(SelectorTitle == "圈选" ? SWOperationType.SELECTION : SWOperationType.ORDINARY);
                            this.IsCheckedSelector = true;
                        }
                        ServiceRegistry.DesignerPage.AddPoetry(swp.Result);
                        // The page number in the tip comes from the page view model whose ID
                        // matches the designer's current page.
                        var page = ServiceRegistry.DocumentVM.PageControllerVM.GetPageVMByID(ServiceRegistry.DesignerPage.SwPage.Guid);
                        ServiceRegistry.WinBase.ShowTipMsg(swp.Result.Title + "已加入第" + page.SwPage.IntPageNumber.ToString() + "页", true, 5);
                    });

                });


        }
        /// <summary>
        /// Unlike the Chinese table, this first tries to switch to path-selection mode. It prepares
        /// editing only in Edit mode; teaching mode gets no handwriting setup.
        /// </summary>
        private void AddEnTableExecuted()
        {
            ServiceRegistry.DocumentVM.ToolBarVM.TryToSwitchToPathSelectionMode();
            ServiceRegistry.WinBase.CloseAllPopup();
            ServiceRegistry.DesignerPage.AddEnTable();
            //编辑模式下选中元素，并设置编辑状态为可编辑
            if (StartupManager.Instance.Mode != AppStartupMode.Edit)
                return;
            if (ServiceRegistry.Selection.Count < 1)
                return;
            if (!(ServiceRegistry.Selection[0] is EnTableItem ucItem))
                return;
            ucItem.SetEditMode(true);
            ucItem.ucEnTable.SetIsEnableEdit(true);
        }
        #endregion
        private void AddGeometryCircleExecuted()
        {
            // The tip is shown before circle drawing starts.
            ServiceRegistry.WinBase.ShowTipMsg("拖拽圆点可绘制出新的圆，点击空白处可退出绘制", true, 5);
            ServiceRegistry.DesignerMode.OnDrawGeomtryCircles();  // 绘制几何图形
        }

        private void AddLineSegmentCommandExecuted()
        {
            ServiceRegistry.DesignerMode.OnDrawLineSegmentCanvas();
        }

        /// <summary>
        /// The three 3D commands differ only in the TDType passed to the same drawing entry point.
        /// </summary>
        private void Add3DCubeCommandExecuted()
        {
            ServiceRegistry.DesignerMode.OnDrawGeometry3DItem(TDType.Cube);
        }

        private void Add3DCylinderCommandExecuted()
        {
            ServiceRegistry.DesignerMode.OnDrawGeometry3DItem(TDType.Cylinder);
        }

        private void Add3DConeCommandExecuted()
        {
            ServiceRegistry.DesignerMode.OnDrawGeometry3DItem(TDType.Cone);
        }

        /// <summary>
        /// Reads the resource at SubjectPicMainPath as a SubjectToolBar document of HeadTitle
        /// groups, each holding ToolBar entries. Every entry becomes a ToolBarPicEntity keyed by
        /// its Id. Any failure, including a missing resource, goes to the catch block. Entries
        /// added before the failure stay in the dictionary.
        /// </summary>
        public void GetAllSubjectPicture()
        {
            try
            {
                using (Stream stream = Application.GetResourceStream(new Uri(SubjectPicMainPath, UriKind.Relative)).Stream)
                {
                    XDocument xDoc = XmlHelper.Instance.Load(stream);
                    if (xDoc != null)
                    {
                        IEnumerable<XElement> specialQuestionTips = XmlHelper.Instance.ReadXDocument(xDoc, "SubjectToolBar").Elements("HeadTitle");
                        foreach (XElement specialQuestionToolBar in specialQuestionTips)
                        {
                            foreach (XElement swData in specialQuestionToolBar.Elements("ToolBar"))
                            {
                                ToolBarPicEntity entity = new ToolBarPicEntity();
                                // The group's Title is copied into every entity of that group.
                                entity.HeadTitle = XmlHelper.Instance.XElementToString(specialQuestionToolBar, "Title");
                                entity.Id = XmlHelper.Instance.XElementToString(swData, "Id").ToInt32();
                                entity.Title = XmlHelper.Instance.XElementToString(swData, "Title");
                                entity.GadgetType = XmlHelper.Instance.XElementToString(swData, "GadgetType");
                                entity.Icon = XmlHelper.Instance.XElementToString(swData, "Icon");
                                entity.CurrentImage = XmlHelper.Instance.XElementToString(swData, "CurrentImage");
                                entity.MouseOverImage = XmlHelper.Instance.XElementToString(swData, "MouseOverImage");
                                entity.PressedImage = XmlHelper.Instance.XElementToString(swData, "PressedImage");
                                entity.DisableImage = XmlHelper.Instance.XElementToString(swData, "DisableImage");
                                entity.Command = XmlHelper.Instance.XElementToString(swData, "Command");
                                entity.IsRadio = XmlHelper.Instance.XElementToString(swData, "IsRadio").ToBool();
                                entity.ObjParameter = XmlHelper.Instance.XElementToString(swData, "ObjParameter");
                                entity.StrToolTipTitle = XmlHelper.Instance.XElementToString(swData, "StrToolTipTitle");
                                entity.StrToolTipText = XmlHelper.Instance.XElementToString(swData, "StrToolTipText");
                                entity.StrSubjectName = XmlHelper.Instance.XElementToString(swData, "StrSubjectName");
                                // The XML tag is GroupName, while the property is StrGroupName.
                                entity.StrGroupName = XmlHelper.Instance.XElementToString(swData, "GroupName");
                                entity.ControlType = XmlHelper.Instance.XElementToString(swData, "ControlType");
                                // Last entry wins on duplicate Ids: two ToolBar elements with Id 5
                                // leave only the second. Calling the method again refreshes
                                // existing keys instead of throwing.
                                if (DicSubjectPicture.ContainsKey(entity.Id))
                                {
                                    DicSubjectPicture[entity.Id] = entity;
                                }
                                else
                                {
                                    DicSubjectPicture.Add(entity.Id, entity);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }

        /// <summary>
        /// Only TeachingToolBar parameters do anything; other values are ignored without a message.
        /// Here the item is created before the teaching-mode operation type is set, the reverse of
        /// the table handlers.
        /// </summary>
        public void DrawSubjectPicExcuted(object parm)
        {
            try
            {
                if (parm is TeachingToolBar toolbar)
                {
                    ServiceRegistry.WinBase.CloseAllPopup();
                    ServiceRegistry.DesignerPage.CreateSubjectItem(toolbar.Icon);
                    if (StartupManager.Instance.IsTeaching)
                    {
                        ServiceRegistry.DesignerMode.SetOperationType(SelectorTitle == "圈选" ? SWOperationType.SELECTION : SWOperationType.ORDINARY);
                        this.IsCheckedSelector = true;
                    }
                }
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }

        public void DrawSubjectFlashExcuted(object parm)
        {
            try
            {
                if (parm is TeachingToolBar toolbar)
                {
                    ServiceRegistry.WinBase.CloseAllPopup();
                    // Every "_teaching" occurrence is removed from the icon name, so
                    // "flask_teaching" becomes "flask". The subject name and title are passed
                    // along with it.
                    ServiceRegistry.DesignerPage.CreateSubjectFlashItem(toolbar.Icon.Replace("_teaching", ""), toolbar.StrSubjectName, toolbar.Title);
                    if (StartupManager.Instance.IsTeaching)
                    {
                        ServiceRegistry.DesignerMode.SetOperationType(SelectorTitle == "圈选" ? SWOperationType.SELECTION : SWOperationType.ORDINARY);
                        this.IsCheckedSelector = true;
                    }
                }
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }


        public void AddExtendChartExcuted(object chartType)
        {
            // Returns when the parameter is not a TeachingToolBarBase, before any popup is closed.
            if (!(chartType is TeachingToolBarBase sw))
                return;
            ServiceRegistry.WinBase.CloseAllPopup();
            SWChart swChart = SWElementFactory.Create(SWElementType.Chart) as SWChart;
            // The same ObjParameter text is used twice: converted to SWChartType for the element,
            // and stored raw as the extension chart's ChartType.
            swChart.ChartType = sw.ObjParameter.ToString().StringToEnum<SWChartType>();
            var chart = new SWExtensionChart { ID = new Guid(), Is3D = false, ChartType = sw.ObjParameter.ToString() };
            swChart.Data = chart;
            ServiceRegistry.DesignerPage.CreateChart(swChart);
        }

        //打开习题库选择题目之弹窗
        public void OpenTestQuestionsCommandExecuted()
        {
            // Nothing opens unless the login check passes.
            if (!CheckLogin())
                return;
            WinTestQuestions window = new WinTestQuestions();
            window.Owner = ServiceRegistry.WinBase;
            window.ShowInTaskbar = false;
            // ShowDialog returns bool?, so comparing with true excludes both false and null.
            if (window.ShowDialog() == true)
            {
                List<TalmeRen.TestQuestion.Models.QuestionDetail> q = window.SelectedQuestions;
                //答题功能存入的json字段和取下来的不一致
                List<SWQuestion> lstSWQuestion = new List<SWQuestion>();
                foreach (var item in q)
                {
                    // Fields are mapped one by one: stem becomes question and choice_question
                    // becomes choice. The list keeps the dialog's selection order.
                    lstSWQuestion.Add(new SWQuestion
                    {
                        type = item.type,
                        question = item.stem,
                        choice = item.choice_question,
                        options = item.options,
                        analysis = item.analysis,
                        answer = item.answer
                    });

                }
                ServiceRegistry.DesignerPage.AddTestQuestions(lstSWQuestion);
            }
        }
        /// <summary>
        /// ICXIII- 59-益智游戏
        /// </summary>
        public void AddGameExcuted()
        {
            // Builds a whole new page for the game rather than adding an item to the current page.
            // Any exception is shown as an error. Steps already done, such as adding the page, are
            // not undone.
            try
            {
                WinGameMain win = new WinGameMain();
                win.Owner = ServiceRegistry.WinBase;
                win.ShowInTaskbar = false;
                win.ShowDialog();
                // Any close type other than OK, including closing the window, cancels the game
                // without changes.
                if (win.CloseType != WinEditCloseType.OK)
                    return;

                SWGameConfig cg = win.GameConfig;
                if (cg == null)
                {
                    ShowMessageBox.ShowError("config为null", new Exception("新建的config为null"));
                    return;
                }

                // The new page takes the document's current page width and height.
                PageVM pvm = new PageVM(ServiceRegistry.DocumentVM.PageControllerVM.PageWidth,
                    ServiceRegistry.DocumentVM.PageControllerVM.PageHeight);

                // The game type is set first, ahead of the calls that build data and items from
                // the same config.
                ServiceRegistry.GameService.SetGameType(cg.Type);
                //先把背景色设置了，后面写入gameconfig
                pvm.SwPage.BlChangeBackground = false;
                pvm.PageContent.SetBackgroundByImage(cg.BackgroundImg);
                pvm.PageContent.UpdateLayout();
                SWGameData data = ServiceRegistry.GameService.GetGameDataByConfig(cg);
                data.IsPlayMusic = true;
                //background
                pvm.SwPage.GameData = data;

                // The page is added before its game items are created and its layout is
                // initialised.
                ServiceRegistry.DocumentVM.PageControllerVM.AddPageVM(pvm, false);
                List<SWGameItemBase> lstSWGameItem = ServiceRegistry.GameService.GetLstSWElement(cg, data);
                // A null item list skips item creation, but layout initialisation and history
                // still run.
                if (lstSWGameItem != null)
                {
                    ServiceRegistry.DesignerPage.CreateGameItem(lstSWGameItem);
                }

                ServiceRegistry.GameService.InitialGameLayout(data, pvm.PageContent);
                List<OperaterParamBase> lstOperater = new List<OperaterParamBase>();
                // The history entry carries an empty old attribute and the page serialised to JSON
                // as the new one. That snapshot is taken last, after items and layout have been
                // applied.
                lstOperater.Add(new PageUpdateOperaterParam
                {
                    ID = pvm.SwPage.Guid,
                    Type = SWElementType.Page,
                    Action = SWOperationAction.ADD_GAME,
                    OldAttribute = string.Empty,
                    NewAttribute = JsonHelper.ToJson<SWPage>(pvm.SwPage)
                });
                ServiceRegistry.HistoryHelper.AddHistory(lstOperater);
            }
            catch (Exception e)
            {
                ShowMessageBox.ShowError(e.ToString(), e);
            }
        }

    }
}
