/*
 * Combines a user's profile data. SWUserDetailed carries region and school names from a server
 * response. SWUserInfo extends SWUserInfoBase with that detail object, a list of grade and
 * teaching assignments, and an e-book record. GradeNames and SubjectNames are recomputed on each
 * read from GradeInfoList, joining distinct values with a vertical bar.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using TalmeRen.Entity.Cloud.School;

namespace TalmeRen.Entity.Cloud.Users
{
    /// <summary>
    /// 用户详细信息类型
    /// </summary>
    public class SWUserDetailed : TalmeRen.Entity.Cloud.Results.SWResponseMessage
    {
        /// <summary>
        /// The region and school name setters raise no notification, so values changed after
        /// binding are not shown.
        /// </summary>
        private string strProvinceName;
        /// <summary>
        /// 获取或设置省市Name
        /// </summary>
        [JsonProperty(PropertyName = "provinceName")]
        public string StrProVinceName
        {
            get { return strProvinceName; }
            set { strProvinceName = value; }
        }

        private string strCityName;
        /// <summary>
        /// 获取或设置区县Name
        /// </summary>
        [JsonProperty(PropertyName = "cityName")]
        public string StrCityName
        {
            get { return strCityName; }
            set { strCityName = value; }
        }

        private string strAreaName;
        /// <summary>
        /// 获取或设置乡镇Name
        /// </summary>
        [JsonProperty(PropertyName = "areaName")]
        public string StrAreaName
        {
            get { return strAreaName; }
            set { strAreaName = value; }
        }

        private string strSchoolName;
        /// <summary>
        /// 获取或设置学校Name
        /// </summary>
        [JsonProperty(PropertyName = "schoolName")]
        public string StrSchoolName
        {
            get { return strSchoolName; }
            set { strSchoolName = value; }
        }
    }

    /// <summary>
    /// 用户详细信息
    /// </summary>
    public class SWUserInfo : SWUserInfoBase
    {
        private SWUserDetailed sWUserDetailed;

        /// <summary>
        /// Has no JsonProperty, so Json.NET matches it by the name SWUserDetailed. Its setter
        /// raises no notification.
        /// </summary>
        public SWUserDetailed SWUserDetailed
        {
            get { return sWUserDetailed; }
            set { sWUserDetailed = value; }
        }

        private List<SWGradeInfo> gradeInfoList;

        /// <summary>
        /// 教师，教学安排数据集合
        /// </summary>
        public List<SWGradeInfo> GradeInfoList
        {
            get { return gradeInfoList; }
            // Only GradeInfoList is announced. GradeNames and SubjectNames are derived from it but
            // get no notification of their own, so a view bound to them refreshes only if it
            // rereads them.
            set { gradeInfoList = value; RaisePropertyChanged("GradeInfoList"); }
        }

        /// <summary>
        /// 用户电子书
        /// </summary>
        public SWEBook userEBook;

        /// <summary>
        /// 用户电子书
        /// </summary>
        [JsonProperty(PropertyName = "userEbook")]
        public SWEBook UserEBook
        {
            get { return userEBook; }
            // Assigning the public userEBook field directly skips this notification.
            set { userEBook = value; RaisePropertyChanged("UserEBook"); }
        }


        /// <summary>
        /// 班级名称
        /// </summary>
        public string GradeNames
        {
            get 
            {
                string strReturnValue = string.Empty;
                // For example, grades named "A", "B", "A" give "A|B". A null or empty list gives
                // an empty string, and a null grade name joins as an empty segment.
                if (GradeInfoList != null && GradeInfoList.Count > 0)
                {
                    //去掉重复班级
                    strReturnValue = string.Join("|", GradeInfoList.Select(gradeInfo => gradeInfo.StrGradeName).Distinct());
                }
                else
                {
                    strReturnValue = string.Empty;
                }
                return strReturnValue;
            }
        }

        /// <summary>
        /// 用户教的学科名称
        /// </summary>
        public string SubjectNames
        {
            get
            {
                String strReturnValue = string.Empty;
                if (GradeInfoList != null && GradeInfoList.Count > 0)
                {
                    List<String> lstSubjectNames = new List<string>();
                    foreach (SWGradeInfo gradeItem in GradeInfoList)
                    {
                        // Grades whose TeachingInfo is null or empty add nothing. If no grade has
                        // teaching data, the result is an empty string even though the list itself
                        // is non-empty.
                        if (gradeItem.TeachingInfo != null && gradeItem.TeachingInfo.Count > 0)
                        {
                            lstSubjectNames.AddRange(gradeItem.TeachingInfo.Select(s => { return s.StrSubjectName; }));
                        }                        
                    }
                    // Distinct runs across all grades, so a subject taught in several grades
                    // appears once. Math and Chinese in one grade plus Math in another give
                    // "Math|Chinese".
                    strReturnValue =  string.Join("|", lstSubjectNames.Distinct());
                }
                else
                {
                   strReturnValue = string.Empty;
                }
                return strReturnValue;
            }
        }

    }
}
