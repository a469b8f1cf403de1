/*
 * Keeps the list of saved formulas and a subset matching the current text. The full list is loaded
 * on construction from a JSON file in the collection folder. Adding or deleting an item rewrites
 * that file. MatchHistory rebuilds the matching subset from the full list each time it is called.
 */
using Microsoft.Practices.Prism.ViewModel;
using TalmeRen.Cloud;
using TalmeRen.Entity.Cloud.Users;
using TalmeRen.FormulaEditor.Model;
using TalmeRen.FormulaEditor.Utility;
using TalmeRen.Utilities;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace TalmeRen.FormulaEditor.Bizlogic
{
    /// <summary>
    /// 历史记录管理
    /// </summary>
    public class HistoryRecordManager : NotificationObject
    {
        #region FIELD & PROPERTY

        /// <summary>
        /// LstHistoryItems holds the full saved list, and the auto-match list is rebuilt from it.
        /// </summary>
        private ObservableCollection<FormulaElement> lstHistoryItems;
        /// <summary>
        /// 公式历史记录集合
        /// </summary>
        public ObservableCollection<FormulaElement> LstHistoryItems
        {
            get { return lstHistoryItems; }
            set
            {
                lstHistoryItems = value;
                this.RaisePropertyChanged("LstHistoryItems");
            }
        }
        private ObservableCollection<FormulaElement> lstAutoMatchHistoryItems;
        /// <summary>
        /// 自动联想匹配公式
        /// </summary>
        public ObservableCollection<FormulaElement> LstAutoMatchHistoryItems
        {
            get { return lstAutoMatchHistoryItems; }
            set
            {
                lstAutoMatchHistoryItems = value;
                this.RaisePropertyChanged("LstAutoMatchHistoryItems");
            }
        }

        /// <summary>
        /// 历史公式文件储存路径
        /// </summary>
        private string savefilepath
        {
            get
            {
                // The file name is "formulahistory" plus the user's ID. A null ID appends nothing,
                // and an exception from the lookup is discarded, so both cases share the plain
                // name.
                var filename = "formulahistory";
                var userid = string.Empty;
                try
                {
                    userid = CloudCenter.Instance.SwUserInfo?.IntId?.ToString();
                    filename += userid;
                }
                catch (Exception)
                {

                }
                filename = System.IO.Path.Combine(Entity.GlobalVariables.SWAppPath.MyCollection, filename);
                return filename;
            }
        }

        #endregion

        #region Instance construction

        public HistoryRecordManager()
        {
            LstHistoryItems = new ObservableCollection<FormulaElement>();
            // The field is assigned directly, so no change notification is raised for it.
            lstAutoMatchHistoryItems = new ObservableCollection<FormulaElement>();
            Load();
        }

        #endregion

        #region Common Method

        /// <summary>
        /// 加载历史记录
        /// </summary>
        public void Load()
        {
            // Nothing is loaded when the file is absent. FileShare.ReadWrite lets the read proceed
            // while another handle has the file open.
            if (System.IO.File.Exists(savefilepath))
            {
                System.IO.FileStream fs = new System.IO.FileStream(savefilepath, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite);
                System.IO.StreamReader str = new System.IO.StreamReader(fs);
                var json = str.ReadToEnd();
                fs.Close();
                // The whole collection is replaced, so the setter raises notification for the new
                // instance.
                var lstitems = JsonHelper.ToObject<ObservableCollection<FormulaElement>>(json) ;
                LstHistoryItems = lstitems;
            }
        }
        /// <summary>
        /// 储存公式的历史记录
        /// </summary>
        public void SaveHistory()
        {
            var lst = LstHistoryItems;
            var json = JsonHelper.ToJson(lst);
            System.IO.FileStream file=null;
            System.IO.StreamWriter fileWriter=null;
            try
            {
                // FileMode.Create truncates the file. The JSON is written in finally, so it is
                // written only when both the stream and the writer opened; a failed open returns
                // without writing.
                file = new System.IO.FileStream(savefilepath, System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite, System.IO.FileShare.ReadWrite);
                fileWriter = new System.IO.StreamWriter(file);
            }
            catch (Exception)
            {
                return;
            }
            finally
            {
                fileWriter?.Write(json);
                fileWriter?.Flush();
                fileWriter?.Close();
                file?.Close();
            }
        }

        /// <summary>
        /// 把公式元素加入到历史记录
        /// </summary>
        /// <param name="element"></param>
        public void AddItem(FormulaElement element)
        {
            // Duplicates are detected by Content alone; a repeated formula is neither added nor
            // saved.
            var src = LstHistoryItems.FirstOrDefault(i => i.Content == element.Content);
            if (src == null)
            {
                LstHistoryItems.Add(element);
                SaveHistory();
            }
        }
        /// <summary>
        /// 根据ID删除一条历史记录
        /// </summary>
        /// <param name="id"></param>
        public void DeleteItemByID(Guid id)
        {
            try
            {
                // The file is rewritten even when no item has the ID. Any exception is rethrown.
                var src = LstHistoryItems.FirstOrDefault(i => i.ID == id);
                if (src != null)
                {
                    LstHistoryItems.Remove(src);
                }
                this.SaveHistory();
            }
            catch (Exception)
            {

                throw;
            }
        }

        /// <summary>
        /// 在历史记录中匹配公式
        /// </summary>
        /// <param name="formulatext"></param>
        public void MatchHistory(string formulatext)
        {
            // Matches are kept in history order. An empty formulatext matches every item, because
            // Contains("") is true.
            LstAutoMatchHistoryItems.Clear();
            foreach (var item in LstHistoryItems)
            {
                if (item.Content.Contains(formulatext))
                {
                    LstAutoMatchHistoryItems.Add(item);
                }
            }
        }

        #endregion
    }
}
