namespace TalmeRen.ExMessageBox
{
    /// <summary>
    /// Button groups of ShowMessageBox and WinShowMessageTip. The values are those of
    /// System.Windows.MessageBoxButton, which ShowMessageBox casts to; the other spellings that
    /// callers use name the same groups. None shows no buttons.
    /// </summary>
    public enum ExMessageBoxButton
    {
        None = -1,
        OK = 0,
        Ok = OK,
        OKCancel = 1,
        OkCancel = OKCancel,
        OKAndCancel = OKCancel,
        CancelOK = OKCancel,
        YesNoCancel = 3,
        YesNo = 4
    }

    /// <summary>
    /// Icons of ShowMessageBox and WinShowMessageTip, with the values of
    /// System.Windows.MessageBoxImage, which ShowMessageBox casts to. Success is used by the tip
    /// alone.
    /// </summary>
    public enum ExMessageBoxImage
    {
        None = 0,
        Hand = 16,
        Error = Hand,
        Question = 32,
        WaringQuestion = Question,
        Exclamation = 48,
        Warning = Exclamation,
        Waring = Exclamation,
        Asterisk = 64,
        Information = Asterisk,
        Info = Asterisk,
        Success = 128
    }

    /// <summary>
    /// The choice made in a ShowMessageBox dialog, with the values of
    /// System.Windows.MessageBoxResult, which ShowMessageBox casts from. Confirm is the Yes of a
    /// YesNo box.
    /// </summary>
    public enum ExMessageBoxResult
    {
        None = 0,
        OK = 1,
        Ok = OK,
        Cancel = 2,
        Yes = 6,
        Confirm = Yes,
        No = 7
    }
}
