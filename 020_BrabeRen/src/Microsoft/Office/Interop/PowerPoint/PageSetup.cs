/*
 * COM interface for a presentation's page setup, exposing slide height and slide width as readable
 * and writable floats under DispIds 2004 and 2005.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;

namespace Microsoft.Office.Interop.PowerPoint
{
	[Guid("91493466-5A91-11CF-8700-00AA0060263B")]
	[ComImport]
	public interface PageSetup
	{
		/// <summary>
		/// The getter and setter share the property's DispId, as every accessor here does.
		/// </summary>
		[DispId(2004)]
		float SlideHeight
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(2004)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(2004)]
			[param: In]
			set;
		}

		[DispId(2005)]
		float SlideWidth
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(2005)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(2005)]
			[param: In]
			set;
		}
	}
}
