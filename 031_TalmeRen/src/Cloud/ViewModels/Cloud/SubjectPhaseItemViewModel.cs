/*
 * Carries one subject-and-phase record from the cloud service, together with an equality comparer
 * for it. Newtonsoft.Json fills the properties by their JsonProperty keys and reads the two times
 * as nullable DateTime values; each setter then raises PropertyChanged through Prism's
 * NotificationObject. PhaseSubjectName joins the subject and phase names for display, and both
 * name setters raise its notice so it stays current. SubjectPhaseItemViewModelCompareEquals
 * matches records by StrId.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Microsoft.Practices.Prism.ViewModel;

namespace TalmeRen.Cloud.ViewModels.Cloud
{
    public class SubjectPhaseItemViewModel : NotificationObject
    {
        private string strid;
        /// <summary>
        /// 学科ID
        /// </summary>
        [JsonProperty(PropertyName = "id")]
        public string StrId
        {
            get { return strid; }
            set
            {
                strid = value;
                this.RaisePropertyChanged(() => this.StrId);
            }
        }

        private string strsubjectCode;
        /// <summary>
        /// 学科编码
        /// </summary>
        [JsonProperty(PropertyName = "subjectCode")]
        public string StrSubjectCode
        {
            get { return strsubjectCode; }
            set
            {
                strsubjectCode = value;
                this.RaisePropertyChanged(() => this.StrSubjectCode);
            }
        }
            
        private string strsubjectName;
        /// <summary>
        /// 学科名称
        /// </summary>
        [JsonProperty(PropertyName = "subjectName")]
        public string StrSubjectName
        {
            get { return strsubjectName; }
            set
            {
                strsubjectName = value;
                this.RaisePropertyChanged(() => this.StrSubjectName);
                // PhaseSubjectName has no setter or field, so without this extra notice a view
                // showing it would keep the old subject name.
                this.RaisePropertyChanged(() => this.PhaseSubjectName);
            }
        }

        /// <summary>
        ///阶段和学科名称
        /// </summary>
        public string PhaseSubjectName
        {
            // The names are joined with no separator, subject first: "Math" and "Grade 1" give
            // "MathGrade 1". string.Format renders a null argument as empty text, so a missing
            // phase name yields just the subject name.
            get { return string.Format("{0}{1}", this.StrSubjectName, this.StrPhaseName); }
        }

        private string strsubjectOrder;
        /// <summary>
        /// 学科顺序号
        /// </summary>
        [JsonProperty(PropertyName = "subjectOrder")]
        public string StrSubjectOrder
        {
            get { return strsubjectOrder; }
            set
            {
                strsubjectOrder = value;
                this.RaisePropertyChanged(() => this.StrSubjectOrder);
            }
        }

        private string strphaseId;
        /// <summary>
        /// 学龄ID
        /// </summary>
        [JsonProperty(PropertyName = "phaseId")]
        public string StrPhaseId
        {
            get { return strphaseId; }
            set
            {
                strphaseId = value;
                this.RaisePropertyChanged(() => this.StrPhaseId);
            }
        }

        private string strphaseCode;
        /// <summary>
        /// 学龄编码
        /// </summary>
        [JsonProperty(PropertyName = "phaseCode")]
        public string StrPhaseCode
        {
            get { return strphaseCode; }
            set
            {
                strphaseCode = value;
                this.RaisePropertyChanged(() => this.StrPhaseCode);
            }
        }

        private string strphaseName;
        /// <summary>
        /// 学龄名称
        /// </summary>
        [JsonProperty(PropertyName = "phaseName")]
        public string StrPhaseName
        {
            get { return strphaseName; }
            set
            {
                strphaseName = value;
                this.RaisePropertyChanged(() => this.StrPhaseName);
                // Raised for the same reason as in StrSubjectName: the combined name depends on
                // this field too.
                this.RaisePropertyChanged(() => this.PhaseSubjectName);
            }
        }

        /// <summary>
        /// Unlike the string times in the Lab view models, a null or absent JSON value leaves this
        /// null rather than setting a default date.
        /// </summary>
        private DateTime? createTime;
        /// <summary>
        /// 创建时间
        /// </summary>
        [JsonProperty(PropertyName = "createTime")]
        public DateTime? CreateTime
        {
            get { return createTime; }
            set
            {
                createTime = value;
                this.RaisePropertyChanged(() => this.CreateTime);
            }
        }

        private DateTime? updateTime;
        /// <summary>
        /// 更新时间
        /// </summary>
        [JsonProperty(PropertyName = "updateTime")]
        public DateTime? UpdateTime
        {
            get { return updateTime; }
            set
            {
                updateTime = value;
                this.RaisePropertyChanged(() => this.UpdateTime);
            }
        }
    }


    /// <summary>
    /// Records are equal when their StrId strings match exactly, whatever the other fields hold;
    /// both arguments must be non-null.
    /// </summary>
    public class SubjectPhaseItemViewModelCompareEquals : IEqualityComparer<SubjectPhaseItemViewModel>
    {
        public bool Equals(SubjectPhaseItemViewModel x, SubjectPhaseItemViewModel y)
        {
            return x.StrId == y.StrId;
        }

        /// <summary>
        /// Numeric ids hash to their value, so "7" hashes to 7. Null, non-numeric or out-of-range
        /// ids fail TryParse and all hash to 0, which still agrees with Equals because equal
        /// strings parse alike.
        /// </summary>
        public int GetHashCode(SubjectPhaseItemViewModel obj)
        {
            var value = 0;
            int.TryParse(obj.StrId, out value);
            return value;
        }
    }
}
