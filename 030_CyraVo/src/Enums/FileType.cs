/*
 * Unknown is 0, so an unset FileType field reads as Unknown.
 */
namespace CyraVo.Enums
{
    public enum FileType
    {
        Unknown = 0,
        Image = 1,
        Text = 2,
        Audio = 3,
        Video = 4,
        Courseware = 5,
        Document = 6
    }
}
