/*
 * Carries one subject record from the cloud service for WPF binding. Newtonsoft.Json fills each
 * property from the JSON key named in its JsonProperty attribute, and each setter stores the value
 * and then raises PropertyChanged through Prism's NotificationObject so views refresh. Besides its
 * own fields, each subject repeats the ID, code and name of its phase, so a subject carries its
 * phase without a separate lookup. Every field, the times and the order included, stays as the
 * string the server sent.
 */
using Microsoft.Practices.Prism.ViewModel;
using Newtonsoft.Json;

namespace TalmeRen.Cloud.ViewModels.Cloud
{
    /// <summary>
    /// 实验室 数据
    /// </summary>
    public class LabSubjectViewModel:NotificationObject
    {
        /// <summary>
        /// The setters do not compare old and new values, so every assignment raises
        /// PropertyChanged, including one that leaves the value unchanged.
        /// </summary>
        private string id;
        [JsonProperty(PropertyName = "id")]
        public string Id
        {
            get { return id; }
            set
            {
                id = value;
                RaisePropertyChanged(() => Id);
            }
        }

        /// <summary>
        /// SubjectCode and SubjectName arrive as separate keys and are not derived from each other.
        /// </summary>
        private string subjectCode;
        [JsonProperty(PropertyName = "subjectCode")]
        public string SubjectCode
        {
            get { return subjectCode; }
            set { subjectCode = value;
                RaisePropertyChanged(() => SubjectCode);
            }
        }

        private string subjectName;
        [JsonProperty(PropertyName = "subjectName")]
        public string SubjectName
        {
            get { return subjectName; }
            set
            {
                subjectName = value; 
                RaisePropertyChanged(() => SubjectName);
            }
        }

        /// <summary>
        /// Order is kept as text; a numeric ordering needs the value parsed first, since string
        /// comparison ranks "10" before "2".
        /// </summary>
        private string subjectOrder;
        [JsonProperty(PropertyName = "subjectOrder")]
        public string SubjectOrder
        {
            get { return subjectOrder; }
            set
            {
                subjectOrder = value; 
                RaisePropertyChanged(() => SubjectOrder);
            }
        }

        /// <summary>
        /// PhaseId, PhaseCode and PhaseName are copied from each subject's JSON. Nothing here
        /// checks them against a LabPhaseViewModel with the same Id or updates them when that
        /// record changes.
        /// </summary>
        private string phaseId;
        [JsonProperty(PropertyName = "phaseId")]
        public string PhaseId
        {
            get { return phaseId; }
            set
            {
                phaseId = value;
                RaisePropertyChanged(() => PhaseId);
            }
        }

        private string phaseCode;
        [JsonProperty(PropertyName = "phaseCode")]
        public string PhaseCode
        {
            get { return phaseCode; }
            set { phaseCode = value;
                RaisePropertyChanged(() => PhaseCode);
            }
        }

        private string phaseName;
        [JsonProperty(PropertyName = "phaseName")]
        public string PhaseName
        {
            get { return phaseName; }
            set { phaseName = value;
                RaisePropertyChanged(() => PhaseName);
            }
        }

        /// <summary>
        /// Create and update times are not parsed; their format is whatever the server sends.
        /// </summary>
        private string createTime;
        [JsonProperty(PropertyName = "createTime")]
        public string CreateTime
        {
            get { return createTime; }
            set { createTime = value;
                RaisePropertyChanged(() => CreateTime);
            }
        }

        private string updateTime;
        [JsonProperty(PropertyName = "updateTime")]
        public string UpdateTime
        {
            get { return updateTime; }
            set { updateTime = value;
                RaisePropertyChanged(() => UpdateTime);
            }
        }

        /// <summary>
        /// Keywords and the value and param slots carry no meaning in this class; they are stored
        /// and notified like the other fields.
        /// </summary>
        private string keywords;
        [JsonProperty(PropertyName = "keywords")]
        public string Keywords
        {
            get { return keywords; }
            set
            {
                keywords = value; 
                RaisePropertyChanged(() => Keywords);
            }
        }

        private string value1;
        [JsonProperty(PropertyName = "value1")]
        public string Value1
        {
            get { return value1; }
            set
            {
                value1 = value; 
                RaisePropertyChanged(() => Value1);
            }
        }

        private string value2;
        [JsonProperty(PropertyName = "value2")]
        public string Value2
        {
            get { return value2; }
            set
            {
                value2 = value; 
                RaisePropertyChanged(() => Value2);
            }
        }

        private string value3;
        [JsonProperty(PropertyName = "value3")]
        public string Value3
        {
            get { return value3; }
            set
            {
                value3 = value; 
                RaisePropertyChanged(() => Value3);
            }
        }

        /// <summary>
        /// A null JSON value or a missing key leaves the field null, and readers must handle that.
        /// </summary>
        private string param1;
        [JsonProperty(PropertyName = "param1")]
        public string Param1
        {
            get { return param1; }
            set
            {
                param1 = value; 
                RaisePropertyChanged(() => Param1);
            }
        }

        private string param2;
        [JsonProperty(PropertyName = "param2")]
        public string Param2
        {
            get { return param2; }
            set
            {
                param2 = value; 
                RaisePropertyChanged(() => Param2);
            }
        }

        private string param3;
        [JsonProperty(PropertyName = "param3")]
        public string Param3
        {
            get { return param3; }
            set
            {
                param3 = value; 
                RaisePropertyChanged(() => Param3);
            }
        }
    }
}
