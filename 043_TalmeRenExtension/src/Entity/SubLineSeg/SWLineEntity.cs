/*
 * An entity holding LineDatas that starts empty; Clone gives the copy a cloned LineDatas, or null
 * when the source has none, and a new ID.
 */
using TalmeRen.Entity.Extension;
using TalmeRen.Extension.Controls.SubLineSeg;
using System;

namespace TalmeRen.Extension.Entity.SubLineSeg
{
    public class SWLineEntity : SWExtensionBase
    {
        public override SWExtensionBase Clone()
        {
            SWLineEntity swLine = new SWLineEntity();
            swLine.lineData = lineData?.Clone();
            swLine.ID = Guid.NewGuid();
            return swLine;
        }

        public LineDatas lineData = new LineDatas();
    }
}
