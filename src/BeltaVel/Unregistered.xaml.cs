/*
 * Shows a startup notice that cannot be closed for ten seconds: a one-second DispatcherTimer
 * counts down, the window's system menu is removed on load, and the Closing handler cancels any
 * close while seconds remain. Once the count reaches zero, or a license is entered and read back
 * from the registry without an exception, closing the window opens MainWindow.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Threading;
using Microsoft.Win32;
using App2;

namespace BeltaVel
{
    public partial class Unregistered : Window
    {
        private DispatcherTimer continueTimer = new DispatcherTimer();
        /// <summary>
        /// Window_Closing treats any value above zero as not yet closable.
        /// </summary>
        private int secondsRemaining = 10;

        public Unregistered()
        {
            InitializeComponent();
            continueTimer.Tick += new EventHandler(continueTimer_Tick);
            // 1000 ms per tick, so ten ticks take the counter from 10 to 0 about ten seconds after
            // construction.
            continueTimer.Interval = new TimeSpan(0, 0, 0, 0, 1000);
            CountdownLabel.Content = StringTable.Get(6396) + secondsRemaining.ToString() + StringTable.Get(6461);
            continueTimer.Start();
        }

        private void button3_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void button2_Click(object sender, RoutedEventArgs e)
        {
            // The dialog's result is not examined; the registry read below decides whether the
            // notice goes away.
            EnterLicense enterLicense = new EnterLicense();
            enterLicense.Owner = this;
            enterLicense.ShowDialog();

            try
            {
                // Any exception, including a missing key along this chain or one raised by
                // Validate, makes the handler return with the countdown running and the window
                // open.
                string licenseKey = Registry.CurrentUser
                    .OpenSubKey(StringTable.Get(174))
                    .OpenSubKey(StringTable.Get(191))
                    .GetValue(StringTable.Get(208))
                    .ToString();
                LicenseInfo license = new LicenseInfo();
                license.Validate(licenseKey);
            }
            catch (Exception)
            {
                return;
            }

            continueTimer.Stop();
            // Zeroed before Close so Window_Closing lets the close through and opens MainWindow.
            secondsRemaining = 0;
            Close();
        }

        private void continueTimer_Tick(object sender, EventArgs e)
        {
            secondsRemaining--;
            CountdownLabel.Content = StringTable.Get(6396) + secondsRemaining.ToString() + StringTable.Get(6461);
            // Ticks run 9, 8, down to 0; at zero the text is replaced, the close button is enabled
            // and the timer stops, so the count never goes below zero.
            if (secondsRemaining == 0)
            {
                CountdownLabel.Content = StringTable.Get(6480);
                CloseButton.IsEnabled = true;
                continueTimer.Stop();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            IntPtr handle = new WindowInteropHelper(this).Handle;
            // Clearing the WS_SYSMENU bit removes the title bar's system menu and close box,
            // leaving the window's own buttons as the way out.
            SetWindowLong(handle, GWL_STYLE, GetWindowLong(handle, GWL_STYLE) & ~WS_SYSMENU);
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Every close attempt is cancelled while seconds remain; after that, closing this
            // notice opens the main window.
            if (secondsRemaining > 0)
            {
                e.Cancel = true;
            }
            else
            {
                new MainWindow().Show();
            }
        }

        private void lnkPurchase_MouseDown(object sender, MouseButtonEventArgs e)
        {
            MessageBox.Show(StringTable.Get(6511));
        }
    }
}
