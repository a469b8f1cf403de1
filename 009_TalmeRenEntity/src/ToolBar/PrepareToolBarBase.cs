/*
 * Prepare-view toolbar item that adds nothing to TeachingToolBarBase.
 */
namespace TalmeRen.Entity.ToolBar
{
    public class PrepareToolBarBase : TeachingToolBarBase
    {
    }
}
