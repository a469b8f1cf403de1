/*
 * Holds the process-wide Prism DelegateCommands for focus, brightness, start, stop, pause and
 * capture-mode switching, so views can bind to them statically. Only this assembly can assign
 * them. Each one stays null until a CameraService is built, and every later CameraService rebinds
 * all of them to itself.
 */
using Microsoft.Practices.Prism.Commands;

namespace TalmeRen.CameraLib
{
    public static class CameraCommand
    {
        public static DelegateCommand LockFocus { get; internal set;}
        public static DelegateCommand SetToAutoFocus { get; internal set; }
        public static DelegateCommand BrightnessAuto { get; internal set; }
        public static DelegateCommand BrightnessMinus { get; internal set; }
        public static DelegateCommand BrightnessPlus { get; internal set; }

        public static DelegateCommand CameraStart { get; internal set; }
        public static DelegateCommand CameraStop { get; internal set; }
        public static DelegateCommand CameraPause{ get; internal set; }

        public static DelegateCommand SwitchPhotoMode { get; internal set;}
        public static DelegateCommand SwitchTextMode { get; internal set; }
        public static DelegateCommand SwitchDynamicMode { get; internal set; }
    }
}
