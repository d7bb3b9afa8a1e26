/*
 * An About window whose handlers open a web page in the default browser when a text run is
 * clicked, and close the window from a button.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Diagnostics;

namespace BeltaVel {
    /// <summary>
    /// Interaction logic for About.xaml
    /// </summary>
    public sealed partial class About : Window {
        public About() {
            InitializeComponent();
        }

        private void Run_MouseDown(object sender, MouseButtonEventArgs e) {
            // UseShellExecute lets the shell open the address in the default browser, and
            // ErrorDialog shows an error dialog if that fails.
            var psi = new ProcessStartInfo("https://github.com/alvato/MadDogMonitor") { UseShellExecute = true, ErrorDialog = true };
            var process = Process.Start(psi);
            // Process.Start can return null, so the handle is disposed only if one came back.
            process?.Dispose();
            return;
        }

        private void button1_Click(object sender, RoutedEventArgs e) {
            Close();
        }
    }
}
