/*
 * Event data pairing any object payload with a file name that defaults to an empty string.
 */
using System;

namespace TalmeRen.Utilities.ExEventArgs
{
    public class CommonEventArgs : EventArgs
    {
        public object Args { get; set; }
        public string filename { get; set; }
        public CommonEventArgs(object objArgs, string name = "")
        {
            Args = objArgs; filename = name;
        }
    }
}
