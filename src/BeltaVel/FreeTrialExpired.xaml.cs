/*
 * Trial-expired dialog with two paths: open a purchase page in the default browser, or show a
 * license-entry dialog and then read the stored key from the current user's registry and validate
 * it. If that raises no exception, it updates the view model from its DataContext and closes.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Microsoft.Win32;
using System.Windows.Forms;
using App2;

namespace BeltaVel
{
    public sealed partial class FreeTrialExpired : Window
    {
        public FreeTrialExpired()
        {
            InitializeComponent();
        }

        private void lnkPurchase_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                System.Diagnostics.ProcessStartInfo sInfo = new System.Diagnostics.ProcessStartInfo(@"http://www.softshop.example/purchase");
                // UseShellExecute lets the operating system pick the default handler for the
                // address, and ErrorDialog asks it to show its own error if none starts.
                sInfo.UseShellExecute = true;
                sInfo.ErrorDialog = true;
                System.Diagnostics.Process p = System.Diagnostics.Process.Start(sInfo);
            }
            catch (Exception)
            {
                // A failure to start the browser ends here with a message instead of propagating.
                System.Windows.MessageBox.Show("Unable to open default browser.Use IE browser to purchase BeltaVel");
            }
        }

        private void lnkEnterLicense_MouseDown(object sender, MouseButtonEventArgs e)
        {
            EnterLicense frm = new EnterLicense();
            frm.Owner = this;
            // ShowDialog blocks until the license dialog closes, and its result is not checked, so
            // the registry is read either way.
            bool? result = frm.ShowDialog();
            try
            {
              // A missing subkey or value raises an exception here, which the catch below absorbs,
              // so this window stays open.
              string  m_strKey = Registry.CurrentUser.OpenSubKey("Software").OpenSubKey("BeltaVel").GetValue("License").ToString();

                LicenseInfo obj = new LicenseInfo();

                // An exception from Validate also skips the view-model updates and Close.
                obj.Validate(m_strKey);

                (this.DataContext as SearchViewModel2).WindowTitle = "BeltaVel";
                (this.DataContext as SearchViewModel2).mainWin.splash.Visibility = System.Windows.Visibility.Hidden;
                (this.DataContext as SearchViewModel2).mainWin.MainGrid.Visibility = System.Windows.Visibility.Hidden;
                (this.DataContext as SearchViewModel2).IsTrue = true;
                
                this.Close();
            }
            catch (Exception)
            {
            }

        }

        private void button1_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult on a window shown with ShowDialog closes it and makes
            // ShowDialog return true.
            DialogResult = true;
        }
       
    }
}
