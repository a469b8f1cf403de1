using TalmeRen.Entity.Cloud.Results;
using Newtonsoft.Json;

namespace TalmeRen.Entity.Game
{
    /// <summary>
    /// 游戏编辑参数
    /// </summary>
	public class SWGameEdit
    {
    }
}
