/*
 * COM collection of shapes, enumerable through IEnumerable, that declares only AddPicture.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;

namespace Microsoft.Office.Interop.PowerPoint
{
	[ComImport]
	[DefaultMember("Item")]
	[Guid("91493475-5A91-11CF-8700-00AA0060263B")]
	public interface Shapes : IEnumerable
	{
		/// <summary>
		/// Inserts an image file as a picture at Left and Top; Width and Height default to -1 when
		/// not given, and the link and save flags are MsoTriState values.
		/// </summary>
		[DispId(15)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		Shape AddPicture([MarshalAs(UnmanagedType.BStr)][In] string FileName, [In] Microsoft.Office.Core.MsoTriState LinkToFile, [In] Microsoft.Office.Core.MsoTriState SaveWithDocument, [In] float Left, [In] float Top, [In] float Width = -1f, [In] float Height = -1f);
	}
}
