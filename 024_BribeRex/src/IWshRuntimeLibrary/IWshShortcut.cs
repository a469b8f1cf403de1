namespace IWshRuntimeLibrary {
    using System;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    /// <summary>
    /// Declares members for the WshShortcut class. This interface is created automatically through the coclass WshShortcut when you call CreateShortcut on a WshShell object.
    /// </summary>
    [Guid("F935DC23-1CF0-11D0-ADB9-00C04FD58A0B")]
    [ComImport()]
    [DefaultMember("FullName")]
    public interface IWshShortcut {
        
        /// <summary>
        /// <para>
        /// Path to the shortcut file. This property is read-only; the shortcut must be saved before IWshShortcut.FullName returns a value. 
        /// </para>
        /// </summary>
        [DispId(0)]
        string FullName {
            // Get-only, matching the read-only FullName, which returns a value only after the
            // shortcut is saved.
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            [DispId(0)]
            get;
        }
        
        /// <summary>
        /// <para>
        ///	The target program of the shortcut. This can be any type of file: a document, an executable, a folder, a drive; anything you can reach through My Computer. 
        /// </para>
        /// </summary>
        [DispId(1005)]
        string TargetPath {
            // DispId 1005 ties the property to its COM dispatch ID. Values are marshalled as COM
            // BSTR strings.
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            [DispId(1005)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(1005)]
            [param: MarshalAs(UnmanagedType.BStr)]
            [param: In()]
            set;
        }

        /// <summary>
        /// Writes the shortcut to its file; called after TargetPath is changed.
        /// </summary>
        void Save();
    }
}
