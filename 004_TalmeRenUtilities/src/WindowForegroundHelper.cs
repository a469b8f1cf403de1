/*
 * Mouse-event bit flags, combined by OR, plus point and rectangle structs made only of private
 * 32-bit ints.
 */
using System;
using System.Windows.Forms;

namespace TalmeRen.Utilities
{
    [Flags]
    public enum MouseEventFlag : uint
    {
        Absolute = 0x8000,
        /// <summary>
        /// A press then release is LeftDown | LeftUp = 0x0006.
        /// </summary>
        LeftDown = 0x0002,
        LeftUp = 0x0004,
        MiddleDown = 0x0020,
        MiddleUp = 0x0040,
        Move = 0x0001,
        RightDown = 0x0008,
        RightUp = 0x0010,
        VirtualDesk = 0x4000,
        Wheel = 0x0800,
        XDown = 0x0080,
        XUp = 0x0100,
    }

    /// <summary>
    /// Default sequential layout keeps x then y as consecutive 32-bit ints.
    /// </summary>
    internal struct POINT
    {
        private int x;
        private int y;
    }

    internal struct RECT
    {
        private int left;
        private int top;
        private int right;
        private int bottom;

    }
}
