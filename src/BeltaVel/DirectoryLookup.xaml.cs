using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.IO;
using System.Windows.Threading;

namespace BeltaVel
{
    /// <summary>
    /// Interaction logic for DirectoryLookup.xaml
    /// </summary>
    public sealed partial class DirectoryLookup : UserControl
    {
        public static DependencyProperty TextProperty = DependencyProperty.Register
            (App2.StringTable.c797cc79fedab81b8c7d1611a05799023(3501), typeof(string), typeof(DirectoryLookup));
        public static readonly DependencyProperty EnterKeyCommandProperty =
            DependencyProperty.Register(App2.StringTable.c797cc79fedab81b8c7d1611a05799023(3510), typeof(object), typeof(DirectoryLookup));
        public static readonly DependencyProperty EnterKeyCommandParameterProperty =
            DependencyProperty.Register(App2.StringTable.c797cc79fedab81b8c7d1611a05799023(3541), typeof(object), typeof(DirectoryLookup));

        /// <summary>
        /// Bindings and styles write through SetValue and skip this setter, so only code that
        /// assigns Text directly also updates DirectoryTextBox.
        /// </summary>
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set
            {
                SetValue(TextProperty, value);
                this.DirectoryTextBox.Text = value;
            }
        }

        public ICommand EnterKeyCommand
        {
            get { return (ICommand)GetValue(EnterKeyCommandProperty); }
            set { SetValue(EnterKeyCommandProperty, value); }
        }

        public object EnterKeyCommandParameter
        {
            get { return GetValue(EnterKeyCommandParameterProperty); }
            set { SetValue(EnterKeyCommandParameterProperty, value); }
        }
        private DispatcherTimer dropDownTimer = new DispatcherTimer();
        private DispatcherTimer lostFocusTimer = new DispatcherTimer();

        public DirectoryLookup()
        {
            InitializeComponent();
            // Passing true lets this handler run even after the ComboBox has already marked the
            // arrow or Oem5 key as handled.
            this.DirectoryComboBox.AddHandler(KeyDownEvent, new KeyEventHandler(cboDirectory_KeyDown), true);
            this.dropDownTimer.Tick += new EventHandler(dropDownTimer_Tick);
            this.dropDownTimer.Interval = new TimeSpan(0, 0, 0, 0, 700);
            this.lostFocusTimer.Tick += new EventHandler(lostFocusTimer_Tick);
            this.lostFocusTimer.Interval = new TimeSpan(0, 0, 0, 0, 700);
        }

        void lostFocusTimer_Tick(object sender, EventArgs e)
        {
            if (DirectoryTextBox.IsFocused == false)
            {
                if (DirectoryComboBox.IsKeyboardFocusWithin == false)
                {
                    DirectoryComboBox.IsDropDownOpen = false;
                    this.lostFocusTimer.Stop();
                }
            }
        }

        /// <summary>
        /// The early returns leave the timer running, so it keeps ticking every 700 ms and keeps
        /// the drop-down closed until a tick gets past both checks.
        /// </summary>
        void dropDownTimer_Tick(object sender, EventArgs e)
        {
            if (DirectoryTextBox.IsFocused == false)
            {
                // this prevent the drop down from opening back up when it should be closed
                // (for example when you are using the mouse)
                DirectoryComboBox.IsDropDownOpen = false;
                return;
            }
            if (Directory.Exists(DirectoryTextBox.Text))
            {
                // we need this b/c the directory is valid on its own, but it's
                // assuming it's a trailing part before the next inner folder
                if (!DirectoryTextBox.Text.EndsWith(App2.StringTable.c797cc79fedab81b8c7d1611a05799023(2563)))
                {
                    DirectoryComboBox.IsDropDownOpen = false;
                    return;
                }
            }
            // stop it
            this.dropDownTimer.Stop();
            // The selection is cleared so an old pick is not copied back into the text when the
            // drop-down next closes.
            DirectoryComboBox.SelectedIndex = -1;
            // get a string that is just the folder name we're looking for
            string currentFolder = "";
            string currentPath = "";
            // If the text lacks string-table entry 2563, currentFolder and currentPath both stay
            // empty and no list is built.
            if (DirectoryTextBox.Text.Contains(App2.StringTable.c797cc79fedab81b8c7d1611a05799023(2563)))
            {
                // Everything after the last occurrence of entry 2563 is the partial folder name.
                // Everything up to and including it is the parent path. Text that ends with the
                // entry gives an empty name, so every subfolder is listed.
                currentFolder = DirectoryTextBox.Text.Substring(DirectoryTextBox.Text.LastIndexOf(App2.StringTable.c797cc79fedab81b8c7d1611a05799023(2563)) + 1, DirectoryTextBox.Text.Length - (DirectoryTextBox.Text.LastIndexOf(App2.StringTable.c797cc79fedab81b8c7d1611a05799023(2563)) + 1));
                currentPath = DirectoryTextBox.Text.Substring(0, DirectoryTextBox.Text.LastIndexOf(App2.StringTable.c797cc79fedab81b8c7d1611a05799023(2563)) + 1);
            }
            
            if (Directory.Exists(currentPath))
            {
                // clear old items
                DirectoryComboBox.Items.Clear();
                // get the folders within the current path, loop, get their names
                string[] folders;
                try
                {
                    folders = Directory.GetDirectories(currentPath);
                }
                catch (UnauthorizedAccessException)
                {
                    // A folder the account may not list offers no suggestions.
                    folders = new string[0];
                }
                string folderName;
                foreach (string folder in folders)
                {
                    if (currentFolder.Length > 0)
                    {
                        folderName = folder.Substring(folder.LastIndexOf(App2.StringTable.c797cc79fedab81b8c7d1611a05799023(2563)) + 1, folder.Length - (folder.LastIndexOf(App2.StringTable.c797cc79fedab81b8c7d1611a05799023(2563)) + 1));
                        // This is a case-insensitive prefix match under the current culture. The
                        // full path is what gets stored, not the bare name.
                        if (folderName.StartsWith(currentFolder, StringComparison.CurrentCultureIgnoreCase))
                        {
                            DirectoryComboBox.Items.Add(folder);
                        }
                    }
                    else
                    {
                        // no search phrase, add all options
                        DirectoryComboBox.Items.Add(folder);
                    }
                }
                // typically, filling the list causes the control to open back up, but we could still need to this same method in pathological cases
                try
                {
                    if (DirectoryComboBox.IsDropDownOpen == false)
                    {
                        DirectoryComboBox.IsDropDownOpen = true;
                        // if it opened, then begin tracking it for auto closing
                        if (this.lostFocusTimer.IsEnabled == false)
                        {
                            this.lostFocusTimer.Start();
                        }
                    }
                }
                catch (Exception)
                {
                    // The timer was already stopped, so no new attempt is made until the text
                    // changes again.
                    DirectoryComboBox.IsDropDownOpen = false;
                }
            }
        }

        private void txtDirectory_TextChanged(object sender, TextChangedEventArgs e)
        {
            Text = this.DirectoryTextBox.Text;
            // The timer is not restarted while it runs, so the 700 ms count starts at the first
            // keystroke of a burst, not the last.
            if (this.dropDownTimer.IsEnabled == false)
            {
                this.dropDownTimer.Start();
            }
        }

        private void txtDirectory_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                if (Directory.Exists(DirectoryTextBox.Text))
                {
                    // we should close the drop down and then fire the enter key command
                    // so the form stays closed (the drop down boxes were popping back up)
                    if (EnterKeyCommand != null)
                    {
                        DirectoryComboBox.IsDropDownOpen = false;
                        EnterKeyCommand.Execute(EnterKeyCommandParameter);
                    }
                }
            }
            if (e.Key == Key.Down)
            {
                DirectoryComboBox.Focus();
                DirectoryComboBox.IsDropDownOpen = true;
                // From the cleared index of -1, the first press selects item 0.
                if (DirectoryComboBox.SelectedIndex < DirectoryComboBox.Items.Count - 1)
                {
                    DirectoryComboBox.SelectedIndex += 1;
                }
            }
            if (e.Key == Key.Up)
            {
                DirectoryComboBox.Focus();
                DirectoryComboBox.IsDropDownOpen = true;
                if (DirectoryComboBox.SelectedIndex > 0)
                {
                    DirectoryComboBox.SelectedIndex -= 1;
                }
            }
        }

        private void cboDirectory_DropDownClosed(object sender, EventArgs e)
        {
            // put focus back
            this.DirectoryTextBox.Focus();
            
            // Only a non-null selection is copied into the text box. If the drop-down closes
            // without a selection, isSlashSelect stays set until a later close that has one.
            if (DirectoryComboBox.SelectedItem != null)
            {
                DirectoryTextBox.Text = DirectoryComboBox.SelectedItem.ToString();
                // if the last one was a slash, put it back
                if (isSlashSelect)
                {
                    DirectoryTextBox.Text += App2.StringTable.c797cc79fedab81b8c7d1611a05799023(2563);
                    isSlashSelect = false;
                }
                // set the text property b/c we assume they are done (and the text change might not be fired in the right order)
                Text = DirectoryTextBox.Text;
            }

            // put the focus back in the text box and select the last one
            DirectoryTextBox.Select(DirectoryTextBox.Text.Length, 1);
        }

        private void cboDirectory_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                // The selection is cleared before closing so that DropDownClosed leaves the typed
                // text as it is.
                this.DirectoryComboBox.SelectedItem = null;
                this.DirectoryComboBox.IsDropDownOpen = false;
                DirectoryTextBox.Focus();
            }
        }

        /// <summary>
        /// we're going to trap the slash because if it is followed by another character we will
        /// need to restore the slash but the pre-key doesn't know yet what the additional char
        /// will be.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cboDirectory_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Closing here raises DropDownClosed, which copies the selection and appends
            // string-table entry 2563.
            if (e.Key == Key.Oem5)
            {
                isSlashSelect = true;
                // close the drop down
                DirectoryComboBox.IsDropDownOpen = false;
            }
            if (e.Key == Key.Up)
            {
                if (DirectoryComboBox.SelectedIndex > 0)
                {
                    DirectoryComboBox.SelectedIndex -= 1;
                }
            }
            if (e.Key == Key.Down)
            {
                if (DirectoryComboBox.SelectedIndex < DirectoryComboBox.Items.Count - 1)
                {
                    DirectoryComboBox.SelectedIndex += 1;
                }
            }
        }
        private bool isSlashSelect = false;

        private void btnShowFolderDialog_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog browserDialog = new System.Windows.Forms.FolderBrowserDialog();
            browserDialog.ShowDialog();
            // The dialog result is ignored. A new dialog starts with an empty SelectedPath, so
            // cancelling leaves Text unchanged.
            if (browserDialog.SelectedPath.Length > 0)
            {
                // Going through the setter updates the text box, which raises TextChanged and
                // starts the suggestion timer.
                Text = browserDialog.SelectedPath;
            }
            browserDialog.Dispose();
        }
    }
}
