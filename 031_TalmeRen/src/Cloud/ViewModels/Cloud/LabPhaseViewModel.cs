/*
 * Carries one phase record from the cloud service, together with an equality comparer for it.
 * Newtonsoft.Json fills the properties by their JsonProperty keys, and each setter stores the
 * value and then raises PropertyChanged through Prism's NotificationObject.
 * LabPhaseViewModelCompareEquals treats two records as the same when their Id strings match, so
 * LINQ Distinct or a HashSet given this comparer can collapse duplicates.
 */
using System.Collections.Generic;
using Microsoft.Practices.Prism.ViewModel;
using Newtonsoft.Json;

namespace TalmeRen.Cloud.ViewModels.Cloud
{
    public class LabPhaseViewModel : NotificationObject
    {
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
            set
            {
                phaseName = value; 
                RaisePropertyChanged(() => PhaseName);
            }
        }

        /// <summary>
        /// The order value is kept as text, so sorting on it directly compares strings and puts
        /// "10" before "2".
        /// </summary>
        private string phaseOrder;
        [JsonProperty(PropertyName = "phaseOrder")]
        public string PhaseOrder
        {
            get { return phaseOrder; }
            set
            {
                phaseOrder = value; 
                RaisePropertyChanged(() => PhaseOrder);
            }
        }

        private string createTime;
        [JsonProperty(PropertyName = "createTime")]
        public string CreateTime
        {
            get { return createTime; }
            set
            {
                createTime = value; 
                RaisePropertyChanged(() => CreateTime);
            }
        }

        private string updateTime;
        [JsonProperty(PropertyName = "updateTime")]
        public string UpdateTime
        {
            get { return updateTime; }
            set
            {
                updateTime = value; 
                RaisePropertyChanged(() => UpdateTime);
            }
        }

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

        /// <summary>
        /// Keywords and the value and param slots are passed through as strings; this class gives
        /// them no meaning.
        /// </summary>
        private string value1;
        [JsonProperty(PropertyName = "value1")]
        public string Value1
        {
            get { return value1; }
            set { value1 = value;
                RaisePropertyChanged(() => Value1);
            }
        }

        private string value2;
        [JsonProperty(PropertyName = "value2")]
        public string Value2
        {
            get { return value2; }
            set { value2 = value;
                RaisePropertyChanged(() => Value2);
            }
        }

        private string value3;
        [JsonProperty(PropertyName = "value3")]
        public string Value3
        {
            get { return value3; }
            set { value3 = value;
                RaisePropertyChanged(() => Value3);
            }
        }

        private string param1;
        [JsonProperty(PropertyName = "param1")]
        public string Param1
        {
            get { return param1; }
            set { param1 = value;
                RaisePropertyChanged(() => Param1);
            }
        }

        private string param2;
        [JsonProperty(PropertyName = "param2")]
        public string Param2
        {
            get { return param2; }
            set { param2 = value;
                RaisePropertyChanged(() => Param2);
            }
        }

        private string param3;
        [JsonProperty(PropertyName = "param3")]
        public string Param3
        {
            get { return param3; }
            set { param3 = value;
                RaisePropertyChanged(() => Param3);
            }
        }
    }

    /// <summary>
    /// Compares by Id alone and ignores every other field, so two records with the same Id but
    /// different names count as equal.
    /// </summary>
    public class LabPhaseViewModelCompareEquals : IEqualityComparer<LabPhaseViewModel>
    {
        /// <summary>
        /// Both arguments must be non-null, since Id is read from each without a check; the
        /// comparison is the ordinal, case-sensitive string equality of ==.
        /// </summary>
        public bool Equals(LabPhaseViewModel x, LabPhaseViewModel y)
        {
            return x.Id == y.Id;
        }

        /// <summary>
        /// Equal Ids always give equal hashes because the same string parses to the same number. An
        /// Id of "12" hashes to 12. A null, non-numeric or out-of-range Id such as "abc" or
        /// "3000000000" fails TryParse and hashes to 0, so such records share one bucket, but
        /// Equals still tells them apart.
        /// </summary>
        public int GetHashCode(LabPhaseViewModel obj)
        {
            var value = 0;
            int.TryParse(obj.Id, out value);
            return value;
        }
    }
}
