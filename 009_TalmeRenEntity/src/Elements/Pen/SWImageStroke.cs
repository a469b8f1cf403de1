/*
 * A texture stroke with no members of its own; StrPenFile and cloning are inherited from
 * SWTextureStroke and its bases.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Ink;
using TalmeRen.Enumerates;

namespace TalmeRen.Entity.Elements.Pen
{
    public class SWImageStroke : SWTextureStroke
    {
        public SWImageStroke()
            : base()
        {
        }
    }
}
