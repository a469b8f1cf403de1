/*
 * Delegate shape of the slide-change event; PPTController's handler matches it and receives the
 * show window.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;

namespace Microsoft.Office.Interop.PowerPoint
{
	public delegate void EApplication_SlideShowNextSlideEventHandler([MarshalAs(UnmanagedType.Interface)][In] SlideShowWindow Wn);

}
