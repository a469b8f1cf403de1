namespace Microsoft.Shell
{
    /// <summary>
    /// Windows 消息（NativeMethods.MessageHandler 的参数类型）
    /// </summary>
    public enum WM
    {
        NULL = 0x0000
    }
}
