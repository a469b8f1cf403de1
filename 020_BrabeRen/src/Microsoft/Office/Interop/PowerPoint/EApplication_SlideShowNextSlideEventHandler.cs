using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;

namespace Microsoft.Office.Interop.PowerPoint
{
	/// <summary>
	/// Raised by PowerPoint on each slide change in a show. The window carries the view with the
	/// new slide.
	/// </summary>
	[TypeIdentifier("91493440-5a91-11cf-8700-00aa0060263b", "Microsoft.Office.Interop.PowerPoint.EApplication_SlideShowNextSlideEventHandler")]
	public delegate void EApplication_SlideShowNextSlideEventHandler([MarshalAs(UnmanagedType.Interface)][In] SlideShowWindow Wn);

}
