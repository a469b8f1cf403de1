namespace ScreenRecorder.ViewModels
{
    using Microsoft.Practices.Prism.ViewModel;
    using ScreenRecorder.Models;
    using System.Windows;

    /// <summary>
    /// 区域录制选择框的视图模型
    /// </summary>
    public class RegionSelectorViewModel : NotificationObject
    {
        private Rect selectedRegion;
        private bool isLocked;

        /// <summary>
        /// 选中的录制区域（选择框内部，屏幕坐标）
        /// </summary>
        public Rect SelectedRegion
        {
            get { return this.selectedRegion; }
            set
            {
                this.selectedRegion = value;
                this.RaisePropertyChanged(() => this.SelectedRegion);
            }
        }

        /// <summary>
        /// 录制中（含暂停）选择框不能移动和改变大小
        /// </summary>
        public bool IsLocked
        {
            get { return this.isLocked; }
            private set
            {
                if (this.isLocked != value)
                {
                    this.isLocked = value;
                    this.RaisePropertyChanged(() => this.IsLocked);
                }
            }
        }

        /// <summary>
        /// 更新选择区域状态
        /// </summary>
        public void UpdateStatus(RecordStatus status)
        {
            this.IsLocked = status == RecordStatus.Start || status == RecordStatus.Pause;
        }
    }
}
