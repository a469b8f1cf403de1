/*
 * Adds mask state to an element: a stored clip-geometry string and an IsMasked flag that raises
 * change notification.
 */
using System.Windows;

namespace TalmeRen.Entity.Elements
{
    /// <summary>
    /// 可被遮罩的元素
    /// </summary>
    public class SWMaskableElement : SWElement
    {
        /// <summary>
        /// 被遮罩的几何数据
        /// </summary>
        public string MaskClipGeometryData { get; set; }

        private bool _IsMasked;
        /// <summary>
        /// 是否被遮罩
        /// </summary>
        public bool IsMasked
        {
            get { return _IsMasked; }
            set
            {
                _IsMasked = value;
                RaisePropertyChanged("IsMasked");
            }
        }

        /// <summary>
        /// 克隆一个新对象
        /// </summary>
        /// <param name="newID"></param>
        /// <returns></returns>
        public override SWElement Clone(bool newID = true)
        {
            // Same shallow copy as the base Clone, so MaskClipGeometryData and IsMasked carry
            // over; ID is replaced unless newID is false.
            SWMaskableElement newEle = this.MemberwiseClone() as SWMaskableElement;
            newEle.SetANewID(newID);
            return newEle;
        }
    }
}
