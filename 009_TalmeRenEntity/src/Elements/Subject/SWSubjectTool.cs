/*
 * An element tagged with the SubjectTool type that carries picture data as a string; setting
 * PicData raises a change notification.
 */
using Newtonsoft.Json;
using TalmeRen.Enumerates;

namespace TalmeRen.Entity.Elements.Subject
{
    /// <summary>
    /// 教学工具类
    /// </summary>
    public class SWSubjectTool : SWElement
    {
        private string _picData;
        public string PicData
        {
            get { return this._picData; }
            set
            {
                this._picData = value;
                this.RaisePropertyChanged("PicData");
            }
        }

        public SWSubjectTool()
            : base()
        {
            this.SwElementType = SWElementType.SubjectTool;
            this.StrTypeName = "科目图形";
        }

        public override SWElement Clone(bool newID = true)
        {
            // The only field this class adds is a string, so it needs no separate copy beyond
            // MemberwiseClone.
            var result = this.MemberwiseClone() as SWSubjectTool;
            result.SetANewID(newID);
            return result;
        }
    }
}
