/*
 * Slide show states read or set through SlideShowView.State; the implicit numbering gives Running
 * 1, Paused 2, BlackScreen 3, WhiteScreen 4 and Done 5.
 */
using Microsoft.Office.Interop.PowerPoint;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;

namespace Microsoft.Office.Interop.PowerPoint
{
	[Guid("FB066093-3DFF-4C61-9AE6-6C76C635FD55")]
	public enum PpSlideShowState
	{
		ppSlideShowRunning = 1,
		ppSlideShowPaused,
		ppSlideShowBlackScreen,
		ppSlideShowWhiteScreen,
		ppSlideShowDone
	}

}
