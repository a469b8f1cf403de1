namespace SolviVo.Windows
{
    /// <summary>
    /// What WinSwitchUserTip shows while TalmeRen restarts for another user.
    /// </summary>
    public enum SwitchUserStatus
    {
        Switching,
        Success,
        Failed
    }
}
