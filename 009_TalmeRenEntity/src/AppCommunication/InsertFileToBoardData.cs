/*
 * Carries the data for inserting a file into a board page. Assigning ExperimentData also splits it
 * into the three Experiment properties, so setting that string is how callers fill them rather
 * than setting each one.
 */
using System;

namespace TalmeRen.Entity.AppCommunication
{
    /// <summary>
    /// 文件插入数据
    /// </summary>
    public class InsertFileToBoardData
    {
        /// <summary>
        /// 用户ID
        /// </summary>
        public string UserId { get; set; }

        /// <summary>
        /// 文档Id
        /// </summary>
        public string DocumentId { get; set; }

        /// <summary>
        /// 页面Id
        /// </summary>
        public string PageId { get; set; }

        /// <summary>
        /// 文件全路径
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// 教师端需要复制文件
        /// </summary>
        public bool? IsTeaching { get; set; }

        /// <summary>
        /// Backing field for ExperimentData; its getter returns it unchanged, and the split parts
        /// are only derived in the setter.
        /// </summary>
        private string experimentData;

        /// <summary>
        /// 实验信息
        /// </summary>
        public string ExperimentData
        {
            get { return experimentData; }
            set
            {
                experimentData = value;

                if (!string.IsNullOrEmpty(experimentData))
                {
                    // RemoveEmptyEntries drops empty pieces, so "A##B#C" still yields A, B and C.
                    string[] strExp = experimentData.Split(new char[] { '#' }, StringSplitOptions.RemoveEmptyEntries);

                    // With fewer than three parts, the three Experiment properties keep their
                    // earlier values. Parts after the third are ignored.
                    if (strExp != null && strExp.Length >= 3)
                    {
                        ExperimentPhaseAndSubject = strExp[0];

                        ExperimentName = strExp[1];

                        ExperimentFileNum = strExp[2];
                    }
                }
            }
        }

        /// <summary>
        /// 实验主题
        /// </summary>
        public string ExperimentPhaseAndSubject { get; set; }

        /// <summary>
        /// 实验名称
        /// </summary>
        public string ExperimentName { get; set; }

        /// <summary>
        /// 实验文件编码
        /// </summary>
        public string ExperimentFileNum { get; set; }
    }
}
