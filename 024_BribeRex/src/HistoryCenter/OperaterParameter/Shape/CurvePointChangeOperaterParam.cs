/*
 * Reuses the polygon point-change record unchanged for Bezier curves; only the operation action it
 * tags itself with differs.
 */
using TalmeRen.Enumerates;
using TalmeRen.Utilities;
using System;

namespace BribeRex.HistoryCenter.OperaterParameter.Shape
{
    /// <summary>
    /// CurvePoint Change参数转换器
    /// </summary>
    public class CurvePointChangeOperaterParam : PolygonPointChangeOperaterParam
    {

        public CurvePointChangeOperaterParam()
        {
            Action = SWOperationAction.BezierChangePoint;
        }


    }
}
