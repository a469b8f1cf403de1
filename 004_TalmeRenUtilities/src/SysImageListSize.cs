/*
 * Plain enum, not flags, so one size is chosen per value.
 */
namespace TalmeRen.Utilities
{
    enum SysImageListSize
    {
        largeIcons = 0x0,
        smallIcons = 0x1,
        extraLargeIcons = 0x2,
        jumbo = 0x4
    }
}
