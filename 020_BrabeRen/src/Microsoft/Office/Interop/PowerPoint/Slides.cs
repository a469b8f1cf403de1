/*
 * COM collection of a presentation's slides. Count, which GetSlideCount returns, redeclares the
 * base count under DispId 11. The indexer takes an object sent as a VARIANT and uses DispId 0, the
 * default member.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;

namespace Microsoft.Office.Interop.PowerPoint
{
	[Guid("91493469-5A91-11CF-8700-00AA0060263B")]
	[ComImport]
	public interface Slides : Collection
	{
		[DispId(11)]
		new int Count
		{
			[DispId(11)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		[DispId(0)]
		Slide this[[MarshalAs(UnmanagedType.Struct)][In] object Index]
		{
			[DispId(0)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}
	}

}
