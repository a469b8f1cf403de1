namespace TalmeRen.Interface
{
    /// <summary>
    /// A designer item whose parts can be covered by a mask shade (tables, mind maps).
    /// </summary>
    public interface IShadable
    {
        void ShowHideMaskShadeLayer(bool isShow);
    }
}
