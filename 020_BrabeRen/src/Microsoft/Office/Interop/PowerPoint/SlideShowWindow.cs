/*
 * COM interface for the window a slide show runs in, giving its view, its owning presentation, and
 * its position and size as floats. QrCodeHelper truncates Left, Top, Width and Height to ints to
 * find the monitor the show is on. PPTController reaches the view through it for each navigation
 * call and for the current slide index.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;

namespace Microsoft.Office.Interop.PowerPoint
{
	[Guid("91493453-5A91-11CF-8700-00AA0060263B")]
	[ComImport]
	public interface SlideShowWindow
	{
		[DispId(2003)]
		SlideShowView View
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(2003)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		/// <summary>
		/// msoTrue while this show window is the active window.
		/// </summary>
		Microsoft.Office.Core.MsoTriState Active { get; }

		/// <summary>
		/// PPTController.GetTitle reads the presentation's Name through this link.
		/// </summary>
		[DispId(2004)]
		Presentation Presentation
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Interface)]
			[DispId(2004)]
			get;
		}

		[DispId(2006)]
		float Left
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(2006)]
			get;
			[DispId(2006)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}

		[DispId(2007)]
		float Top
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(2007)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(2007)]
			[param: In]
			set;
		}

		[DispId(2008)]
		float Width
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(2008)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(2008)]
			[param: In]
			set;
		}

		[DispId(2009)]
		float Height
		{
			[DispId(2009)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[DispId(2009)]
			[param: In]
			[MethodImpl(MethodImplOptions.InternalCall)]
			set;
		}
	}

}
