/*
 * Code-behind for the eraser marker control; its constructor loads the XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace TalmeRen.Ink
{
	/// <summary>
	/// EraserVisual.xaml 的交互逻辑
	/// </summary>
	public partial class EraserVisual : UserControl
	{
		public EraserVisual()
		{
			InitializeComponent();
		}
	}
}
