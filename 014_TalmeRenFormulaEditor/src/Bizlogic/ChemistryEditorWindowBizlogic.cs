/*
 * Backs the chemistry editor window. It keeps saved formula records in a JSON file, offers
 * commands to save, import, delete and add symbols, and keeps the scroll position and hint flags
 * in step with the editor. The constructor loads the records, then subscribes to the editor data's
 * UpdateCusor event and the cursor's PositionChanged event. Each edit raises UpdateCusor. Its
 * handler either resets the flags or filters the records against the current formula text through
 * MatchRecord. Save and delete write the whole record list back to the file, so after either
 * command the file holds the current list.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using TalmeRen.FormulaEditor.Model;
using TalmeRen.FormulaEditor.View;
using TalmeRen.Utilities;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;

namespace TalmeRen.FormulaEditor.Bizlogic
{
    /// <summary>
    /// Every property setter raises PropertyChanged through NotificationObject, even when the new
    /// value equals the old one.
    /// </summary>
    public class ChemistryEditorWindowBizlogic : NotificationObject
    {
        /// <summary>
        /// The window whose editor container, scroll viewer and view box this class reads and
        /// drives directly; the constructor sets it once.
        /// </summary>
        private ChemistryEditorWindow Owner;

        #region 界面属性
        /// <summary>
        /// 当前使用公式记录
        /// </summary>
        private ObservableCollection<FormulaElement> lstRecordItems;
        /// <summary>
        /// All saved records. LoadRecord replaces the collection as a whole, while save and delete
        /// edit it in place. MatchRecord filters from this list.
        /// </summary>
        public ObservableCollection<FormulaElement> LstRecordItems
        {
            get { return lstRecordItems; }
            set { lstRecordItems = value; this.RaisePropertyChanged("LstRecordItems"); }
        }

        /// <summary>
        /// 匹配公式记录
        /// </summary>
        private ObservableCollection<FormulaElement> lstMatchRecordItems;
        /// <summary>
        /// Records whose Content contains the current formula text. MatchRecord clears and refills
        /// it in place, so the collection instance does not change.
        /// </summary>
        public ObservableCollection<FormulaElement> LstMatchRecordItems
        {
            get { return lstMatchRecordItems; }
            set { lstMatchRecordItems = value; this.RaisePropertyChanged("LstMatchRecordItems"); }
        }

        /// <summary>
        /// 是否显示匹配记录
        /// </summary>
        private bool blShowMatchRecord = false;
        /// <summary>
        /// True only when LstMatchRecordItems held at least one entry after the last match or
        /// delete; the base-string case sets it false.
        /// </summary>
        public bool BlShowMatchRecord
        {
            get { return blShowMatchRecord; }
            set { blShowMatchRecord = value; this.RaisePropertyChanged("BlShowMatchRecord"); }
        }

        /// <summary>
        /// Starts true, matching the state before anything is typed.
        /// </summary>
        private bool blEditStatusTips = true;
        /// <summary>
        /// True while the formula text equals the base string, false once it differs.
        /// </summary>
        public bool BlEditStatusTips
        {
            get { return blEditStatusTips; }
            set
            {
                blEditStatusTips = value; this.RaisePropertyChanged("BlEditStatusTips");
            }
        }

        private bool blInsertEnable = false;
        /// <summary>
        /// Starts false. It is set true when the formula text differs from the base string and
        /// false when it equals it.
        /// </summary>
        public bool BlInsertEnable
        {
            get { return blInsertEnable; }
            set { blInsertEnable = value; this.RaisePropertyChanged("BlInsertEnable"); }
        }

        #endregion

        #region 命令属性
        /// <summary>
        /// 执行保存公式命令
        /// </summary>
        public DelegateCommand SaveRecordCommand { get; set; }

        /// <summary>
        /// 从公式记录导入公式命令
        /// </summary>
        public DelegateCommand<object> ImportFromRecordCommand { get; set; }

        /// <summary>
        /// 删除公式记录命令
        /// </summary>
        public DelegateCommand<object> DeleteRecordCommand { get; set; }

        /// <summary>
        ///常用符号拼接到公式编辑器后面
        /// </summary>
        public DelegateCommand<object> AddStrToFormulaCommand { get; set; }
        #endregion
        /// <summary>
        /// 公式存储文件路径
        /// </summary>
        private string savefilepath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Resources\ChemistryRecord");

        /// <summary>
        /// The collections are created before LoadRecord, so with no record file the lists are
        /// empty rather than null. LoadRecord may then replace LstRecordItems. The handlers are
        /// attached last, so this class reacts to no change made during construction.
        /// </summary>
        public ChemistryEditorWindowBizlogic(ChemistryEditorWindow window)
        {
            Owner = window;
            LstRecordItems = new ObservableCollection<FormulaElement>();
            LstMatchRecordItems = new ObservableCollection<FormulaElement>();
            SaveRecordCommand = new DelegateCommand(SaveRecordExecuted);
            ImportFromRecordCommand = new DelegateCommand<object>(ImportFromRecordExecuted);
            DeleteRecordCommand = new DelegateCommand<object>(DeleteRecordExecuted);
            AddStrToFormulaCommand = new DelegateCommand<object>(AddStrToFormulaExecuted);
            LoadRecord();
            Owner.EditorContainer.Data.UpdateCusor += Data_UpdateCusor;
            Owner.EditorContainer.FormulaCursor.PositionChanged += BCursor_PositionChanged;
        }

        /// <summary>
        /// Keeps the cursor in view horizontally, and only when the laid-out formula is at least as
        /// wide as the viewport. The cursor X is scaled by the view box ScaleX and compared with a
        /// visible band. The band runs from offset plus left margin to offset plus width minus both
        /// margins. Outside the band, the view scrolls by exactly the overshoot. Example: offset
        /// 100, margins 10 and 10, width 300 give a band of 110 to 380; a cursor at 400 scrolls to
        /// 120, one at 90 to 80.
        /// </summary>
        private void BCursor_PositionChanged(object sender, EventArgs e)
        {
            var viewWidth = Owner.FormulaScrollViewer.ViewportWidth;
            var formulaWidth = Owner.EditorContainer.FormulaView._layer.Size.Width;
            if (!(formulaWidth < viewWidth))
            {
                var matrix = Owner.MainViewBox.RenderTransform as System.Windows.Media.ScaleTransform;
                var lastScale = matrix.ScaleX;
                var currentOffsetX = Owner.EditorContainer.FormulaCursor.LocationX * lastScale;
                var scrollViewOffsetX = Owner.FormulaScrollViewer.HorizontalOffset;
                var scrollViewOffsetStartX = scrollViewOffsetX + Owner.MainViewBox.Margin.Left;
                var scrollViewOffsetEndX = scrollViewOffsetX + viewWidth - Owner.MainViewBox.Margin.Left - Owner.MainViewBox.Margin.Right;
                if (currentOffsetX <= scrollViewOffsetStartX)
                {
                    Owner.FormulaScrollViewer.ScrollToHorizontalOffset(scrollViewOffsetX - Math.Abs(currentOffsetX - scrollViewOffsetStartX));
                }
                else if (currentOffsetX >= scrollViewOffsetEndX)
                {
                    Owner.FormulaScrollViewer.ScrollToHorizontalOffset(scrollViewOffsetX + Math.Abs(currentOffsetX - scrollViewOffsetEndX));
                }
            }
        }

        /// <summary>
        /// Runs after every insert, removal or replacement of the formula. When the serialized text
        /// equals FormulaEditorWindowBizlogic.baseStr, the match list is hidden, the edit hint
        /// shown, insert disabled and the empty frame hidden. Otherwise each of these is reversed
        /// and the records are matched against part of the text.
        /// </summary>
        private void Data_UpdateCusor(object sender, SymbolPosition e)
        {
            var formulaText = (sender as FormulaData).FormulaText;
            if (formulaText == FormulaEditorWindowBizlogic.baseStr)
            {
                BlShowMatchRecord = false;
                BlEditStatusTips = true;
                BlInsertEnable = false;
                Owner.EditorContainer.FormulaView.Context.IsEmptyFrameVisible = false;

            }
            else
            {
                Owner.EditorContainer.FormulaView.Context.IsEmptyFrameVisible = true;
                BlEditStatusTips = false;
                BlInsertEnable = true;
                // Drops the first 24 and the last 26 characters before matching; for a
                // 100-character text this keeps characters 24 through 73.
                var containIndex = formulaText.Substring(24, formulaText.Length - 50);
                MatchRecord(containIndex);
            }
        }

        /// <summary>
        /// 根据公式内容匹配记录
        /// </summary>
        public void MatchRecord(string formulatext)
        {
            // Rebuilds the match list in place. Each record whose Content contains the text as a
            // substring is added, in record order. An empty text matches every record.
            LstMatchRecordItems.Clear();
            foreach (var re in LstRecordItems)
            {
                if (re.Content.Contains(formulatext))
                {
                    LstMatchRecordItems.Add(re);
                }
            }
            if (LstMatchRecordItems.Count > 0)
            {
                BlShowMatchRecord = true;
            }
            else
            {
                BlShowMatchRecord = false;
            }
        }


        #region 命令执行方法
        /// <summary>
        /// 保存输入的公式为记录
        /// </summary>
        private void SaveRecordExecuted()
        {
            // The record takes the current serialized formula and the view's foreground colour.
            FormulaElement element = new FormulaElement();
            element.Content = Owner.EditorContainer.Data.FormulaText;
            element.FormulaColor = Owner.EditorContainer.FormulaView.Context.Foreground;
            // A record whose Content exactly equals an existing one is dropped, and the file is
            // not written.
            var oldRecord = LstRecordItems.FirstOrDefault(i => i.Content == element.Content);
            if (oldRecord == null)
            {
                LstRecordItems.Add(element);
                SaveRecord();
            }
        }

        /// <summary>
        /// 将选定的值加载到公式编辑器中显示
        /// </summary>
        private void ImportFromRecordExecuted(object obj)
        {
            // Expects the parameter to be a FormulaElement. Its Content replaces the editor's
            // formula, and focus returns to the editor.
            FormulaElement element = obj as FormulaElement;
            Owner.EditorContainer.SetContent(element.Content, null);
            Owner.EditorContainer.Focus();
        }

        /// <summary>
        /// 删除选定的值
        /// </summary>
        private void DeleteRecordExecuted(object obj)
        {
            // The parameter's string form must parse as a Guid; otherwise the constructor throws
            // FormatException before anything is removed.
            Guid id = new Guid(obj.ToString());
            try
            {
                var removeItem = LstRecordItems.FirstOrDefault(i => i.ID == id);
                if (removeItem != null)
                {
                    // The record leaves both lists, and the match list's visibility then follows
                    // its new count.
                    LstRecordItems.Remove(removeItem);
                    LstMatchRecordItems.Remove(removeItem);
                    BlShowMatchRecord = LstMatchRecordItems.Count > 0;
                }
                // The file is rewritten even when no record had that ID.
                SaveRecord();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 将选定的符号添加到公式
        /// </summary>
        private void AddStrToFormulaExecuted(object obj)
        {
            // Hands the parameter's string form to the editor's InputSymbol.
            Owner.EditorContainer.InputSymbol(obj.ToString());
        }
        #endregion

        #region  记录存储，查询，读取
        /// <summary>
        /// 读取公式记录
        /// </summary>
        /// <returns></returns>
        public void LoadRecord()
        {
            // With no file the list stays as the constructor left it. FileShare.ReadWrite lets the
            // read proceed while another handle has the file open. The parsed JSON becomes a new
            // collection that replaces LstRecordItems and raises its change notification.
            if (File.Exists(savefilepath))
            {
                FileStream fs = new FileStream(savefilepath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                StreamReader dr = new StreamReader(fs);
                string jsonrecord = dr.ReadToEnd();
                fs.Close();
                ObservableCollection<FormulaElement> list = JsonHelper.ToObject<ObservableCollection<FormulaElement>>(jsonrecord);
                LstRecordItems = list;
            }
        }

        /// <summary>
        /// 保存公式记录
        /// </summary>
        public void SaveRecord()
        {
            // Serializes the whole list. FileMode.Create replaces any existing content, so the
            // file ends up holding exactly this list.
            var jsonrecord = JsonHelper.ToJson(LstRecordItems);
            FileStream fs = new FileStream(savefilepath, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite);
            StreamWriter dw = new StreamWriter(fs);
            dw.Write(jsonrecord);
            dw.Flush();
            dw.Close();
            fs.Close();
        }
        #endregion
    }
}
