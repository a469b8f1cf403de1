/*
 * A Grid that owns its own NameScope, so child names register, resolve and are removed within this
 * canvas alone.
 */
using System.Windows;
using System.Windows.Controls;

namespace TalmeRen.Game.Controls
{
    /// <summary>
    /// 游戏画布：铺满页面的一层，游戏的各个界面按对齐方式和Margin放在上面，
    /// 并以名称登记在画布自己的名称范围内(LayoutFactory按名称查找和移除)。
    /// </summary>
    public class GameCanvas : Grid
    {
        public GameCanvas()
        {
            NameScope.SetNameScope(this, new NameScope());
        }
    }
}
