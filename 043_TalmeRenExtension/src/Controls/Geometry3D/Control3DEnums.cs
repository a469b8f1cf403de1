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
}
