/*
 * Collects up to four pictures chosen by the user and uploads them to the cloud service under a
 * category derived from Course. AddImageCommand opens a file dialog and appends an ImageItemsVM
 * with the file's name, size and bitmap, and DeleteImageCommand removes one. UploadCommand sends
 * all names and bitmaps in one call, shows a message based on the retCode in the JSON reply and
 * then closes Owner. ImageItemsVM is the bindable record for one picture.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media.Imaging;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using Newtonsoft.Json.Linq;
using TalmeRen.ExMessageBox;
using TalmeRen.Utilities;
using System.Linq;

namespace TalmeRen.Cloud.ViewModels.Cloud
{
    /// <summary>
    /// 上传图片
    /// </summary>
    public class UploadImageVM : NotificationObject
    {
        /// <summary>
        /// Window closed at the end of UploadExcuted; if it is left null, the upload still runs but
        /// nothing is closed.
        /// </summary>
        public Window Owner;
        /// <summary>
        /// 图片集合
        /// </summary>
        private ObservableCollection<ImageItemsVM> imageItemsVMs;
        /// <summary>
        /// 图片集合
        /// </summary>
        public ObservableCollection<ImageItemsVM> ImageItemsVMs
        {
            get { return imageItemsVMs; }
            set
            {
                imageItemsVMs = value;
                RaisePropertyChanged(() => ImageItemsVMs);
            }
        }
        /// <summary>
        /// 上传命令
        /// </summary>
        public DelegateCommand UploadCommand { get; set; }
        /// <summary>
        /// 添加一个图片命令
        /// </summary>
        public DelegateCommand AddImageCommand { get; set; }
        /// <summary>
        /// 删除图片命令
        /// </summary>
        public DelegateCommand<object> DeleteImageCommand { get; set; }

        private int course;
        /// <summary>
        /// 科目  0-语文；1-数学；2-英语；3-物理；4-化学；5-生物； 6-历史；7-政治；8-地理，9-科学；99-其他不限
        /// </summary>
        public int Course
        {
            get { return course; }
            set
            {
                course = value;
                RaisePropertyChanged(() => Course);
            }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public UploadImageVM()
        {
            ImageItemsVMs = new ObservableCollection<ImageItemsVM>();
            UploadCommand = new DelegateCommand(UploadExcuted);//上传命令
            AddImageCommand = new DelegateCommand(AddImageExcuted);//选择图片命名
            DeleteImageCommand = new DelegateCommand<object>(DeleteImageExcuted);//删除命令
        }


        /// <summary>
        /// 删除图片
        /// </summary>
        /// <param name="obj"></param>
        private void DeleteImageExcuted(object obj)
        {
            // A parameter that is not an ImageItemsVM becomes null through as, and Contains then
            // finds nothing, so the list stays unchanged.
            if (ImageItemsVMs.Contains(obj as ImageItemsVM))
            {
                ImageItemsVMs.Remove(obj as ImageItemsVM);
            }
        }
        /// <summary>
        /// 上传命令
        /// </summary>
        private void UploadExcuted()
        {
            var strCategory = string.Empty;
            // Only three course values have their own category: 0 gives "01", 1 gives "02" and 2
            // gives "03"; every other value, for example 5 or 99, falls into "04".
            switch (course)
            {
                //    语文
                case 0:
                    strCategory = "01";
                    break;
                //    数学    
                case 1:
                    strCategory = "02";
                    break;
                //英语
                case 2:
                    strCategory = "03";
                    break;
                //其它    
                default:
                    strCategory = "04";
                    break;
            }

            // Both arrays are projected from the same collection in the same order, so index i in
            // the names and in the bitmaps describes the same picture. With no pictures, both
            // arrays are empty and the call is still made.
            var resultJson = CloudCenter.Instance.UpLoadImage(strCategory, ImageItemsVMs.Select(s => s.File_name).ToArray(),
                ImageItemsVMs.Select(s => s.ImageData).ToArray());


            // An empty or whitespace reply shows no message at all, but the window below is still
            // closed.
            if (!string.IsNullOrWhiteSpace(resultJson))
            {
                var jsonResutl = JObject.Parse(resultJson);
                switch (jsonResutl["retCode"]?.ToString())
                {
                    //成功
                    case "00":
                        ShowMessageBox.Show("上传成功！");
                        break;
                    // For these codes, the server's own retMessage text is shown instead of a
                    // fixed message.
                    case "01":
                    case "-1":
                    case "02":
                    case "03":
                    case "04":
                    case "05":
                    case "06":
                        ShowMessageBox.Show(jsonResutl["retMessage"]?.ToString());
                        break;
                    // A missing retCode, or any code not listed, is reported as a network failure.
                    default:
                        ShowMessageBox.Show("上传失败,请检查网络连接！");
                        break;
                }
            }
            // Closing happens after every upload that returns, whatever the reply was.
            if (Owner != null)
            {
                Owner.Close();
            }
        }
        /// <summary>
        /// 添加图片命令
        /// </summary>
        private void AddImageExcuted()
        {
            //判断数量
            if (ImageItemsVMs.Count < 4)
            {
                //打开文件
                var fileName = IOHelper.Instance.OpenFileDialog("图片文件(*.gif;*.jpeg;*.pjprg;pdf)|*.gif;*.jpeg;*.jpg;*.pjprg;*.pdf");
                //判断是否为空
                if (!string.IsNullOrWhiteSpace(fileName))
                {
                    //判断文件是否存在
                    if (IOHelper.Instance.ExistsFile(fileName))
                    {
                        // The name is stored without its extension, and the picture is loaded into
                        // a BitmapSource now rather than at upload time.
                        ImageItemsVMs.Add(new ImageItemsVM()
                        {
                            File_name = IOHelper.Instance.GetFileNameWithoutExtension(fileName),
                            File_size = IOHelper.Instance.GetFileSize(fileName),
                            ImageData = (BitmapSource)ImageHelper.Instance.GetImageSource(fileName)
                        });
                    }
                    else
                    {
                        ShowMessageBox.Show("找不到文件！");
                    }
                }
                else
                {
                    // An empty or whitespace file name ends the command without a message.
                    return;
                }
            }
            else
            {
                // The limit is checked before the dialog opens, so with four pictures already
                // listed no dialog is shown.
                ShowMessageBox.Show("最多允许同时上传4张图片！");
            }
        }
    }


    /// <summary>
    /// 图片类型
    /// </summary>
    public class ImageItemsVM : NotificationObject
    {
        /// <summary>
        /// Bitmap sent to the service; UploadExcuted reads it through ImageData.
        /// </summary>
        private BitmapSource omageData;
        /// <summary>
        /// 图片数据
        /// </summary>
        public BitmapSource ImageData
        {
            get { return omageData; }
            set
            {
                omageData = value;
                RaisePropertyChanged(() => ImageData);
            }
        }

        private string file_name;
        /// <summary>
        /// 文件名
        /// </summary>
        public string File_name
        {
            get { return file_name; }
            set
            {
                file_name = value;
                RaisePropertyChanged(() => File_name);
            }
        }

        /// <summary>
        /// Filled from IOHelper's GetFileSize when the picture is added; UploadExcuted does not
        /// send it.
        /// </summary>
        private long file_size;

        /// <summary>
        /// 文件大小(Byte)
        /// </summary>
        public long File_size
        {
            get { return file_size; }
            set
            {
                file_size = value;
                RaisePropertyChanged(() => File_size);
            }
        }
    }
}
