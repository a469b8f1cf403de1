/*
 * Redo acts only on an AnimationPropertyOperaterParam record and Undo only on a
 * ShadowOperaterParam record, and each just calls Parse on it. A record of any other type is
 * ignored, so neither direction throws on a mismatched record.
 */
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.HistoryCenter.OperaterParameter.Animations;
using TalmeRen.Animation.Entity;
using TalmeRen.Utilities;
using BribeRex.Common;

namespace BribeRex.HistoryCenter.Operaters.Animations
{
    public class AnimationPropertyOperater : OperaterBase
    {
        public override void Redo(OperaterParamBase record)
        {
            AnimationPropertyOperaterParam ap = record as AnimationPropertyOperaterParam;
            if (ap != null)
            {
                ap.Parse();
            }
        }

        public override void Undo(OperaterParamBase record)
        {
            ShadowOperaterParam sp = record as ShadowOperaterParam;
            if (sp != null)
            {
                sp.Parse();
            }
        }
    }
}
