using System;

namespace TalmeRen.Entity.Game
{
    /// <summary>
    /// 游戏内容改变事件参数
    /// </summary>
    public class GameContentChangedEventArgs : EventArgs
    {
        /// <summary>
        /// 变更前游戏内容（可能为空）
        /// </summary>
        public string StrOldContent { get; set; }
        /// <summary>
        /// 变更后游戏内容（可能为空）
        /// </summary>
        public string StrNewContent { get; set; }
    }
}
