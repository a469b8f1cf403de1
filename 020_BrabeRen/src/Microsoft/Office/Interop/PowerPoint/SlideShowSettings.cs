/*
 * COM interface whose Run starts a slide show and returns its window; EnterSlideMode calls it on
 * the thread pool and discards the window.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;

namespace Microsoft.Office.Interop.PowerPoint
{
	[Guid("9149345A-5A91-11CF-8700-00AA0060263B")]
	[ComImport]
	public interface SlideShowSettings
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		[DispId(2008)]
		SlideShowWindow Run();
	}
}
