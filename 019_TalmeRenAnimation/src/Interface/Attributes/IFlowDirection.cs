/*
 * Marks an animation with a settable flow direction taken from AnimationFlowDirection's four
 * values.
 */
using TalmeRen.Animation.Enumerates;

namespace TalmeRen.Animation.Interface.Attributes
{
    /// <summary>
    /// 飞入/百叶窗等方向属性
    /// </summary>
    public interface IFlowDirection
    {
        AnimationFlowDirection FlowDirection { get; set; }
    }
}
