namespace BrilaTo.ViewModel
{
    /// <summary>
    /// 当前展台状态
    /// </summary>
    public enum CameraPageStatus
    {
        /// <summary>
        /// 正常状态
        /// </summary>
        Normal,
        /// <summary>
        /// 删除所有
        /// </summary>
        RemoveAll,
        /// <summary>
        /// 删除一个
        /// </summary>
        RemoveOne,
        /// <summary>
        /// 无设备状态
        /// </summary>
        NoDevice
    }

    /// <summary>
    /// 当前改变的类型
    /// </summary>
    public enum SelectionType
    {
        /// <summary>
        /// 正常状态
        /// </summary>
        Normal,
        /// <summary>
        /// 图片对比
        /// </summary>
        PageComapre,
        /// <summary>
        /// 保存为单张图片
        /// </summary>
        SaveAsPicture,
        /// <summary>
        /// 导出为文档
        /// </summary>
        ExportPic
    }
}
