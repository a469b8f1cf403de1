/*
 * COM view of a running slide show, giving its current slide, zoom, state and navigation calls.
 * PPTController drives Next, Previous, GotoSlide and Exit through it, and reads Slide.SlideIndex
 * after each slide change.
 */
using Microsoft.Office.Core;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;

namespace Microsoft.Office.Interop.PowerPoint
{
	[ComImport]
	[Guid("91493459-5A91-11CF-8700-00AA0060263B")]
	public interface SlideShowView
	{
		/// <summary>
		/// Zoom as a whole-number percentage; QrCodeHelper divides it by 100 to rescale the export
		/// size.
		/// </summary>
		[DispId(2003)]
		int Zoom
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(2003)]
			get;
		}

		[DispId(2004)]
		Slide Slide
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(2004)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		[DispId(2006)]
		PpSlideShowState State
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(2006)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			[DispId(2006)]
			set;
		}

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(2019)]
		void Next();

		[DispId(2020)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Previous();

		/// <summary>
		/// ResetSlide defaults to msoTrue; QuickPositioning passes msoTrue explicitly anyway.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(2021)]
		void GotoSlide([In] int Index, [In] MsoTriState ResetSlide = MsoTriState.msoTrue);

		[DispId(2025)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Exit();

		[DispId(2027)]
		int CurrentShowPosition
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(2027)]
			get;
		}
	}
}
