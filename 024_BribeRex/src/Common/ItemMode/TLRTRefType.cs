namespace BribeRex.Common.ItemMode
{
    /// <summary>
    /// Expansion types of a 3-D solid, as its Geometry3D control reports them in CurModelType.
    /// </summary>
    public static class TLRTRefType
    {
        /// <summary>
        /// The whole solid, not unfolded.
        /// </summary>
        public const int FullRefType = 0;
    }
}
