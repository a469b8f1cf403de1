using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using TalmeRen.Entity.ToolBar;
using TalmeRen.Utilities;

namespace TalmeRen.ViewModels
{
    /// <summary>
    /// 学科工具条（UcSubjectBottomTool）的视图模型
    /// </summary>
    public class UcTeachingSubjectToolViewModel : NotificationObject
    {
        /// <summary>
        /// 用户添加的快捷方式在独立存储中的键，与 UcSubjectBottomTool.CustomSubjectToolKey 相同
        /// </summary>
        private const string CustomSubjectToolKey = "CustomTeachingToolBar";

        public UcTeachingSubjectToolViewModel()
        {
            DeleteTeachingToolBarItemCommand = new DelegateCommand<object>(DeleteTeachingToolBarItemExecuted);
        }

        private double dblWid;

        public double DblWid
        {
            get { return dblWid; }
            set { dblWid = value; RaisePropertyChanged("DblWid"); }
        }

        private string btnPicContent;

        /// <summary>
        /// 图形按钮的文字（"图形"，化学为"仪器"）
        /// </summary>
        public string BtnPicContent
        {
            get { return btnPicContent; }
            set { btnPicContent = value; RaisePropertyChanged("BtnPicContent"); }
        }

        private ObservableCollection<TeachingToolBar> lstCommon;

        /// <summary>
        /// 通用、云资源工具
        /// </summary>
        public ObservableCollection<TeachingToolBar> LstCommon
        {
            get { return lstCommon; }
            set { lstCommon = value; RaisePropertyChanged("LstCommon"); }
        }

        private ObservableCollection<TeachingToolBar> lstSubjectTool;

        /// <summary>
        /// 当前学科的工具，末尾是添加按钮
        /// </summary>
        public ObservableCollection<TeachingToolBar> LstSubjectTool
        {
            get { return lstSubjectTool; }
            set { lstSubjectTool = value; RaisePropertyChanged("LstSubjectTool"); }
        }

        private ObservableCollection<TeachingToolBarBase> lstSubjectToolChildren;

        /// <summary>
        /// 展开的学科工具的子工具
        /// </summary>
        public ObservableCollection<TeachingToolBarBase> LstSubjectToolChildren
        {
            get { return lstSubjectToolChildren; }
            set { lstSubjectToolChildren = value; RaisePropertyChanged("LstSubjectToolChildren"); }
        }

        private ObservableCollection<ToolBarPicGroup> lstPic;

        /// <summary>
        /// 当前学科的图形分组
        /// </summary>
        public ObservableCollection<ToolBarPicGroup> LstPic
        {
            get { return lstPic; }
            set { lstPic = value; RaisePropertyChanged("LstPic"); }
        }

        /// <summary>
        /// 删除用户添加的快捷方式（参数为该快捷方式的工具项）
        /// </summary>
        public DelegateCommand<object> DeleteTeachingToolBarItemCommand { get; set; }

        private void DeleteTeachingToolBarItemExecuted(object paramObj)
        {
            var tool = paramObj as TeachingToolBar;
            // Parameters that are not a TeachingToolBar are ignored.
            if (tool == null) return;

            // 与添加时的查重相同：路径与学科都相同（不区分大小写）的即为同一快捷方式
            Func<TeachingToolBar, bool> same = s => string.Equals(s.ObjParameter as string, tool.ObjParameter as string, StringComparison.CurrentCultureIgnoreCase)
                && string.Equals(s.StrSubjectName, tool.StrSubjectName, StringComparison.CurrentCultureIgnoreCase);

            // ToList copies the matches first, because removing from LstSubjectTool while Where
            // enumerates it would throw. Nothing is removed from the toolbar while the list is
            // null.
            LstSubjectTool?.Where(same).ToList().ForEach(p => LstSubjectTool.Remove(p));

            var lstCustom = new List<TeachingToolBar>();
            // Missing or unreadable stored data is treated as an empty list, so the toolbar item
            // is still removed and the store is rewritten.
            try
            {
                lstCustom.AddRange(IOHelper.Instance.GetIsolatedStorageFileByKey(CustomSubjectToolKey).ToObject<List<TeachingToolBar>>());
            }
            catch (Exception)
            {
            }
            lstCustom.RemoveAll(p => same(p));
            // Writes back the whole remaining list, replacing what was stored.
            IOHelper.Instance.SetIsolatedStorageFileByKey(CustomSubjectToolKey, JsonHelper.ToJson(lstCustom), FileMode.Truncate);
        }
    }
}
