/*
 * Background variant whose constructor sets the type tag to Image.
 */
using TalmeRen.Enumerates;

namespace TalmeRen.Entity.Pages.Background
{
    public class SWImageBackground : SWBackground
    {
        public SWImageBackground()
        {
            SwBackgroundType = SWBackgroundType.Image;
        }
    }
}
