namespace TalmeRen.ViewModels.Cloud
{
    /// <summary>
    /// Distinct from TalmeRen.Cloud.Common.EnumFileType. Unknow, spelled as it is, is the zero
    /// default.
    /// </summary>
    public enum EnumFileType
    {
        Unknow = 0,  //未知文件
        Doc = 1,    //文档文件
        Pic = 2,   //图片文件
        Media = 3, //视频文件
        Xbdx = 4,  //新版课件
        NewFolder = 5,  //新文件夹
        SubjectTestPaper = 6,
        TextBook = 7,
        OnlineCourses = 8,
        Zip = 9,
        // Names other parts use for the members above.
        Document = Doc,
        Image = Pic,
        H5Courseware = Xbdx,
        VedioAudio = Media,
    }
}
