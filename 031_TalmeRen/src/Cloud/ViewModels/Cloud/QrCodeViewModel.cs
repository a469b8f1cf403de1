/*
 * Backs a QR-code sharing view. It holds the courseware name, the generated code image, an error
 * message and a phone number field that reformats itself on every assignment. A phone history list
 * feeds two commands: Select copies an entry's user name into PhoneNumber and then runs the
 * AfterSettingPhoneNumber callback, and Delete removes the entry. SourceFile drives TabIndex and
 * the two complementary Visibility values, but as a plain auto-property it raises no notice, so
 * those values are current only when the view reads them after SourceFile is assigned.
 */
using System;
using System.Text;
using System.Windows.Media;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using TalmeRen.Entity.Cloud;
using System.Collections.ObjectModel;
using System.Windows;
using TalmeRen.Entity.RegisterLogin;

namespace TalmeRen.Cloud.ViewModels.Cloud
{
    /// <summary>
    /// 二维码实体
    /// </summary>
    public class QrCodeViewModel : NotificationObject
    {
        private string strCoursewareName = string.Empty;

        public string StrCoursewareName
        {
            get
            {
                return strCoursewareName;
            }
            set
            {
                this.strCoursewareName = value;
                this.RaisePropertyChanged(() => this.StrCoursewareName);
            }
        }

        private ImageSource imageSourceImage;
        /// <summary>
        /// 生成出的二维码
        /// </summary>
        public ImageSource ImageSourceImage
        {
            get
            {
                return imageSourceImage;
            }
            set
            {
                imageSourceImage = value;
                RaisePropertyChanged(() => ImageSourceImage);
            }
        }

        public const string SharePhoneNumberKey = "SharePhoneNumberKey";

        /// <summary>
        /// The stored tab index is returned only while SourceFile is set; with no source file the
        /// getter returns 1, whatever was assigned.
        /// </summary>
        private int tabIndex;
        public int TabIndex
        {
            set
            {
                this.tabIndex = value;
                RaisePropertyChanged(() => TabIndex);
            }
            get
            {
                if (this.SourceFile == null)
                {
                    return 1;
                }
                else
                {
                    return this.tabIndex;
                }
            }
        }


        private bool isShowCopyBtn;
        /// <summary>
        /// 是否显示·显示复制按钮
        /// </summary>
        public bool IsShowCopyBtn
        {
            set
            {
                this.isShowCopyBtn = value;
                RaisePropertyChanged(() => IsShowCopyBtn);
            }
            get
            {
                return isShowCopyBtn;
            }
        }


        private string phoneNumber;

        /// <summary>
        /// 批号码
        /// </summary>
        public string PhoneNumber
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(phoneNumber))
                {
                    return phoneNumber;
                }
                return string.Empty;
            }
            set
            {
                // Formatting happens on set, so the field holds the spaced form; reading it back
                // and assigning it again gives the same text.
                phoneNumber = PhoneNumberSpacebarAutoEdit(value);
                RaisePropertyChanged(() => PhoneNumber);
            }
        }


        /// <summary>
        /// 空格自动格式化事件
        /// </summary>
        /// <param name="paramText"></param>
        /// <returns></returns>
        public string PhoneNumberSpacebarAutoEdit(string paramText)
        {
            if (!string.IsNullOrWhiteSpace(paramText))
            {
                // All ordinary spaces are stripped first, so input that is already formatted comes
                // out the same; tabs and other whitespace are kept. For "12345678901", a space
                // goes in at index 3, giving "123 45678901" (12 characters), and then at index 8,
                // giving "123 4567 8901". The second check uses the length after the first insert,
                // so "12345678" becomes "123 4567 8" and "1234" becomes "123 4".
                var mSrBuilder = new StringBuilder(paramText.Replace(" ", ""));
                if (mSrBuilder.Length > 3)
                {
                    mSrBuilder.Insert(3, ' ');
                }
                if (mSrBuilder.Length > 8)
                {
                    mSrBuilder.Insert(8, ' ');
                }
                // 返回结果
                return mSrBuilder.ToString();
            }
            // Null, empty or whitespace-only input yields an empty string rather than null.
            return string.Empty;
        }


        private string errorMessage;

        /// <summary>
        /// 提示信息
        /// </summary>
        public string ErrorMessage
        {
            get
            {
                return errorMessage;
            }
            set
            {
                errorMessage = value;
                RaisePropertyChanged(() => ErrorMessage);
            }
        }

        /// <summary>
        /// 货件文件
        /// </summary>
        public SWCloudFile SourceFile { get; set; }


        /// <summary>
        /// Sourcefile是否为Null,再判断显示分享到我的教室。
        /// </summary>
        public Visibility HasSourceFile
        {
            // HasSourceFile and LossSourceFile are always opposite: one is Visible and the other
            // Collapsed.
            get
            {
                if (SourceFile == null)
                {
                    return Visibility.Collapsed;
                }
                return Visibility.Visible;
            }
        }

        /// <summary>
        /// 做Sourcefile是否为Null,再判断显示提示文本。
       /// </summary>
        public Visibility LossSourceFile
        {
            get
            {
                if (SourceFile == null)
                {
                    return Visibility.Visible;
                }
                return Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 删除命令
        /// </summary>
        public DelegateCommand<RegisterLoginBase> DeleteCommand { get; set; }
        /// <summary>
        /// 选中命令
        /// </summary>
        public DelegateCommand<RegisterLoginBase> SelectCommand { get; set; }

        private ObservableCollection<RegisterLoginBase> phoneHistoryList = new ObservableCollection<RegisterLoginBase>();
        public ObservableCollection<RegisterLoginBase> PhoneHistoryList
        {
            get
            {
                return phoneHistoryList;
            }

            set
            {
                phoneHistoryList = value;
                RaisePropertyChanged(() => PhoneHistoryList);
            }
        }


        public QrCodeViewModel()
        {
            // The commands are built with an execute action only, so Prism reports them as always
            // executable.
            DeleteCommand = new DelegateCommand<RegisterLoginBase>(DeleteCommandExcuted);
            SelectCommand = new DelegateCommand<RegisterLoginBase>(SelectCommandExcuted);
        }


        /// <summary>
        /// The parameter must be non-null because StrUserName is read without a check. The name
        /// passes through the PhoneNumber setter, so it is spaced like typed input before the
        /// callback runs.
        /// </summary>
        private void SelectCommandExcuted(RegisterLoginBase obj)
        {
            this.PhoneNumber = obj.StrUserName;
            if (this.AfterSettingPhoneNumber != null)
            {
                this.AfterSettingPhoneNumber();
            }

        }

        private void DeleteCommandExcuted(RegisterLoginBase obj)
        {
            // An entry that is not in the current list, null included, leaves the list unchanged.
            if (PhoneHistoryList.Contains(obj))
            {
                PhoneHistoryList.Remove(obj);
            }
        }


        /// <summary>
        /// Optional hook run after a history entry is selected; when it is null, selecting an entry
        /// only updates PhoneNumber.
        /// </summary>
        public Action AfterSettingPhoneNumber { get; set; }
    }
}
