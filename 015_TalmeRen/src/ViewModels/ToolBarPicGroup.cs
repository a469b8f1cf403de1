using System.Collections.ObjectModel;
using Microsoft.Practices.Prism.ViewModel;
using TalmeRen.Entity.ToolBar;

namespace TalmeRen.ViewModels
{
    /// <summary>
    /// 学科图形分组：同一组名（去掉"_Min"）的图形
    /// </summary>
    public class ToolBarPicGroup : NotificationObject
    {
        private string strGroupName;

        /// <summary>
        /// The picture name with "_Min" removed, so a picture and its "_Min" form fall into one
        /// group.
        /// </summary>
        public string StrGroupName
        {
            get { return strGroupName; }
            set { strGroupName = value; RaisePropertyChanged("StrGroupName"); }
        }

        private string strShowName;

        /// <summary>
        /// 分组显示的名称
        /// </summary>
        public string StrShowName
        {
            get { return strShowName; }
            set { strShowName = value; RaisePropertyChanged("StrShowName"); }
        }

        private ObservableCollection<ToolBarPicEntity> lstPics;

        public ObservableCollection<ToolBarPicEntity> LstPics
        {
            get { return lstPics; }
            // Replacing the collection raises a change notice; items added to it notify through
            // the collection itself.
            set { lstPics = value; RaisePropertyChanged("LstPics"); }
        }
    }
}
