/*
 * Dialog that takes an activation key, checks it with a remote license service over basic HTTP,
 * then stores the trimmed key under a current-user registry key and closes with a true dialog
 * result.
 */
using App2;
using Microsoft.Win32;
using System;
using System.IO;
using System.ServiceModel;
using System.Windows;
using System.Windows.Controls;
namespace BeltaVel
{
	public sealed partial class EnterLicense : Window
	{
		public EnterLicense()
		{
			this.InitializeComponent();
		}

		private void button2_Click(object sender, RoutedEventArgs e)
		{
			base.Close();
		}

		private void button1_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				EndpointAddress remoteAddress;
				LicenseServiceClient licenseServiceClient;
				LicenseInfo licenseInfo = new LicenseInfo();
				licenseInfo.SetActivationKey(this.LicenseTextBox.Text.Trim());
				try
				{
					MessageBoxResult messageBoxResult = System.Windows.MessageBox.Show(StringTable.Get(5741));
					remoteAddress = new EndpointAddress(StringTable.Get(5858));
					licenseServiceClient = new LicenseServiceClient(new BasicHttpBinding(), remoteAddress);
					// The service gets the machine's MAC address and the untrimmed box text; any
					// result other than 1 is turned into the rejection exception.
					int num = licenseServiceClient.CheckLicense(licenseInfo.Machine.MacAddress, this.LicenseTextBox.Text);
					if (num != 1)
					{
						string message = StringTable.Get(5941);
						throw new Exception(message);
					}
				}
				catch (Exception ex)
				{
					if (ex.Message != null)
					{
						MessageBoxResult messageBoxResult = System.Windows.MessageBox.Show(ex.Message);
						// Only the rejection message is rethrown to the outer handler; any other
						// exception is shown and then falls through, so the key is still stored.
						if (ex.Message == StringTable.Get(5941))
						{
							throw;
						}
					}
				}
				RegistryKey registryKey = Registry.CurrentUser.CreateSubKey(StringTable.Get(5972));
				registryKey.SetValue(StringTable.Get(208), this.LicenseTextBox.Text.Trim());
				MessageBoxResult messageBoxResult2 = System.Windows.MessageBox.Show(StringTable.Get(6007), StringTable.Get(6074), MessageBoxButton.OK, MessageBoxImage.Asterisk);
				// Setting this lets a ShowDialog caller see true; closing by the other button
				// leaves it unset.
				base.DialogResult = new bool?(true);
				base.Close();
			}
			catch (Exception)
			{
				MessageBoxResult messageBoxResult2 = System.Windows.MessageBox.Show(StringTable.Get(6101), StringTable.Get(5941), MessageBoxButton.OK, MessageBoxImage.Exclamation);
			}
		}

		private void btnPaste_Click(object sender, RoutedEventArgs e)
		{
			this.LicenseTextBox.Text = System.Windows.Clipboard.GetText();
		}
	}
}
