/*
 * Dialog for choosing a folder. Cancel closes it with false, and the other button closes it with
 * true only when the typed path is an existing directory.
 */
using App2;
using System.IO;
using System.Windows;
namespace BeltaVel
{
	public sealed partial class ChooseSavePathWindow : Window
	{
		public ChooseSavePathWindow()
		{
			this.InitializeComponent();
		}

		private void Button_Click(object sender, RoutedEventArgs e)
		{
			base.DialogResult = false;
		}

		private void Button_Click_1(object sender, RoutedEventArgs e)
		{
			if (this.DirectoryPathBox.Text == null)
			{
				System.Windows.MessageBox.Show(StringTable.Get(5311), StringTable.Get(5418), MessageBoxButton.OK);
			}
			else
			{
				if (Directory.Exists(this.DirectoryPathBox.Text))
				{
					base.DialogResult = true;
					return;
				}
				// The path does not exist, so the window stays open after this message.
				System.Windows.MessageBox.Show(StringTable.Get(5449));
			}
		}
	}
}
