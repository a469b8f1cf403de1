/*
 * Describes one upload or download task for binding in the UI. Most properties store a backing
 * field and then raise PropertyChanged through Prism's NotificationObject, passing their own name
 * as a literal string, so bound views refresh on each set. Id, StrTaskName and the object key,
 * bucket name and directory strings are plain auto-properties and raise nothing. IsUploadTask,
 * State and FileType have the bool, ExecutionState and FileType types that this program's
 * converters test for.
 */
using Microsoft.Practices.Prism.ViewModel;
using TalmeRen.Utilities.Cloud.Enums;
using CyraVo.Enums;
using System.Windows.Controls;

namespace CyraVo.Entity
{
    public class TransmissionTask : NotificationObject
    {
        /// <summary>
        /// 主键
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// 任务名称
        /// </summary>
        public string StrTaskName { get; set; }

        private string localFileName;
        /// <summary>
        /// 本地文件名
        /// </summary>
        public string StrLocalFileName
        {
            get { return localFileName; }
            // The string passed to RaisePropertyChanged must match the property name exactly, or
            // bound views stop updating after a rename. Setters raise the event even when the
            // value is unchanged.
            set { localFileName = value; RaisePropertyChanged("StrLocalFileName"); }
        }

        private string strUrl;
        /// <summary>
        /// url
        /// </summary>
        public string StrUrl
        {
            get { return strUrl; }
            set { strUrl = value; RaisePropertyChanged("StrUrl"); }
        }

        /// <summary>
        /// This bool has the type the PauseBtn, imgAddToWhiteBoard and ZipText rules of
        /// StateToVisibilityMultiConverter, and the TaskName rule of
        /// UcTransmissionInfoMultiConverter, expect as their first value.
        /// </summary>
        private bool isUploadTask;
        /// <summary>
        ///  是否是上传任务
        /// </summary>
        public bool IsUploadTask
        {
            get
            {
                return isUploadTask;
            }
            set
            {
                isUploadTask = value;
                RaisePropertyChanged("IsUploadTask");
            }
        }

        private TransmissionType _transmissionType;
        /// <summary>
        /// 任务类型
        /// </summary>
        public TransmissionType TransmissionType
        {
            get { return _transmissionType; }
            set { _transmissionType = value; RaisePropertyChanged("TransmissionType"); }
        }

        private string fileName;
        /// <summary>
        /// 文件名
        /// </summary>
        public string StrFileName
        {
            get { return fileName; }
            set { fileName = value; RaisePropertyChanged("StrFileName"); }
        }

        /// <summary>
        /// As an ExecutionState, this value fits the input checks of StateToVisibilityConverter,
        /// StateToStringConverter and the second value of StateToVisibilityMultiConverter.
        /// </summary>
        private ExecutionState state;
        /// <summary>
        /// 任务状态
        /// </summary>
        public ExecutionState State
        {
            get { return state; }
            set { state = value; RaisePropertyChanged("State"); }
        }


        /// <summary>
        /// Defaults to FileType.Unknown. For Unknown, FileTypeToIconConverter returns
        /// Binding.DoNothing and UcTransmissionInfoCvter picks the 18 by 19 size.
        /// </summary>
        private FileType fileType;
        /// <summary>
        /// 文件类型
        /// </summary>
        public FileType FileType
        {
            get
            {
                return fileType;
            }
            set
            {
                fileType = value;
                RaisePropertyChanged("FileType");
            }
        }


        /// <summary>
        /// 阿里云上的objectkey
        /// </summary>
        public string StrAliYunObjectKey { get; set; }

        /// <summary>
        /// 阿里云存储桶名称
        /// </summary>
        public string StrBucketName { get; set; }


        /// <summary>
        /// 阿里云上的文件夹名称
        /// </summary>
        public string StrAliYunDir { get; set; }


        private long _lgFileSize;
        /// <summary>
        /// 文件大小
        /// </summary>
        public long LgFileSize
        {
            get
            {
                return _lgFileSize;
            }
            set
            {
                _lgFileSize = value;
                RaisePropertyChanged("LgFileSize");
            }
        }

        /// <summary>
        /// Setting LgTransferedSize does not update DblTransferPercent. Each property here is set
        /// on its own.
        /// </summary>
        private long _lgTransferedSize;
        /// <summary>
        /// 已传输的大小
        /// </summary>
        public long LgTransferedSize { get { return _lgTransferedSize; } set { _lgTransferedSize = value; RaisePropertyChanged("LgTransferedSize"); } }


        private long _lgLastTransferByte;
        /// <summary>
        /// 上一秒传输的字节
        /// </summary>
        public long LgLastTransferByte
        {
            get
            {
                return _lgLastTransferByte;
            }
            set
            {
                _lgLastTransferByte = value;
                RaisePropertyChanged("LgLastTransferByte");
            }
        }


        private double _dblTransferPercent;
        /// <summary>
        /// 传输进度
        /// </summary>
        public double DblTransferPercent
        {
            get
            {
                return _dblTransferPercent;
            }
            set
            {
                _dblTransferPercent = value;
                RaisePropertyChanged("DblTransferPercent");
            }
        }

        /// <summary>
        /// Starts as an empty string instead of null, so a binding shows empty text before any tip
        /// is set.
        /// </summary>
        private string zippingTipText = "";
        /// <summary>
        /// 正在压缩提示
        /// </summary>
        public string ZippingTipText
        {
            get
            {
                return zippingTipText;
            }
            set
            {
                zippingTipText = value;
                RaisePropertyChanged("ZippingTipText");

            }
        }

        /// <summary>
        /// Kept as raw JSON text; nothing here parses or checks it.
        /// </summary>
        private string experimentData;
        /// <summary>
        /// 下载任务的实验数据，json字符串
        /// </summary>
        public string ExperimentData
        {
            get
            {
                return experimentData;
            }
            set
            {
                experimentData = value;
                RaisePropertyChanged("ExperimentData");
            }
        }




    }
}
