/*
 * COM collection of slide show windows; Count redeclares the base Collection count with new,
 * keeping DispId 11.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;

namespace Microsoft.Office.Interop.PowerPoint
{
	[ComImport]
	[DefaultMember("Item")]
	[Guid("91493456-5A91-11CF-8700-00AA0060263B")]
	public interface SlideShowWindows : Collection
	{
		[DispId(11)]
		new int Count
		{
			[DispId(11)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}
	}
}
