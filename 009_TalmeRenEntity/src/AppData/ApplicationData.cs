/*
 * Holds one program's record: its name, key and path, whether it was opened through login, how
 * many times it has been opened, and its last open and close times and run duration. Every
 * property is a plain get/set over a private field, with no validation or change notification.
 * Whatever writes the record must keep the values consistent.
 */
namespace TalmeRen.Entity.AppData
{
    public class ApplicationData
    {
        /// <summary>
        /// Returns the stored field as is, with no trimming or null check, so a record that never
        /// set it reads null.
        /// </summary>
        public string ProgramName
        {
            get
            {
                return programName;
            }
            set
            {
                this.programName = value;
            }
        }

        public string ProgramKey
        {
            get
            {
                return programKey;
            }
            set
            {
                this.programKey = value;
            }
        }

        public string ProgramPath
        {
            get
            {
                return programPath;
            }
            set
            {
                this.programPath = value;
            }
        }

        /// <summary>
        /// Backed by a bool field, so a record that never sets it reads false.
        /// </summary>
        public bool UsedLogin
        {
            get
            {
                return this.usedLogin;
            }
            set
            {
                this.usedLogin = value;
            }
        }

        /// <summary>
        /// Backed by an int field that starts at 0. Nothing here increments it, so each open must
        /// be counted by the caller writing the new value.
        /// </summary>
        public int ProgramOpenCount
        {
            get
            {
                return this.programOpenCount;
            }
            set
            {
                this.programOpenCount = value;
            }
        }

        /// <summary>
        /// Open time, close time and run duration are kept as strings. No date parsing or
        /// formatting happens in this class, so comparing them means parsing them first.
        /// </summary>
        public string ProgramLastOpenTime
        {
            get
            {
                return this.programLastOpenTime;
            }
            set
            {
                this.programLastOpenTime = value;
            }
        }

        public string ProgramLastCloseTime
        {
            get
            {
                return this.programLastCloseTime;
            }
            set
            {
                this.programLastCloseTime = value;
            }
        }

        public string ProgramRunDuration
        {
            get
            {
                return this.programRunDuration;
            }
            set
            {
                this.programRunDuration = value;
            }
        }


        /// <summary>
        /// 程序名称
        /// </summary>
        private string programName;
        /// <summary>
        /// 程序Key
        /// </summary>
        private string programKey;
        /// <summary>
        /// 程序路径
        /// </summary>
        private string programPath;
        /// <summary>
        /// 是否通过登录打开的程序
        /// </summary>
        private bool usedLogin;

        /// <summary>
        /// 程序打开次数
        /// </summary>
        private int programOpenCount;
        /// <summary>
        /// 程序上次打开时间
        /// </summary>
        private string programLastOpenTime;

        /// <summary>
        /// 程序上次关闭时间
        /// </summary>
        private string programLastCloseTime;
        /// <summary>
        /// 程序运行时间
        /// </summary>
        private string programRunDuration;
    }
}
