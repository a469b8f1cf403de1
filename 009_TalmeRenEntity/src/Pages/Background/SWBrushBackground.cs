/*
 * Background variant whose constructor sets the type tag to Brush; it adds no fields of its own.
 */
using TalmeRen.Enumerates;

namespace TalmeRen.Entity.Pages.Background
{
    /// <summary>
    /// 背景使用画刷资料
    /// </summary>
    public class SWBrushBackground : SWBackground
    {
        public SWBrushBackground()
        {
            SwBackgroundType = SWBackgroundType.Brush;
        }
    }
}
