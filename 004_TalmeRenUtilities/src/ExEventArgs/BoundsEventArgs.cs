/*
 * Event data carrying one WPF Rect; the constructor and the Bounds property share the same backing
 * field.
 */
using System;
using System.Windows;

namespace TalmeRen.Utilities.ExEventArgs
{
    public class BoundsEventArgs : EventArgs
    {
        private Rect bounds;
        public Rect Bounds
        {
            get
            {
                return this.bounds;
            }
            set
            {
                this.bounds = value;
            }
        }
        public BoundsEventArgs(Rect bounds)
        {
            this.bounds = bounds;
        }
    }
}
