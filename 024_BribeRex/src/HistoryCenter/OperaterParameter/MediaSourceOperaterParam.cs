/*
 * Marks a media switch as changed on every call, keeping the base class's empty conversion and
 * parsing.
 */
namespace BribeRex.HistoryCenter.OperaterParameter
{
    /// <summary>
    /// 切换媒体，重复视频
    /// </summary>
    public class MediaSourceOperaterParam : OperaterParamBase
    {
        public override bool CheckHasChanged()
        {
            return true;
        }
    }

}
