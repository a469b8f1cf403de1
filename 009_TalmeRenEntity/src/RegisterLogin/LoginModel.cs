/*
 * Login form state built on RegisterLoginBase, adding the button caption, an enable flag for the
 * login action and the selected login type index. ClearData resets the typed user name,
 * verification code and error text between attempts.
 */
namespace TalmeRen.Entity.RegisterLogin
{
    public class LoginModel : RegisterLoginBase
    {
        private string strloginMessage = "登录";
        public string StrLoginMessage
        {
            get { return strloginMessage; }
            set { strloginMessage = value; RaisePropertyChanged("StrLoginMessage"); }
        }

        private bool actionEnable = true;
        public bool ActionEnable
        {
            get
            { return actionEnable; }
            set
            {
                actionEnable = value;
                RaisePropertyChanged("ActionEnable");
            }
        }

        /// <summary>
        /// The index starts at 0; nothing here limits it to the values in the summary.
        /// </summary>
        private int intLoginSelectedIndex = 0;
        /// <summary>
        /// 登录类型索引，默认0，1：手机，2：农校宝
        /// </summary>
        public int IntLoginSelectedIndex
        {
            get
            {
                return intLoginSelectedIndex;
            }
            set
            {
                intLoginSelectedIndex = value;
                RaisePropertyChanged("IntLoginSelectedIndex");
            }
        }

        /// <summary>
        /// 清除数据信息
        /// </summary>
        public void ClearData()
        {
            // Leaves StrPassword and BlRemember untouched. StrVerificationCodeText is set to the
            // default text, which its getter would also return for an empty value.
            StrUserName = string.Empty;
            StrVerificationCodeText = StrDefaultVerificationCodeText;
            StrVerificationCode = string.Empty;
            StrErrorMessage = string.Empty;
        }
    }
}
