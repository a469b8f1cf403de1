namespace TalmeRen.Cloud.Common
{
    /// <summary>
    /// Same name as TalmeRen.ViewModels.Cloud.EnumFileType; qualify it where both namespaces are
    /// imported.
    /// </summary>
    public enum EnumFileType
    {
        CloudCourseware = 0,    //云课件

        QrCodeShare = 1   //云二维码分享
    }
}
