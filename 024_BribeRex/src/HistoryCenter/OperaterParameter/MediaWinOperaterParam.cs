/*
 * Marks a media window style edit as always changed, with the base's empty conversion.
 */
namespace BribeRex.HistoryCenter.OperaterParameter
{
    /// <summary>
    /// 媒体窗口样式修改参数
    /// </summary>
    public class MediaWinOperaterParam : OperaterParamBase
    {
        public override bool CheckHasChanged()
        {
            return true;
        }
    }
}
