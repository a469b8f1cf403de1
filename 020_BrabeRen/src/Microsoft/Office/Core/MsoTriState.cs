using System.Runtime.InteropServices;

namespace Microsoft.Office.Core
{
	[TypeIdentifier("2df8d04c-5bfa-101b-bde5-00aa0044de52", "Microsoft.Office.Core.MsoTriState")]
	public enum MsoTriState
	{
		/// <summary>
		/// Office's true value is -1, not 1. msoCTrue is a separate member with the value 1.
		/// </summary>
		msoTrue = -1,
		msoFalse,
		msoCTrue = 1,
		msoTriStateToggle = -3,
		/// <summary>
		/// This member follows -3, so it takes the value -2.
		/// </summary>
		msoTriStateMixed
	}

}
