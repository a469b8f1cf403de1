/*
 * Password-recovery form state with two routes, a phone code route using the inherited fields and
 * a mail route with its own address, code, button text, new password, confirmation and error text.
 * It hides the verification code text and its default with new members so this page shows an
 * SMS-specific default caption. ClearData is overridden and does not call the RegisterModel
 * version.
 */
namespace TalmeRen.Entity.RegisterLogin
{
    public class SWRetrievePassword : RegisterModel
    {
        /// <summary>
        /// 验证码文本框
        /// </summary>
        private string strVerificationCodeText = string.Empty;
        /// <summary>
        /// This property and its backing field are separate from the base ones: a write through a
        /// RegisterLoginBase or RegisterModel reference lands in the base field, a read through
        /// SWRetrievePassword reads this one. Both raise the same name "StrVerificationCodeText",
        /// so a listener cannot tell which copy changed.
        /// </summary>
        public new string StrVerificationCodeText
        {
            get
            {
                if (!string.IsNullOrEmpty(strVerificationCodeText))
                {
                    return strVerificationCodeText;
                }
                else
                {
                    return StrDefaultVerificationCodeText;
                }
            }
            set { strVerificationCodeText = value; RaisePropertyChanged("StrVerificationCodeText"); }
        }

        public new string StrDefaultVerificationCodeText
        {
            get
            {
                return "获取短信验证码";
            }
        }

        ////邮箱
        private string strMail = string.Empty;
        /// <summary>
        /// 邮箱
        /// </summary>
        public string StrMail
        {
            get { return strMail; }
            set { strMail = value; RaisePropertyChanged("StrMail"); }
        }


        /////邮件验证码
        private string strMailVerificationCode = string.Empty;

        public string StrMailVerificationCode
        {
            get { return strMailVerificationCode; }
            set { strMailVerificationCode = value; RaisePropertyChanged("StrMailVerificationCode"); }
        }


        ///// 邮箱验证码文本框
        private string strMailVerificationCodeText = string.Empty;

        public string StrMailVerificationCodeText
        {
            get
            {
                // Falls back to StrMailDefaultVerificationCodeText when the stored text is null or
                // empty.
                if (!string.IsNullOrEmpty(strMailVerificationCodeText))
                {
                    return strMailVerificationCodeText;
                }
                else
                {
                    return StrMailDefaultVerificationCodeText;
                }
            }
            set { strMailVerificationCodeText = value; RaisePropertyChanged("StrMailVerificationCodeText"); }
        }

        /// <summary>
        /// Nothing in this class writes this field after initialization, so the mail default
        /// caption stays fixed.
        /// </summary>
        private string strDefaultVerificationCodeText = "获取邮箱验证码";

        public string StrMailDefaultVerificationCodeText
        {
            get
            {
                return strDefaultVerificationCodeText;
            }
        }

        ///// 邮箱新密码
        private string strMailPassword = string.Empty;

        public string StrMailPassword
        {
            get { return strMailPassword; }
            set { strMailPassword = value; RaisePropertyChanged("StrMailPassword"); }
        }

        ///// 邮箱确认新密码
        private string strMailConfirmPassword = string.Empty;

        public string StrMailConfirmPassword
        {
            get { return strMailConfirmPassword; }
            set { strMailConfirmPassword = value; RaisePropertyChanged("StrMailConfirmPassword"); }
        }

        ////邮箱错误提示文本
        private string strMailErrorMessage = string.Empty;

        public string StrMailErrorMessage
        {
            get { return strMailErrorMessage; }
            set { strMailErrorMessage = value; RaisePropertyChanged("StrMailErrorMessage"); }
        }

        public override void ClearData()
        {
            // Clears user name, password, phone, verification code, error, remember flag, mail and
            // mail code; the mail passwords, mail error and mail code text, and the school, index,
            // process type, wait text and region fields that RegisterModel.ClearData resets, are
            // all left as they are.
            StrUserName = string.Empty;
            StrPassword = string.Empty;
            StrVerificationCode = string.Empty;
            StrPhone = string.Empty;
            StrVerificationCode = string.Empty;
            StrErrorMessage = string.Empty;
            BlRemember = false;
            StrMail = string.Empty;
            StrMailVerificationCode = string.Empty;
        }
    }
}
