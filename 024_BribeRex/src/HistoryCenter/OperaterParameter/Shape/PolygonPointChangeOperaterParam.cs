/*
 * Captures an item's position, size and rotation, together with its node points as a JSON string,
 * before and after a point edit. ConvertToHistoryInfo writes each side as X, Y, width, height,
 * rotation and then the JSON, joined with OperaterParamBase.SP, and Parse reads the six parts back
 * by index. The curve subclass reuses all of this logic.
 */
using TalmeRen.Enumerates;
using TalmeRen.Utilities;
using System;
using Newtonsoft.Json.Linq;
using System.Windows;

namespace BribeRex.HistoryCenter.OperaterParameter.Shape
{
    /// <summary>
    /// 点位信息改变
    /// </summary>
    public class PolygonPointChangeOperaterParam : OperaterParamBase
    {
        public double OldItemX ;
        public double NewItemX ;
        public double OldItemY ;
        public double NewItemY ;
        public double OldItemWidth ;
        public double NewItemWidth ;
        public double OldItemHeight ;
        public double NewItemHeight ;
        public double OldItemRotate ;
        public double NewItemRotate ;
        /// <summary>
        /// node节点点位信息
        /// </summary>
        public string OldPointsJson;
        /// <summary>
        /// node节点点位信息
        /// </summary>
        public string NewPointsJson;
       
        public PolygonPointChangeOperaterParam()
        {
            Action = SWOperationAction.PolygonChangePoint;
        }

        /// <summary>
        /// Always reports a change; neither the numbers nor the JSON are compared.
        /// </summary>
        public override bool CheckHasChanged()
        {

            return true;
        }

        public override void ConvertToHistoryInfo()
        {

            // The JSON is appended last, so it is the sixth part at index 5.
            OldAttribute = OldItemX.ToString() + OperaterParamBase.SP +
                OldItemY.ToString() + OperaterParamBase.SP +
                OldItemWidth.ToString() + OperaterParamBase.SP +
                OldItemHeight.ToString() + OperaterParamBase.SP +
                OldItemRotate.ToString() + OperaterParamBase.SP +
                OldPointsJson;
            NewAttribute = NewItemX.ToString() + OperaterParamBase.SP +
                NewItemY.ToString() + OperaterParamBase.SP +
                NewItemWidth.ToString() + OperaterParamBase.SP +
                NewItemHeight.ToString() + OperaterParamBase.SP +
                NewItemRotate.ToString() + OperaterParamBase.SP +
                NewPointsJson;
        }

        public override void Parse()
        {
            // Both strings are split before any field is assigned. There is no try/catch, so a
            // failure anywhere propagates to the caller.
            var oldArr = OldAttribute.SplitArray();
            var newArr = NewAttribute.SplitArray();
            OldItemX = oldArr[0].ToDouble();
            OldItemY = oldArr[1].ToDouble();
            OldItemWidth = oldArr[2].ToDouble();
            OldItemHeight = oldArr[3].ToDouble();
            OldItemRotate = oldArr[4].ToDouble();
            // The point data is kept as raw JSON text and is not parsed here.
            OldPointsJson = oldArr[5];
            NewItemX = newArr[0].ToDouble();
            NewItemY = newArr[1].ToDouble();
            NewItemWidth = newArr[2].ToDouble();
            NewItemHeight = newArr[3].ToDouble();
            NewItemRotate = newArr[4].ToDouble();
            NewPointsJson = newArr[5];

        }
    }
}
