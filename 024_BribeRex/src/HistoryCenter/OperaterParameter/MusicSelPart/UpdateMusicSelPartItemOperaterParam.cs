/*
 * Records an edit to a music selection part. For both the old and the new state it stores one
 * SP-joined string of the part's ID, index, start time, end time and play interval.
 * ConvertToHistoryInfo builds the two strings and Parse reads them back by position, so the field
 * order in both methods must stay the same. CheckHasChanged always returns true, so every edit
 * produces an entry.
 */
using TalmeRen.Enumerates;
using TalmeRen.ExMessageBox;
using TalmeRen.Utilities;
using System;

namespace BribeRex.HistoryCenter.OperaterParameter.MusicSelPart
{
    /// <summary>
    /// 音选片段的历史参数
    /// </summary>
    public class UpdateMusicSelPartItemOperaterParam : OperaterParamBase
    {
        public Guid ID { get; set; }

        /// <summary>
        /// 旧播放次数
        /// </summary>
        public int OldIndex { get; set; }

        /// <summary>
        /// 新播放次数
        /// </summary>
        public int NewIndex { get; set; }

        /// <summary>
        /// 开始时间
        /// </summary>
        public double OldStartTime { get; set; }

        /// <summary>
        /// 新开始时间
        /// </summary>
        public double NewStartTime { get; set; }

        /// <summary>
        /// 结束时间
        /// </summary>
        public double OldEndTime { get; set; }

        /// <summary>
        /// 新结束时间
        /// </summary>
        public double NewEndTime { get; set; }


        /// <summary>
        /// 播放间隔时间
        /// </summary>
        public decimal OldPlayInterval { get; set; }

        /// <summary>
        /// 新播放间隔时间
        /// </summary>
        public decimal NewPlayInterval { get; set; }



        public UpdateMusicSelPartItemOperaterParam()
        {
            Action = SWOperationAction.UpdateMusicSelPartInfo;
        }

        /// <summary>
        /// 检查属性是否发生变化
        /// </summary>
        /// <returns></returns>
        public override bool CheckHasChanged()
        {
            return true;
        }

        /// <summary>
        /// 转换为历史信息
        /// </summary>
        public override void ConvertToHistoryInfo()
        {
            // Five fields in fixed order: 0 ID, 1 index, 2 start time, 3 end time, 4 interval. For
            // example, index 2, start 1.5, end 4 and interval 0.5 give the ID, 2, 1.5, 4 and 0.5
            // joined by SP.
            OldAttribute = ID + SP + OldIndex + SP + OldStartTime + SP + OldEndTime + SP + OldPlayInterval;
            NewAttribute = ID + SP + NewIndex + SP + NewStartTime + SP + NewEndTime + SP + NewPlayInterval;
        }

        /// <summary>
        /// 开始解析 从oldattribute、newattribute和attribute中分别通过序列化实例化响应的对象
        /// </summary>
        public override void Parse()
        {
            try
            {
                var oldAttr = OldAttribute.SplitArray();
                OldIndex = int.Parse(oldAttr[1]);
                OldStartTime = double.Parse(oldAttr[2]);
                OldEndTime = double.Parse(oldAttr[3]);
                OldPlayInterval = decimal.Parse(oldAttr[4]);

                var newAttr = NewAttribute.SplitArray();
                NewIndex = int.Parse(newAttr[1]);
                NewStartTime = double.Parse(newAttr[2]);
                NewEndTime = double.Parse(newAttr[3]);
                NewPlayInterval = decimal.Parse(newAttr[4]);

                // ID is read only from the new string's first field; the old string's first field
                // is skipped.
                ID = Guid.Parse(newAttr[0]);
            }
            catch (System.Exception ex)
            {
                // Errors are shown rather than rethrown, so fields parsed before the failing one
                // stay updated. A bad start time in the new string leaves the old values and
                // NewIndex set but ID unchanged.
                ShowMessageBox.ShowError(ex.Message, ex);
            }
        }
    }
}
