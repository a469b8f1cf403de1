/*
 * One classify category as read from JSON: an Id, heading text under "content", a background path
 * under "image" and its answer strings under "children". Each setter stores the value and then
 * raises PropertyChanged under the matching property name.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

using Microsoft.Practices.Prism.ViewModel;

namespace TalmeRen.Entity.Game.Classify
{
    /// <summary>
    /// 游戏：分类
    /// </summary>
    [JsonObject]
    public class SWClassifyTitle : NotificationObject
    {
        /// <summary>
        /// Id has no JsonProperty, so under the opt-out default it is read and written under the
        /// key "Id". JSON without that key leaves it as Guid.Empty.
        /// </summary>
        public Guid Id
        {
            get
            {
                return id;
            }
            set
            {
                id = value;

                RaisePropertyChanged("Id");
            }
        }

        /// <summary>
        /// 题干
        /// </summary>
        [JsonProperty(PropertyName = "content")]
        public string StrTitleContent
        {
            get
            {
                return titleContent;
            }
            set
            {
                titleContent = value;

                RaisePropertyChanged("StrTitleContent");
            }
        }

        /// <summary>
        /// 背景
        /// </summary>
        [JsonProperty(PropertyName = "image")]
        public string StrTitleBackground
        {
            get
            {
                return titleBakcground;
            }
            set
            {
                titleBakcground = value;

                RaisePropertyChanged("StrTitleBackground");
            }
        }

        /// <summary>
        /// 中文选项答案
        /// </summary>
        [JsonProperty(PropertyName = "children")]
        public List<string> LstAnswers
        {
            get
            {
                return lstAnswers;
            }
            set
            {
                lstAnswers = value;

                RaisePropertyChanged("LstAnswers");
            }
        }

        #region 属性变量

        private Guid id;
        private string titleContent;
        private string titleBakcground;
        /// <summary>
        /// Only replacing LstAnswers notifies; List&lt;T&gt; raises nothing when items are added or
        /// removed.
        /// </summary>
        private List<string> lstAnswers;

        #endregion
    }
}
