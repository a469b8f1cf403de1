namespace TalmeRen
{
    /// <summary>
    /// 屏幕显示方式，与 ScreenModeHelper.GetScreen() 的返回值相同（-1 为无法识别）
    /// </summary>
    public static class ScreenMode
    {
        /// <summary>
        /// 仅电脑屏幕
        /// </summary>
        public const int OnlyOneScreen = 0;

        /// <summary>
        /// 复制（两屏显示同一画面）
        /// </summary>
        public const int OneScreen = 1;

        /// <summary>
        /// 扩展（两个屏幕）
        /// </summary>
        public const int TwoScreen = 2;
    }

    /// <summary>
    /// 屏幕显示方式的另一组名称，值同 ScreenMode
    /// </summary>
    public static class EScreenType
    {
        public const int ID_FIRST = ScreenMode.OnlyOneScreen;

        public const int ID_ONE = ScreenMode.OneScreen;

        public const int ID_BOTH = ScreenMode.TwoScreen;
    }
}
