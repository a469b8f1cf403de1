namespace TalmeRen.Extension.Controls.Geometry3D
{
    /// <summary>
    /// Expand and pack cycle: packed, expanding, expanded, packing.
    /// </summary>
    public enum AnimationState
    {
        STATE_PACKED = 0,
        STATE_EXPANDING = 1,
        STATE_EXPANDED = 2,
        STATE_PACKING = 3,
    }

    public enum TDType
    {
        Type_Cube = 1,
        Type_Cylinder = 2,
        Type_Cone = 3,
        Type_Round = 4,
        TruncatedCone = 5,
        // Names other parts use for the members above.
        Cube = Type_Cube,
        Cylinder = Type_Cylinder,
        Cone = Type_Cone,
        Round = Type_Round,
    }

    /// <summary>
    /// Cube nets: 0 is the packed cube, 1 to 11 the nets in Cube3DExpansionType's order.
    /// </summary>
    public enum E_3DMODEL_EXPAND_TYPE
    {
        停靠正方形 = 0,
        左右 = 1,
        仰靠正方形 = 2,
        倒翻正方形 = 3,
        前后展开扩展 = 4,
        左右展开扩展 = 5,
        向前翻折扩展 = 6,
        左右略扩展 = 7,
        左后略扩展 = 8,
        后略扩展 = 9,
        前左略扩展 = 10,
        侧正左右 = 11,
    }
}
