/*
 * Asks before clearing all searches. Each button records its choice in LeftChoice and sets
 * DialogResult, which closes the window, so a caller reads either after ShowDialog.
 */
using System.Windows;

namespace BeltaVel
{
    /// <summary>
    /// Asks before the whole list of searches is cleared.
    /// </summary>
    public sealed partial class ClearAllPrompt : Window
    {
        public enum Choice
        {
            cancel,
            clear
        }

        public ClearAllPrompt()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Closing without a button leaves this as cancel, the enum's default.
        /// </summary>
        public Choice LeftChoice { get; private set; }

        private void btnClear_Click(object sender, RoutedEventArgs e)
        {
            LeftChoice = Choice.clear;
            DialogResult = true;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            LeftChoice = Choice.cancel;
            DialogResult = false;
        }
    }
}
