/*
 * 3D-shape element with an expand/pack time span that defaults to 2, a rotation centre, expand
 * offsets, an expansion kind and optional extension data. Of these properties, only IsExpanded
 * raises a change notification.
 */
using TalmeRen.Entity.Extension;
using TalmeRen.Entity.Elements;
using TalmeRen.Enumerates;

namespace TalmeRen.Entity.Elements.Extension
{
    /// <summary>
    /// 正方体模型：变化线
    /// </summary>
    public class SWGeometry3D : SWElement
    {
        public double ExpandPackTimeSpan { get; set; } = 2;

        public SWGeometry3D()
        {
            this.SwElementType = SWElementType.Geometry3D;
            this.IntStrokeThickness = 2;
            StrTypeName = "3D图形";
        }

        /// <summary>
        /// 风格
        /// </summary>
        public SWExtensionBase Data { get; set; }

       


        
        public double PackedRotateCenterPointX
        { get; set; }

        public double PackedRotateCenterPointY
        { get; set; }

        public double ExpandOffsetX
        { get; set; }

        public double ExpandOffsetY
        { get; set; }

        private bool _isExpanded;
        public bool IsExpanded
        {
            get { return _isExpanded; }
            set { _isExpanded = value; RaisePropertyChanged(nameof(IsExpanded)); }
        }

        public Cube3DExpansionType CubeExpansionType { get; set; }

        public override SWElement Clone(bool newID = true)
        {

            var result = MemberwiseClone() as SWGeometry3D;
            // The constructor does not set Data, so it may be null, and the null-conditional call
            // keeps null as null instead of throwing. MemberwiseClone has already copied all other
            // values.
            result.Data = Data?.Clone();

            result.SetANewID(newID);
            return result;


        }
    }
}
