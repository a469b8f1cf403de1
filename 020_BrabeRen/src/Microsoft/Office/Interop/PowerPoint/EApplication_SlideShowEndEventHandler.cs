/*
 * COM event delegate for the end of a slide show, receiving the presentation as a COM interface.
 */
using Microsoft.Office.Interop.PowerPoint;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;

namespace Microsoft.Office.Interop.PowerPoint
{
	public delegate void EApplication_SlideShowEndEventHandler([MarshalAs(UnmanagedType.Interface)][In] Presentation Pres);

}
