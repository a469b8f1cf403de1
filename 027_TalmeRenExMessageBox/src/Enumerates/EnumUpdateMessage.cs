namespace TalmeRen.ExMessageBox.Enumerates
{
    /// <summary>
    /// What UpdateMessageWindow tells: that the latest version is installed, or that the update
    /// failed.
    /// </summary>
    public enum EnumUpdateMessage
    {
        LatestVersion,
        Error
    }
}
