namespace TalmeRen.Interface.Clipboard
{
    /// <summary>
    /// The editor's clipboard for designer items.
    /// </summary>
    public interface IClipboard
    {
        void Copy();

        void Cut();

        void Paste();
    }
}
