/*
 * Shared form state for the login, register and password pages: user name, password, verification
 * code and its button text, remember-me flag and time, error text and a subject name. Each setter
 * stores the value and raises a notification under the property's name. The strings start empty
 * and the flag false, except StrSubjectName, which starts null. LoginModel and RegisterModel build
 * on it with page-specific fields and their own ClearData methods.
 */
using Microsoft.Practices.Prism.ViewModel;
using System;

namespace TalmeRen.Entity.RegisterLogin
{
    public class RegisterLoginBase : NotificationObject
    {
        /// <summary>
        /// 初始化
        /// </summary>
        public RegisterLoginBase()
        {
        }

        /////用户名
        private string strUserName = string.Empty;

        public string StrUserName
        {
            get { return strUserName; }
            set { strUserName = value; RaisePropertyChanged("StrUserName"); }
        }

        /////密码
        private string strPassword = string.Empty;

        public string StrPassword
        {
            get { return strPassword; }
            set { strPassword = value; RaisePropertyChanged("StrPassword"); }
        }

        /////验证码
        private string strVerificationCode = string.Empty;

        public string StrVerificationCode
        {
            get { return strVerificationCode; }
            set { strVerificationCode = value; RaisePropertyChanged("StrVerificationCode"); }
        }

        ///// 验证码文本框
        private string strVerificationCodeText = string.Empty;

        public string StrVerificationCodeText
        {
            // An empty or null backing value falls back to StrDefaultVerificationCodeText, so
            // clearing the text restores the default caption. Because that default property is not
            // virtual, this getter always reads the base default, even on an SWRetrievePassword,
            // which hides both members with new.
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

        public string StrDefaultVerificationCodeText
        {
            get
            {
                return "获取验证码";
            }
        }

        ///// 记住我
        private bool blRemember = false;

        public bool BlRemember
        {
            get { return blRemember; }
            set { blRemember = value; RaisePropertyChanged("BlRemember"); }
        }

        ////记住的时间
        private DateTime? _dtRememberTime;

        /// <summary>
        /// Null means no remember time is set; the lowercase name is also the string passed to the
        /// notification.
        /// </summary>
        public DateTime? dtRememberTime
        {
            get { return _dtRememberTime; }
            set { _dtRememberTime = value; RaisePropertyChanged("dtRememberTime"); }
        }

        /// 返回错误提示文本
        private string strErrorMessage = string.Empty;

        public string StrErrorMessage
        {
            get { return strErrorMessage; }
            set { strErrorMessage = value; RaisePropertyChanged("StrErrorMessage"); }
        }

        /// <summary>
        /// 学科工具箱中两个按钮使用
        /// </summary>
        private string strsubjectName;

        public string StrSubjectName
        {
            get { return strsubjectName; }
            set { strsubjectName = value; RaisePropertyChanged("StrSubjectName"); }
        }
    }
}
