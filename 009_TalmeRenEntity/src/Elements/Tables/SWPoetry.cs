/*
 * Classic-poem element whose properties mirror a JSON record. Each one maps through JsonProperty
 * to a camel-case key, so Json.NET can fill it directly from that shape. The setters only store
 * values and raise no notifications. LabelList goes through JsonConverterListStringConverter,
 * which reads and writes the list by handing it back to the same serializer.
 */
using System.Collections.Generic;

using Newtonsoft.Json;
using TalmeRen.Enumerates;

namespace TalmeRen.Entity.Elements.Tables
{
    public class SWPoetry : SWElement
    {
        private string poetryId;
        private string annotation;
        private string appreciation;
        private string audioFileName;
        private string authorId;
        private string authorName;
        private string contents;
        private string dynastyId;
        private string dynastyName;
        private string gradeName;
        private string groupId;
        private string groupName;
        private string isResource;
        /// <summary>
        /// labelList has no initializer, so it stays null until it is set or read from JSON.
        /// </summary>
        private List<string> labelList;
        private string labels;
        private string phaseId;
        private string phaseName;
        private string remark;
        private string title;
        private string translation;
        private string videoFileName;

        /// <summary>
        /// Only the type name and element type are set here; every poem field stays null until
        /// assigned or deserialized.
        /// </summary>
        public SWPoetry()
        {
            StrTypeName = "经典诗词";
            SwElementType = SWElementType.Poetry;
        }


        /// <summary>
        /// The JSON key is "id", not "poetryId", so a record that uses another key leaves PoetryId
        /// null.
        /// </summary>
        [JsonProperty("id")]
        public string PoetryId
        {
            get { return poetryId; }

            set { poetryId = value; }
        }

        [JsonProperty("annotation")]
        public string Annotation
        {
            get { return annotation; }

            set { annotation = value; }
        }

        [JsonProperty("appreciation")]
        public string Appreciation
        {
            get { return appreciation; }

            set { appreciation = value; }
        }

        [JsonProperty("audioFileName")]
        public string AudioFileName
        {
            get { return audioFileName; }

            set { audioFileName = value; }
        }

        [JsonProperty("authorId")]
        public string AuthorId
        {
            get { return authorId; }

            set { authorId = value; }
        }

        [JsonProperty("authorName")]
        public string AuthorName
        {
            get { return authorName; }

            set { authorName = value; }
        }

        [JsonProperty("contents")]
        public string Contents
        {
            get { return contents; }

            set { contents = value; }
        }

        [JsonProperty("dynastyId")]
        public string DynastyId
        {
            get { return dynastyId; }

            set { dynastyId = value; }
        }

        [JsonProperty("dynastyName")]
        public string DynastyName
        {
            get { return dynastyName; }

            set { dynastyName = value; }
        }

        [JsonProperty("gradeName")]
        public string GradeName
        {
            get { return gradeName; }

            set { gradeName = value; }
        }

        [JsonProperty("groupId")]
        public string GroupId
        {
            get { return groupId; }

            set { groupId = value; }
        }

        [JsonProperty("groupName")]
        public string GroupName
        {
            get { return groupName; }

            set { groupName = value; }
        }

        /// <summary>
        /// The value is kept as a string rather than parsed into a bool.
        /// </summary>
        [JsonProperty("isResource")]
        public string IsResource
        {
            get { return isResource; }

            set { isResource = value; }
        }

        /// <summary>
        /// A JSON null here produces a null list, not an empty one.
        /// </summary>
        [JsonProperty("labelList")]
        [JsonConverter(typeof(JsonConverterListStringConverter))]
         public List<string> LabelList
        {
            get { return labelList; }

            set { labelList = value; }
        }

        [JsonProperty("labels")]
        public string Labels
        {
            get { return labels; }

            set { labels = value; }
        }

        [JsonProperty("phaseId")]
        public string PhaseId
        {
            get { return phaseId; }

            set { phaseId = value; }
        }

        [JsonProperty("phaseName")]
        public string PhaseName
        {
            get { return phaseName; }

            set { phaseName = value; }
        }

        [JsonProperty("remark")]
        public string Remark
        {
            get { return remark; }

            set { remark = value; }
        }

        [JsonProperty("title")]
        public string Title
        {
            get { return title; }

            set { title = value; }
        }

        [JsonProperty("translation")]
        public string Translation
        {
            get { return translation; }

            set { translation = value; }
        }

        [JsonProperty("videoFileName")]
        public string VideoFileName
        {
            get { return videoFileName; }

            set { videoFileName = value; }
        }

        private string authorDetail;

        /// <summary>
        /// There is no JsonProperty attribute, so this is matched under its property name
        /// AuthorDetail.
        /// </summary>
        public string AuthorDetail
        {
            get { return authorDetail; }

            set { authorDetail = value; }
        }


    }


    /// <summary>
    /// JsonConverterListString
    /// </summary>
    public class JsonConverterListStringConverter : JsonConverter<List<string>>
    {
        /// <summary>
        /// existingValue and hasExistingValue are ignored, so a list already on the object is
        /// replaced rather than added to.
        /// </summary>
        public override List<string> ReadJson(JsonReader reader, System.Type objectType,
            List<string> existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // Handing the reader back to the serializer does not re-enter this converter, because
            // the converter is attached to LabelList by attribute rather than registered in the
            // serializer's Converters. Registering it there would route these calls back into it.
            return serializer.Deserialize<List<string>>(reader);
        }

        public override void WriteJson(JsonWriter writer, List<string> value, JsonSerializer serializer)
        {
            
            // A null list is written as JSON null.
            serializer.Serialize(writer, value);
        }
    }
}
