/*
 * Event data shared by progress, message, error and animation notifications. It mixes settable
 * properties with public fields. Every constructor assigns only its own arguments, so all other
 * members keep defaults: 0 for ints, null for Error, Message, Title, obj and both rectangles, and
 * the first enum value for Type and Property.
 */
using System;
using TalmeRen.Enumerates;

namespace TalmeRen.Utilities.ExEventArgs
{
    public class ProgressHandleEventArgs : EventArgs
    {
        public int MaxValue { get; set; }
        public int Value { get; set; }
        public int ProgressValue { get; set; }
        /// <summary>
        /// Null unless the Exception constructor was used or the field is assigned.
        /// </summary>
        public Exception Error;       
        public string[] Message;
        public AnimationType Type;
        public string Title;
        public AnimationOperaterType Property;
        public object obj;

        public ProgressHandleEventArgs() { }

        public ProgressHandleEventArgs(AnimationType type, string title="")
        {
            Type = type;
            Title = title;
        }
        /// <summary>
        /// Clip专用
        /// </summary>
        public System.Drawing.Rectangle? Rectangle { get; set; }
        /// <summary>
        /// Rectangle01 stays null unless the two-rectangle constructor sets it.
        /// </summary>
        public System.Drawing.Rectangle? Rectangle01 { get; set; }
        /// <summary>
        /// No constructor sets this, so it is 0 unless assigned.
        /// </summary>
        public int ScreenCount { get; set; }
        /// <summary>
        /// Both rectangles become non-null here, while ScreenCount stays 0.
        /// </summary>
        public ProgressHandleEventArgs(AnimationType type, System.Drawing.Rectangle rect, System.Drawing.Rectangle rect01, string title = "")
        {
            Type = type;
            Title = title;
            Rectangle = rect;
            Rectangle01 = rect01;
        }

        /// <summary>
        /// obj defaults to null when no value is given.
        /// </summary>
        public ProgressHandleEventArgs(AnimationOperaterType property, object value = null)
        {
            Property = property;
            this.obj = value;
        }
        /// <summary>
        /// MaxValue and Value are set together here; ProgressValue stays 0.
        /// </summary>
        public ProgressHandleEventArgs(int maxValue, int value)
        {
            this.MaxValue = maxValue;
            this.Value = value;
        }
        public ProgressHandleEventArgs(string[] message)
        {
            this.Message = message;
        }
        public ProgressHandleEventArgs(int progressValue)
        {
            this.ProgressValue = progressValue;
        }

        public ProgressHandleEventArgs(Exception error)
        {
            this.Error = error;
        }
    }
}
