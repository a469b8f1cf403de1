using Microsoft.Office.Interop.PowerPoint;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;

namespace Microsoft.Office.Interop.PowerPoint
{
	/// <summary>
	/// Raised by PowerPoint when a slideshow ends. The ended presentation is passed as a COM
	/// interface.
	/// </summary>
	[TypeIdentifier("91493440-5a91-11cf-8700-00aa0060263b", "Microsoft.Office.Interop.PowerPoint.EApplication_SlideShowEndEventHandler")]
	public delegate void EApplication_SlideShowEndEventHandler([MarshalAs(UnmanagedType.Interface)][In] Presentation Pres);

}
