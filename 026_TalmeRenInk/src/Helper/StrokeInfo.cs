/*
 * A per-device record that StrokeHelper keeps in its dictionary: a point count, the last accepted
 * point and the last timestamp.
 */
using System.Windows.Input;

namespace TalmeRen.Ink.Helper
{
    class StrokeInfo
    {
        public int DeviceId { get; set; }

        public int PrePointCount { get; set; }

        public StylusPoint LastPoint { get; set; }

        public int LastTime { get; set; }
    }
}
