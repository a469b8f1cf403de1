/*
 * Models a cloud response whose result key carries a list of SWGameListModel entries, built on
 * SWResponseMessage.
 */
using Newtonsoft.Json;
using TalmeRen.Entity.Cloud.Results;
using System.Collections.Generic;

namespace TalmeRen.Entity.Game
{
    /// <summary>
    /// 拉取的游戏列表结构
    /// </summary>
    [JsonObject]
    public class SWGameListModelCollection : SWResponseMessage
    {
        private List<SWGameListModel> lstSWCloudGame;

        /// <summary>
        /// 返回数据
        /// </summary>
        [JsonProperty(PropertyName = "result")]
        public List<SWGameListModel> LstSWCloudGame
        {
            // The getter creates an empty list on first read, so callers never see null, even
            // after null was assigned.
            get
            {
                if (null == lstSWCloudGame)
                {
                    lstSWCloudGame = new List<SWGameListModel>();
                }
                return lstSWCloudGame;
            }
            set
            {
                lstSWCloudGame = value;
                RaisePropertyChanged("LstSWCloudGame");
            }
        }
    }
}
