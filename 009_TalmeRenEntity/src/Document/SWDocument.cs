/*
 * Holds the state of one document: identifiers, title and author, grade and subject ids, version,
 * timestamps as text, save flags and local file paths. Only StrTitle, StrUpdateTime and IsSaved
 * raise change notifications, so bound views refresh on those three and not on the rest. Members
 * marked JsonIgnore (the file code, the local path, the local-save flag and the picture and PDF
 * paths) stay out of Newtonsoft JSON, while the two suffixed file codes and the other properties
 * are written. InitDocument turns a new instance into a blank document and creates its folder on
 * disk.
 */
using Microsoft.Practices.Prism.ViewModel;
using Newtonsoft.Json;
using TalmeRen.Entity.GlobalVariables;
using TalmeRen.Utilities;
using System;

namespace TalmeRen.Entity.Document
{
    /// <summary>
    /// 文档实体
    /// </summary>
    public class SWDocument : NotificationObject
    {
        private string strID;

        /// <summary>
        /// Plain get and set with no notification; InitDocument resets it to an empty string.
        /// </summary>
        public string StrID
        {
            get { return strID; }
            set { strID = value; }
        }

        private string strFileCode;
        /// <summary>
        /// 文档课件编码
        /// </summary>
        [JsonIgnore()]
        public string StrFileCode
        {
            get { return strFileCode; }
            set { strFileCode = value; }
        }

        public string StrFileCode_brasator_cloud_sys { get; set; }

        public string StrFileCode_brasator_cloud_image { get; set; }

        private Guid documentID;
        /// <summary>
        /// 本地保存的课文档件编码，用于检测是否是新建立
        /// </summary>
        public Guid DocumentID
        {
            get { return documentID; }
            set { documentID = value; }
        }

        private Guid strfolderName;

        /// <summary>
        /// Despite its name it holds a Guid; InitDocument passes it to SWAppPath.GetDocumentRoot to
        /// name the document's directory.
        /// </summary>
        public Guid StrFolderName
        {
            get { return strfolderName; }
            set { strfolderName = value; }
        }

        private string strTitle;

        public string StrTitle
        {
            get { return strTitle; }
            set { strTitle = value; RaisePropertyChanged("StrTitle"); }
        }

        private string strAuthor;
        public string StrAuthor
        {
            get { return strAuthor; }
            set { strAuthor = value; }
        }

        private int intGradeID;
        public int IntGradeID
        {
            get { return intGradeID; }
            set { intGradeID = value; }
        }

        private int intSubjectID;
        public int IntSubjectID
        {
            get { return intSubjectID; }
            set { intSubjectID = value; }
        }


        private double dblVerson;
        /// <summary>
        /// InitDocument resets the version to 0.
        /// </summary>
        public double DblVerson
        {
            get { return dblVerson; }
            set { dblVerson = value; }
        }

        /// <summary>
        /// Creation and update times are kept as strings and start empty after InitDocument;
        /// StrUpdateTime notifies on change, StrCreateTime does not.
        /// </summary>
        private string strCreateTime;
        public string StrCreateTime
        {
            get { return strCreateTime; }
            set { strCreateTime = value; }
        }

        private string strUpdateTime;
        public string StrUpdateTime
        {
            get { return strUpdateTime; }
            set { strUpdateTime = value; RaisePropertyChanged("StrUpdateTime"); }
        }

        private bool _isSaved;

        /// <summary>
        /// 是否达保存条件
        /// </summary>
        public bool IsSaved
        {
            get { return _isSaved; }
            // The expression form names the property through the compiler, so a rename keeps the
            // notification in step.
            set { _isSaved = value; RaisePropertyChanged(() => IsSaved); }
        }

        /// <summary>
        /// 本地路径
        /// </summary>
        private string documentPath;
        [JsonIgnore()]
        public string DocumentPath
        {
            get { return documentPath; }
            set { documentPath = value; }
        }


        /// <summary>
        /// Starts false and InitDocument sets it false again; JsonIgnore keeps it out of serialized
        /// data.
        /// </summary>
        private bool isSavedLocally = false;
        /// <summary>
        /// 是否已経保存到本地
        /// </summary>
        [JsonIgnore()]
        public bool IsSavedLocally
        {
            get { return isSavedLocally; }
            set { isSavedLocally = value; }
        }

        private string documentPicPath;
        [JsonIgnore()]
        public string StrDocumentPicPath
        {
            get { return documentPicPath; }
            set { documentPicPath = value; }
        }

        private string documentPDFPath;

        [JsonIgnore()]
        public string StrDocumentPDFPath
        {
            get { return documentPDFPath; }
            set { documentPDFPath = value; }
        }

        /// <summary>
        /// Every call draws new Guids for DocumentID and StrFolderName, so calling it on a loaded
        /// document gives it a new identity and a new folder rather than clearing the old one.
        /// IsSaved ends true and IsSavedLocally false.
        /// </summary>
        public void InitDocument()
        {
            DblVerson = 0;
            DocumentID = Guid.NewGuid();
            DocumentPath = string.Empty;
            IsSavedLocally = false;
            IntGradeID = 0;
            StrID = string.Empty;
            StrFileCode = string.Empty;
            IntSubjectID = 0;
            StrAuthor = "TALMEREN";
            StrCreateTime = string.Empty;
            StrFolderName = Guid.NewGuid();
            // The default title is taken from TimeHelper.Instance.ThemeTitleName.
            StrTitle = TimeHelper.Instance.ThemeTitleName;
            StrUpdateTime = string.Empty;
            IsSaved = true;

            // Runs last because the path is built from StrFolderName, which must already hold the
            // new Guid; moved earlier, it would create the folder of the previous value.
            IOHelper.Instance.CreateDir(SWAppPath.GetDocumentRoot(StrFolderName));
        }
    }
}
