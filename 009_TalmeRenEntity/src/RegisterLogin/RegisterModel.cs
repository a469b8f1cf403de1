/*
 * Registration form state on top of RegisterLoginBase: confirm password, phone, a wait-time text
 * shown after success, the chosen school or a request to create one, the registration process type
 * and an open-region flag. Choosing a school index or switching to create-school mode clears the
 * previously chosen school name, and the success title depends on create-school mode. ClearData is
 * virtual and returns the fields most forms touch to their start values.
 */
namespace TalmeRen.Entity.RegisterLogin
{
    public class RegisterModel : RegisterLoginBase
    {
        /// <summary>
        /// 初始化
        /// </summary>
        public RegisterModel()
        {
        }

        ///// 确认密码
        private string strConfirmPassword = string.Empty;

        public string StrConfirmPassword
        {
            get { return strConfirmPassword; }
            set { strConfirmPassword = value; RaisePropertyChanged("StrConfirmPassword"); }
        }

        ///// 手机
        private string strPhone = string.Empty;

        public string StrPhone
        {
            get { return strPhone; }
            set { strPhone = value; RaisePropertyChanged("StrPhone"); }
        }

        /// <summary>
        /// Despite the int prefix this holds a string, starting empty.
        /// </summary>
        private string intRegisterSuccessWaitTime = string.Empty;

        /// <summary>
        /// 成功后等待时间
        /// </summary>
        public string IntRegisterSuccessWaitTime
        {
            get { return intRegisterSuccessWaitTime; }
            set { intRegisterSuccessWaitTime = value; RaisePropertyChanged("IntRegisterSuccessWaitTime"); }
        }

        private int intSchoolSelectedIndex = 0;
        /// <summary>
        /// 学校索引
        /// </summary>
        public int IntSchoolSelectedIndex
        {
            get
            {
                return intSchoolSelectedIndex;
            }
            set
            {
                // Every assignment clears StrRegisterSchool, even when the index does not change,
                // so set the index before the name, not after.
                intSchoolSelectedIndex = value;
                StrRegisterSchool = string.Empty;
                RaisePropertyChanged("IntSchoolSelectedIndex");
            }
        }

        private bool blCreateSchool;

        /// <summary>
        /// 创建学校
        /// </summary>
        public bool BlCreateSchool
        {
            get { return blCreateSchool; }
            set
            {
                // Turning create-school on first sets the index to -1, which clears
                // StrRegisterSchool through that setter, then clears the code and the name;
                // turning it off clears nothing. StrSuccessTitleMsg is also raised because its
                // text is computed from this flag.
                if (value)
                {
                    IntSchoolSelectedIndex = -1;
                    StrRegisterSchoolCode = string.Empty;
                    StrRegisterSchool = string.Empty;
                }
                blCreateSchool = value; RaisePropertyChanged("BlCreateSchool");
                RaisePropertyChanged("StrSuccessTitleMsg");
            }
        }

        /// <summary>
        /// Starts at 0, and ClearData puts it back to 0.
        /// </summary>
        private int intRegisterSelectedIndex=0;
        /// <summary>
        /// 商校索引，模板
        /// </summary>
        public int  IntRegisterSelectedIndex
        {
            get
            {
                return intRegisterSelectedIndex;
            }
            set
            {
                intRegisterSelectedIndex = value;
                RaisePropertyChanged("IntRegisterSelectedIndex");
            }
        }

        ///// 商校名称
        private string strRegisterSchool;
        /// <summary>
        /// 商校名称
        /// </summary>
        public string StrRegisterSchool
        {
            get
            {
                return strRegisterSchool;
            }
            set
            {
                strRegisterSchool = value;
                RaisePropertyChanged("StrRegisterSchool");
            }
        }

        /// <summary>
        /// 商校编码
        /// </summary>
        private string strRegisterSchoolCode;

        public string StrRegisterSchoolCode
        {
            get { return strRegisterSchoolCode; }
            set { strRegisterSchoolCode = value; RaisePropertyChanged("StrRegisterSchoolCode"); }
        }

        /// <summary>
        /// 注册流程类型
        /// </summary>
        private EnumRegisterProcessType  enumRegisterProcessType;
        public EnumRegisterProcessType  EnumRegisterProcessType
        {
            get { return enumRegisterProcessType; }
            set { enumRegisterProcessType = value; RaisePropertyChanged("EnumRegisterProcessType"); }
        }

        /// <summary>
        /// 开通区域
        /// </summary>
        private bool blOpenRegion = false;

        public bool BlOpenRegion
        {
            get { return blOpenRegion; }
            set { blOpenRegion = value; RaisePropertyChanged("BlOpenRegion"); }
        }

        public string StrSuccessTitleMsg
        {
            get
            {
                // Computed on each read: the pending-review text when BlCreateSchool is true,
                // otherwise the success text; it has no field, so BlCreateSchool's setter raises
                // its notification.
                if (BlCreateSchool)
                {
                    return "注册信息待审核";
                }
                return "注册成功";
            }
        }

        public virtual void ClearData()
        {
            // Each assignment raises its own notification. StrConfirmPassword, BlCreateSchool,
            // IntSchoolSelectedIndex and StrRegisterSchoolCode are not reset here, while the
            // process type goes back to RegisterType and the wait text to empty.
            StrUserName = string.Empty;
            StrPassword = string.Empty;
            StrVerificationCode = string.Empty;
            StrPhone = string.Empty;
            StrVerificationCode = string.Empty;
            StrErrorMessage = string.Empty;
            BlRemember = false;
            StrRegisterSchool = string.Empty;
            IntRegisterSelectedIndex = 0;
            EnumRegisterProcessType = EnumRegisterProcessType.RegisterType;
            IntRegisterSuccessWaitTime = string.Empty;
            BlOpenRegion = false;
        }
    }
}
