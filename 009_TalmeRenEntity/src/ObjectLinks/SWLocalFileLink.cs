/*
 * Link to a local file. The constructor tags it LocalFile, and StrLocalFile holds the file
 * location string, raising a change notification when set.
 */
using TalmeRen.Enumerates;

namespace TalmeRen.Entity.ObjectLinks
{
    /// <summary>
    /// 本地文件链接对象
    /// </summary>
    public class SWLocalFileLink : SWBaseLink
    {
        public SWLocalFileLink()
        {
            SwLinkType = SWObjectLinkType.LocalFile;
        }

        private string strLocalFile;

        public string StrLocalFile
        {
            get { return strLocalFile; }
            set
            {
                strLocalFile = value;
                RaisePropertyChanged("StrLocalFile");
            }
        }
    }
}
