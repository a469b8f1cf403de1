/*
 * Records the creation or deletion of a music selection part as one history entry holding the
 * whole part before and after. ConvertToHistoryInfo stores OldItem and NewItem as JSON in
 * OldAttribute and NewAttribute. Parse turns those strings back into SWMusicPart objects, so it
 * must only be given strings written that way.
 */
using TalmeRen.Entity.Elements.Media;
using TalmeRen.Enumerates;
using TalmeRen.ExMessageBox;
using TalmeRen.Utilities;

namespace BribeRex.HistoryCenter.OperaterParameter.MusicSelPart
{
    /// <summary>
    /// 创建音乐选段的历史参数
    /// </summary>
    public class CreateDeleteMusicSelPartItemOperaterParam : OperaterParamBase
    {
        public SWMusicPart OldItem;

        public SWMusicPart NewItem;

        public CreateDeleteMusicSelPartItemOperaterParam()
        {
            Action = SWOperationAction.MusicSelPartCreateOrDelete;
        }

        /// <summary>
        /// 检查属性是否发生变化
        /// </summary>
        /// <returns></returns>
        public override bool CheckHasChanged()
        {
            //音乐选段删除或者创建，都产生历史记录
            return true;
        }

        /// <summary>
        /// 转换为历史信息
        /// </summary>
        public override void ConvertToHistoryInfo()
        {
            OldAttribute = OldItem.ToJson();
            NewAttribute = NewItem.ToJson();
        }

        /// <summary>
        /// 开始解析 从oldattribute、newattribute和attribute中分别通过序列化实例化响应的对象
        /// </summary>
        public override void Parse()
        {
            try
            {
                OldItem = OldAttribute.ToObject<SWMusicPart>();
                NewItem = NewAttribute.ToObject<SWMusicPart>();
            }
            catch (System.Exception ex)
            {
                // A parse failure is shown in an error box instead of being thrown. Any item
                // already rebuilt before the failure keeps its new value.
                ShowMessageBox.ShowError(ex.Message, ex);
            }
        }
    }
}
