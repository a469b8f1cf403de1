/*
 * Implementers supply Clone, which returns an SWExtensionBase instance.
 */
namespace TalmeRen.Entity.Extension
{
    /// <summary>
    /// 扩展对象的深度复制
    /// </summary>
    public interface IExtensionObjClone
    {
        SWExtensionBase Clone();
    }
}
