/*
 * Holds four lists of bezier data, index lists and curve types; the constructor starts each one
 * empty, so callers can add items without null checks.
 */
using System.Collections.Generic;

namespace TalmeRen.Utilities.Bezier
{
    public class BezierData
    {
        /// <summary>
        /// 初始化对象
        /// </summary>
        public BezierData()
        {
            BezierIndexList=new List<int>();
            BezierTypes=new List<BezierType>();
            ControlIndex=new List<int>();
            StartIndex = new List<int>();
        }

        /// <summary>
        /// 贝塞尔点列表
        /// </summary>
        public List<int> BezierIndexList { set; get; }

        /// <summary>
        /// 贝塞尔曲线类型列表
        /// </summary>
        public List<BezierType> BezierTypes { set; get; }

        /// <summary>
        /// 控制点列表
        /// </summary>
        public List<int> ControlIndex { set; get; }

        /// <summary>
        /// 贝塞尔点坐标列表
        /// </summary>
        public List<int> StartIndex { set; get; }

        public BezierData Clone()
        {
            // MemberwiseClone copies only the list references, so each non-null list is replaced
            // with a new list holding the same items. Adding to or removing from the clone's lists
            // then leaves the original untouched. A list set to null stays null in the copy, and
            // the items themselves are copied as they are.
            var data = MemberwiseClone() as BezierData;
            if (BezierIndexList != null)
                data.BezierIndexList = new List<int>(BezierIndexList);
            if (BezierTypes != null)
                data.BezierTypes = new List<BezierType>(BezierTypes);
            if(ControlIndex!=null)
                data.ControlIndex = new List<int>(ControlIndex);
            if (StartIndex != null)
                data.StartIndex = new List<int>(StartIndex);
            return data;
        }
    }
}
