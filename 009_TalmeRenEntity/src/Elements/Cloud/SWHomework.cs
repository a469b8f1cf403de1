/*
 * Holds one homework entry: file and original-image paths and names, student and homework names,
 * the entry's number and the total count, and a thumbnail. Each setter stores its field and then
 * calls RaisePropertyChanged with the property's name. Setting StrOriginalPath also derives
 * StrOriginalName, which has no public setter. The constructor fixes the shadow settings and the
 * type name. SWOriginHomework is a separate plain holder with a homework name, a student name and
 * an array of paths.
 */
using TalmeRen.Utilities;
using System.Windows.Media.Imaging;
using Newtonsoft.Json;
using System.IO;
using System.Xml.Serialization;
using TalmeRen.Enumerates;

namespace TalmeRen.Entity.Elements.Cloud
{
    ///<summary>
    ///Homework class
    ///</summary>
    public class SWHomework : SWElement
    {
        #region Define variables

        //文件路径
        private string strPath;
        //原作业图路径
        private string strOriginalPath;

        //文件名称
        private string strFileName;
        //原作业图名称
        private string strOriginalName;

        //学生姓名
        private string strStudentName;


        //作业名
        private string strHomeworkName;

        //作业序号
        private int intHomeworkNum;
        //作业总数
        private int intTotalHomeworkNum;

        //底栏缩略图
        private BitmapSource imageSource;

        #endregion

        #region Create property
        //文件路径
        public string StrPath
        {
            get { return strPath; }
            set
            {
                strPath = value;
                RaisePropertyChanged("StrPath");

            }
        }

        //原图路径
        public string StrOriginalPath
        {
            get { return strOriginalPath; }
            set
            {
                strOriginalPath = value;
                // Path.GetFileName derives the name: "D:\hw\week3\page1.png" gives "page1.png", a
                // null path gives null, and a path ending in a separator gives an empty string.
                // The StrOriginalName notification is raised before the StrOriginalPath
                // notification.
                StrOriginalName = Path.GetFileName(strOriginalPath);

                RaisePropertyChanged("StrOriginalPath");

            }
        }

        //文件名称
        public string StrFileName
        {
            get { return strFileName; }
            set
            {
                strFileName = value;
                RaisePropertyChanged("StrFileName");

            }
        }

        //原图名称
        public string StrOriginalName
        {
            get { return strOriginalName; }
            // The setter is private, so within this class the name is only written by the
            // StrOriginalPath setter.
            private set
            {
                strOriginalName = value;

                RaisePropertyChanged("StrOriginalName");

            }
        }


        //学生姓名
        public string StrStudentName
        {
            get { return strStudentName; }
            set
            {
                strStudentName = value;

                RaisePropertyChanged("StrStudentName");

            }
        }

        //作业名
        public string StrHomeworkName
        {
            get { return strHomeworkName; }
            set
            {
                strHomeworkName = value;

                RaisePropertyChanged("StrHomeworkName");

            }
        }

        //作业序号
        public int IntHomeworkNum
        {
            get { return intHomeworkNum; }
            set
            {
                // The number is not compared with IntTotalHomeworkNum, so a value above the total
                // is stored as given.
                intHomeworkNum = value;

                RaisePropertyChanged("IntHomeworkNum");

            }
        }

        //作业总数
        public int IntTotalHomeworkNum
        {
            get { return intTotalHomeworkNum; }
            set
            {
                intTotalHomeworkNum = value;

                RaisePropertyChanged("IntTotalHomeworkNum");

            }
        }

        //底栏缩略图
        [JsonIgnore]
        public BitmapSource ImageSource
        {
            // JsonIgnore keeps the thumbnail out of Json.NET output, so after loading from JSON it
            // is null until it is set again.
            get { return imageSource; }
            set
            {
                imageSource = value;

                RaisePropertyChanged("ImageSource");

            }
        }

        #endregion

        #region Constructed method

        /// <summary>
        /// Initializes a new instance of the <see cref="SWHomework"/> class.
        /// </summary>
        public SWHomework()
        {

            // Every new homework gets these drop-shadow defaults: effect on, opacity 0.5, depth 2,
            // blur radius 15, direction 315 and black.
            this.BlHasEffect = true;
            this.DblShadowOpacity = 0.5;
            this.IntShadowDepth = 2;
            this.IntShadowBlurRadius = 15;
            this.IntShadowDirection = 315;
            this.StrShadowColor = "#000000";
            StrTypeName = "作业";
        }

        #endregion

        /// <summary>
        /// Clone SWHomework object
        /// </summary>
        /// <param name="newID">是否需要新ID</param>
        /// <returns>return new homework object</returns>
        public override SWElement Clone(bool newID = true)
        {
            // A memberwise copy is enough for the string and int fields, but the copy shares the
            // source's thumbnail reference. The copy then receives the newID flag through
            // SetANewID.
            var result = MemberwiseClone() as SWHomework;
            result.SetANewID(newID);
            return result;

        }


    }



    ///<summary>
    ///OriginHomework Class
    ///</summary>
    public class SWOriginHomework
    {
        //作业名
        public string HomeworkName { get; set; }

        //学生名
        public string StudentName { get; set; }

        //作业路径
        public string[] HomeworkPaths { get; set; }
    }
}
