using System.Runtime.InteropServices;

namespace TalmeRen.Utilities
{
    public static partial class ScreenKeyBoardHelper
    {
        /// <summary>
        /// Windows 触摸键盘宿主（TabTip）的 COM 类
        /// </summary>
        [ComImport, Guid("4ce576fa-83dc-4F88-951c-9d0782b4e376")]
        class UIHostNoLaunch
        {
        }
    }
}
