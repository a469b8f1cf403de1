/*
 * Backs a teacher profile view: a static factory copies contact details from the cloud service
 * into a new instance, and GetUsetDetailInfo then fills the subject, grade and title data, partly
 * on background tasks that hand results back through the WPF dispatcher. Every service call goes
 * through the CloudCenter singleton and passes the ticket of a user object. When the chosen
 * subject changes, UpdateCurrentSubjectByUserName stores it and rewrites the preparation and
 * teaching customized toolbars, replacing their subject buttons with those that match the new
 * subject. The two toolbar routines differ only in resource file, XML root name, output list and
 * slot limit.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Practices.Prism.ViewModel;
using System.Windows;
using System.Windows.Resources;
using TalmeRen.Utilities;
using TalmeRen.Entity.Cloud.School;
using TalmeRen.Entity.Cloud.Users;
using System.IO;
using System.Xml.Linq;
using TalmeRen.Entity.ToolBar;
using TalmeRen.Enumerates;

namespace TalmeRen.Cloud.ViewModels.Cloud
{
    /// <summary>
    /// Bindable properties raise change notifications by name, so the strings passed to
    /// RaisePropertyChanged must match the property names exactly, or the view will not refresh.
    /// </summary>
    public class UserInfoViewModel:NotificationObject
    {
        #region 个人信息属性

        /// <summary>
        /// 老师名称
        /// </summary>
        private string strTeacherName;

        /// <summary>
        /// 当前学科
        /// </summary>
        private string strcurrentSubjectName;

        /// <summary>
        /// 电话
        /// </summary>
        private string strPhone;

        /// <summary>
        /// 微信号
        /// </summary>
        private string strwechat;

        /// <summary>
        /// 邮箱
        /// </summary>
        private string stremail;

        /// <summary>
        /// 联系人手机
        /// </summary>
        private string strContactsPhone;

        /// <summary>
        /// 性别
        /// </summary>
        private string strSex;

        /// <summary>
        /// 科目列表
        /// </summary>
        private ObservableCollection<string> subjectNameList;

        /// <summary>
        /// 年级列表
        /// </summary>
        private ObservableCollection<SWGradeInfo> gradeInfoList;

        /// <summary>
        /// 用户称号列表
        /// </summary>
        private ObservableCollection<SWUserAssessment> userAssessmentList;

        /// <summary>
        /// 老师名称
        /// </summary>
        public string StrTeacherName
        {
            get
            {
                return strTeacherName;
            }
            set
            {
                strTeacherName = value;
                // No equality check is made, so every assignment raises the notification, even
                // when the value has not changed.
                RaisePropertyChanged("StrTeacherName");
            }
        }

        /// <summary>
        /// 当前学科
        /// </summary>
        public string StrCurrentSubjectName
        {
            get
            {
                return strcurrentSubjectName;
            }
            set
            {
                strcurrentSubjectName = value;
                RaisePropertyChanged("StrCurrentSubjectName");
            }
        }

        /// <summary>
        /// 电话
        /// </summary>
        public string StrPhone
        {
            get
            {
                return strPhone;
            }
            set
            {
                strPhone = value;
                RaisePropertyChanged("StrPhone");
            }
        }

        /// <summary>
        /// 微信号
        /// </summary>
        public string StrWechat
        {
            get
            {
                return strwechat;
            }
            set
            {
                strwechat = value;
                RaisePropertyChanged("StrWechat");
            }
        }

        /// <summary>
        /// 邮箱
        /// </summary>
        public string StrEmail
        {
            get
            {
                return stremail;
            }
            set
            {
                stremail = value;
                RaisePropertyChanged("StrEmail");
            }
        }

        /// <summary>
        /// 联系人手机
        /// </summary>
        public string StrContactsPhone
        {
            get
            {
                return strContactsPhone;
            }
            set
            {
                strContactsPhone = value;
                RaisePropertyChanged("StrContactsPhone");
            }
        }

        /// <summary>
        /// 性别
        /// </summary>
        public string StrSex
        {
            get
            {
                return strSex;
            }
            set
            {
                strSex = value;
                RaisePropertyChanged("StrSex");
            }
        }

        /// <summary>
        /// 科目列表
        /// </summary>
        public ObservableCollection<string> SubjectNameList
        {
            get
            {
                return subjectNameList;
            }
            set
            {
                subjectNameList = value;
                RaisePropertyChanged("SubjectNameList");
            }
        }

        /// <summary>
        /// 年级列表
        /// </summary>
        public ObservableCollection<SWGradeInfo> GradeInfoList
        {
            get
            {
                return gradeInfoList;
            }
            set
            {
                gradeInfoList = value;
                RaisePropertyChanged("GradeInfoList");
            }
        }

        /// <summary>
        /// 用户称号列表
        /// </summary>
        public ObservableCollection<SWUserAssessment> UserAssessmentList
        {
            get
            {
                return userAssessmentList;
            }
            set
            {
                userAssessmentList = value;
                RaisePropertyChanged("UserAssessmentList");
            }
        }
        #endregion

        #region 方法

        /// <summary>
        /// 从用户基本信息获取个人资料
        /// </summary>
        /// <param name="user"></param>
        /// <returns></returns>
        public static UserInfoViewModel GetFromUserBase(SWUserInfo user)
        {
            // Makes one service call using the ticket of the given user. The returned object's
            // fields are copied one by one, and the new instance is not filled with subjects,
            // grades or titles until GetUsetDetailInfo is called on it.
            var userInfo = CloudCenter.Instance.GetUserInfo(user.StrTicket);
            UserInfoViewModel viewmodel = new UserInfoViewModel();
            viewmodel.StrPhone = userInfo.StrPhone;
            viewmodel.StrTeacherName = userInfo.StrTeacherName;
            viewmodel.StrWechat = userInfo.StrWechat;
            viewmodel.StrEmail = userInfo.StrEmail;
            viewmodel.StrContactsPhone = userInfo.StrContactsPhone;
            // Maps the numeric sex code to a display label: 1 gives the male label and 0 gives the
            // female label. Any other value, such as 2 or -1, gives the unknown label.
            if (userInfo.IntSex == 1)
            {
                viewmodel.StrSex = "男";
            }
            else if (userInfo.IntSex == 0)
            {
                viewmodel.StrSex = "女";
            }
            else
            {
                viewmodel.StrSex = "未知";
            }
            return viewmodel;
        }

        /// <summary>
        /// 获取老师个性化详细信息
        /// </summary>
        public void GetUsetDetailInfo()
        {
            // The subject list is loaded synchronously on the calling thread, unlike the current
            // subject, grades and titles below.
            SubjectNameList = CloudCenter.Instance.GetAllSubject();
            string strCurSubjectName = CloudCenter.Instance.CurrentSubjectToolBar.StrSubjectName;
            // Uses the subject already stored on the current toolbar when there is one. Otherwise
            // the current subject is fetched in the background and set to the first entry of the
            // user's subject list. An empty list leaves StrCurrentSubjectName unchanged.
            if (!string.IsNullOrEmpty(strCurSubjectName))
            {
                StrCurrentSubjectName = strCurSubjectName;
            }
            else
            {
                TaskFactory factory = new TaskFactory();
                factory.StartNew(() =>
                {
                    var subjectList = CloudCenter.Instance.GetSubjectList(CloudCenter.Instance.SwUserInfo.StrTicket);
                    /*更新界面理解*/
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        if (subjectList.Count > 0)
                        {
                            StrCurrentSubjectName = subjectList[0].StrSubjectName;
                        }
                    }));
                });
            }
            /*获取年纪*/
            TaskFactory modeFactory = new TaskFactory();
            // The grade and title tasks start independently of each other and of the subject task.
            // Their results can arrive in any order, and this method returns before any of them
            // finishes.
            modeFactory.StartNew(() =>
            {
                List<SWGradeInfo> grade = new List<SWGradeInfo>();
                // Prefers the grade list already cached on the signed-in user and calls the
                // service only when that cache is null. Because the cached list is used directly,
                // the flag changes below also change the cached items.
                if (CloudCenter.Instance.SwUserInfo.GradeInfoList != null)
                {
                    grade = CloudCenter.Instance.SwUserInfo.GradeInfoList;
                }
                else
                {
                    grade = CloudCenter.Instance.GetGrade(CloudCenter.Instance.SwUserInfo.StrTicket);
                }

                if (grade != null)
                {
                    foreach (var item in grade)
                    {
                        var data = item.TeachingInfo;
                        // Turns off IsShowLine only on the last teaching entry of each grade. For
                        // example, with three entries, only index 2 is changed, so that entry is
                        // drawn without the trailing line the others keep.
                        if (data != null && data.Count > 0)
                        {
                            data[data.Count - 1].IsShowLine = false;
                        }
                    }
                }
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    /*更新界面理解*/
                    GradeInfoList = new ObservableCollection<SWGradeInfo>(grade ?? new List<SWGradeInfo>());
                }));
            });
            /*获取用户称号列表*/
            TaskFactory fetcher = new TaskFactory();
            fetcher.StartNew(() =>
            {
                var userassessmentList = CloudCenter.Instance.GetUserAssessmentList(CloudCenter.Instance.SwUserInfo.StrTicket);
                foreach (var item in userassessmentList)
                {
                    // Each title gets a local icon path from the service. When that path is null
                    // or empty, the error image packed in the resource assembly is used instead,
                    // so every item ends up with a usable image source.
                    item.StrAssessmentIconPath = CloudCenter.Instance.GetAssessmentLogoLocationPath(item);
                    if (string.IsNullOrEmpty(item.StrAssessmentIconPath))
                    {
                        item.StrAssessmentIconPath = @"pack://application:,,,/Brasator.Resource;component/Images/Cloud/theme_error.png";
                    }
                }
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    // The whole collection is replaced rather than filled item by item, so the
                    // view sees one property change once all icon paths are set.
                    UserAssessmentList = new ObservableCollection<SWUserAssessment>(userassessmentList);
                }));
            });
        }

        /// <summary>
        /// 备课或者授课工具条路径
        /// </summary>
        private string _prepareToolBarMainPath = "/Resources/ToolBar/PrepareToolBar.xml";
        /// <summary>
        /// Both toolbar paths are relative resource URIs read through
        /// Application.GetResourceStream. They name the built-in toolbar definitions that list
        /// every subject button.
        /// </summary>
        private string _teachingToolBarMainPath = "/Resources/ToolBar/TeachingToolBar.xml";

        /// <summary>
        /// 根据用户名换行当前学科
        /// </summary>
        public void UpdateCurrentSubjectByUserName()
        {
            /*授课与备课工具条*/
            CloudCenter.Instance.CurrentSubjectToolBar.StrSubjectName = strcurrentSubjectName;
            // The subject name is written to the shared toolbar object and saved before the two
            // toolbar routines run, and both routines read the same field through
            // StrCurrentSubjectName.
            CloudCenter.Instance.SaveCurrentSubject(strcurrentSubjectName);
            SavePrepareToolBySubject();
            SaveTeachingToolBySubject();
        }

        private void SavePrepareToolBySubject()
        {
            // Reads the built-in preparation toolbar. Only HeadTitle groups whose Title is the
            // subject label are kept, and each ToolBar inside them becomes an entry with its Id,
            // subject name and IsRadio flag.
            StreamResourceInfo sir = Application.GetResourceStream(new Uri(this._prepareToolBarMainPath, UriKind.Relative));
            List<PrepareToolBar> lstPrepareTool = new List<PrepareToolBar>();
            using (Stream stream = sir.Stream)
            {
                XDocument xDoc = XmlHelper.Instance.Load(stream);
                if (xDoc != null)
                {
                    foreach (var ele in XmlHelper.Instance.ReadXDocument(xDoc, "PrepareToolBar").Elements("HeadTitle"))
                    {
                        if (XmlHelper.Instance.XElementToString(ele, "Title") != "学科")
                        {
                            continue;
                        }
                        foreach (var item in ele.Elements("ToolBar"))
                        {
                            var control = new PrepareToolBar();
                            control.Id = XmlHelper.Instance.XElementToString(item, "Id").ToInt32();
                            control.StrSubjectName = XmlHelper.Instance.XElementToString(item, "StrSubjectName");
                            control.IsRadio = XmlHelper.Instance.XElementToString(item, "IsRadio").ToBool();
                            lstPrepareTool.Add(control);
                        }
                    }
                }
            }
            /*当前所有学科ID*/
            List<int> lstAllId = lstPrepareTool.Where(p => p.StrSubjectName != "").ToList().Select(p => p.Id).ToList();
            /*新学选择学科ID*/
            List<int> lstSelId = lstPrepareTool.Where(p => p.StrSubjectName == StrCurrentSubjectName && p.IsRadio == true).Select(p => p.Id).ToList();
            int count = 0;/*已选择学科*/
            // Loads the user's customized preparation toolbar from the XML string stored on the
            // current toolbar object. If LoadXml returns null, nothing is removed, added or saved,
            // and lstSelPrepareSubject keeps its earlier contents.
            XDocument xDocument = XmlHelper.Instance.LoadXml(CloudCenter.Instance.CurrentSubjectToolBar.StrPrepareTool);
            if (xDocument != null)
            {
                var data = XmlHelper.Instance.ReadXDocument(xDocument, "PrepareCustomizedToolBar").Elements("ToolBar").ToList();
                int total = data.Count;
                // When the customized toolbar has no ToolBar entries, the stored string is
                // cleared, reloaded and saved right away, and its entries are read again before
                // the subject swap goes on.
                if (total <= 0)
                {
                    /*获取默认个性化工具条*/
                    CloudCenter.Instance.CurrentSubjectToolBar.StrPrepareTool = "";
                    xDocument = XmlHelper.Instance.LoadXml(CloudCenter.Instance.CurrentSubjectToolBar.StrPrepareTool);
                    /*保存个性化工具条*/
                    CloudCenter.Instance.SavePrepareToolBar(xDocument);
                    /*重新读取工具*/
                    data = XmlHelper.Instance.ReadXDocument(xDocument, "PrepareCustomizedToolBar").Elements("ToolBar").ToList();
                    total = data.Count;
                }
                // data is a list copied by ToList, so calling Remove on an element detaches it
                // from the document without changing the indexes this loop walks. count ends as
                // the number of non-subject buttons that remain.
                for (int i = 0; i < total; i++)
                {
                    var item = data[i];
                    if (item != null)
                    {
                        if (lstAllId.Contains(XmlHelper.Instance.XElementToString(item, "Id").ToInt32()))
                        {
                            item.Remove();

                        }
                        else
                        {
                            count++;
                        }
                    }
                }
                var preXml = XmlHelper.Instance.ReadXDocument(xDocument, "PrepareCustomizedToolBar");
                lstSelPrepareSubject.Clear();
                // Adds at most two matching subject buttons, and never more than 6 minus count.
                // For example, with count 5 only lstSelId[0] is added. With count 3 and three
                // matches, indexes 0 and 1 are added. With count 6 or more, none are added.
                for (int i = 0; i < lstSelId.Count; i++)
                {
                    if (i >= (6 - count) || i > 1)
                    {
                        break;
                    }
                    lstSelPrepareSubject.Add(lstSelId[i]);
                    // New entries are appended as children of the first element that ReadXDocument
                    // returns for the customized root, each with an OrderIndex of "0". Their ids
                    // are also kept in lstSelPrepareSubject.
                    preXml.ElementAt(0).Add(new XElement("ToolBar",
                        new XAttribute("Id", lstSelId[i]),
                        new XAttribute("OrderIndex", "0")));
                }
                // The changed document is saved even when no subject button was added, so old
                // subject buttons are still removed for a subject with no match.
                CloudCenter.Instance.SavePrepareToolBar(xDocument);
            }
        }

        /// <summary>
        /// Ids of the subject buttons most recently added to the teaching toolbar. The list is
        /// cleared and refilled on each run of SaveTeachingToolBySubject that loads a document.
        /// </summary>
        public List<int> lstSelTeachingSubject = new List<int>();

        /// <summary>
        /// Ids of the subject buttons most recently added to the preparation toolbar. It is filled
        /// the same way by SavePrepareToolBySubject.
        /// </summary>
        public List<int> lstSelPrepareSubject = new List<int>();

        private void SaveTeachingToolBySubject()
        {
            // Works the same way as SavePrepareToolBySubject, but uses the teaching toolbar
            // resource, the TeachingCustomizedToolBar root, StrTeachingTool and a limit of 8 in
            // place of 6.
            StreamResourceInfo sir = Application.GetResourceStream(new Uri(this._teachingToolBarMainPath, UriKind.Relative));
            List<TeachingToolBar> lstTeachingTool = new List<TeachingToolBar>();
            using (Stream stream = sir.Stream)
            {
                XDocument xDoc = XmlHelper.Instance.Load(stream);
                if (xDoc != null)
                {
                    foreach (var ele in XmlHelper.Instance.ReadXDocument(xDoc, "TeachingToolBar").Elements("HeadTitle"))
                    {
                        if (XmlHelper.Instance.XElementToString(ele, "Title") != "学科")
                        {
                            continue;
                        }
                        foreach (var item in ele.Elements("ToolBar"))
                        {
                            var control = new TeachingToolBar();
                            control.Id = XmlHelper.Instance.XElementToString(item, "Id").ToInt32();
                            control.StrSubjectName = XmlHelper.Instance.XElementToString(item, "StrSubjectName");
                            control.IsRadio = XmlHelper.Instance.XElementToString(item, "IsRadio").ToBool();
                            lstTeachingTool.Add(control);
                        }
                    }
                }
            }
            /*当前所有学科ID*/
            List<int> lstAllId = lstTeachingTool.Where(p => p.StrSubjectName != "").ToList().Select(p => p.Id).ToList();
            /*新学选择学科ID*/
            List<int> lstSelId = lstTeachingTool.Where(p => p.StrSubjectName == StrCurrentSubjectName && p.IsRadio == true).Select(p => p.Id).ToList();
            int count = 0;/*已选择学科*/
            XDocument xDocument = XmlHelper.Instance.LoadXml(CloudCenter.Instance.CurrentSubjectToolBar.StrTeachingTool);
            if (xDocument != null)
            {
                var data = XmlHelper.Instance.ReadXDocument(xDocument, "TeachingCustomizedToolBar").Elements("ToolBar").ToList();
                int total = data.Count;
                // An empty customized teaching toolbar is cleared, reloaded and saved before any
                // subject buttons are swapped.
                if (total <= 0)
                {
                    /*获取默认个性化工具条*/
                    CloudCenter.Instance.CurrentSubjectToolBar.StrTeachingTool = "";
                    xDocument = XmlHelper.Instance.LoadXml(CloudCenter.Instance.CurrentSubjectToolBar.StrTeachingTool);
                    /*保存个性化工具条*/
                    CloudCenter.Instance.SaveTeachingToolBar(xDocument);
                    /*重新读取工具*/
                    data = XmlHelper.Instance.ReadXDocument(xDocument, "TeachingCustomizedToolBar").Elements("ToolBar").ToList();
                    total = data.Count;
                }
                // As in the preparation routine, the list copy lets Remove run during the loop,
                // and count keeps the non-subject buttons that remain.
                for (int i = 0; i < total; i++)
                {
                    var item = data[i];
                    if (item != null)
                    {
                        if (lstAllId.Contains(XmlHelper.Instance.XElementToString(item, "Id").ToInt32()))
                        {
                            item.Remove();

                        }
                        else
                        {
                            count++;
                        }
                    }
                }
                var preXml = XmlHelper.Instance.ReadXDocument(xDocument, "TeachingCustomizedToolBar");
                lstSelTeachingSubject.Clear();
                for (int i = 0; i < lstSelId.Count; i++)
                {
                    // The limit is still two added buttons at most, but the slot bound is 8 minus
                    // count. For example, with count 7 only one button is added, and with count 8
                    // none are added.
                    if (i >= (8 - count) || i > 1)
                    {
                        break;
                    }
                    lstSelTeachingSubject.Add(lstSelId[i]);
                    preXml.ElementAt(0).Add(new XElement("ToolBar",
                        new XAttribute("Id", lstSelId[i]),
                        new XAttribute("OrderIndex", "0")));
                }
                // Saves the teaching document after old subject buttons are removed and any
                // matching ones are added.
                CloudCenter.Instance.SaveTeachingToolBar(xDocument);
            }
        }
        #endregion
    }
}
