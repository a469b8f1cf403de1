namespace TalmeRen.Cloud
{
    /// <summary>
    /// The kinds of login that CloudCenter.Login switches on, as its callers pass them.
    /// </summary>
    public static class LoginType
    {
        public const string PasswordLogin = "PasswordLogin";

        public const string VerificationCodelogin = "VerificationCodelogin";

        public const string USBLogin = "USBLogin";

        public const string TicketLogin = "TicketLogin";
    }
}
