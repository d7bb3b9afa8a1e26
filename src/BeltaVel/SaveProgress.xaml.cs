/*
 * A WPF window whose code only loads its XAML-defined content.
 */
using System.Windows;
namespace BeltaVel
{
	public sealed partial class SaveProgress : Window
	{
		public SaveProgress()
		{
			this.InitializeComponent();
		}
	}
}
