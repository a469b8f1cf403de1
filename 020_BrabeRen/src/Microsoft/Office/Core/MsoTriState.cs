/*
 * Office tri-state flags; the implicit values make msoFalse 0 and msoTriStateMixed -2.
 */
using System.Runtime.InteropServices;

namespace Microsoft.Office.Core
{
	public enum MsoTriState
	{
		msoTrue = -1,
		msoFalse,
		msoCTrue = 1,
		msoTriStateToggle = -3,
		msoTriStateMixed
	}

}
