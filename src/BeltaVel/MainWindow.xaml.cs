/*
 * Provides the main window's behaviour: opening search and search-and-replace windows, and
 * handling licence and trial checks. Both search buttons open a modeless window owned by this one.
 * When SearchViewModel2.Searches has entries, that window is prefilled from its first entry;
 * otherwise it gets a "*.txt" filter. On load, the window makes sure a SearchStatistics record
 * exists in the registry, then decides between licensed and trial mode, loads settings, and opens
 * a search window for any path given on the command line. The toolbar button registers a shell
 * verb so that right-clicking a .txt file starts this program with that file's path as its
 * argument.
 */
namespace BeltaVel
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.IO;
    using System.Windows;
    using Microsoft.Win32;
    using System.Reflection;
    using App2;

    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {

        #region _BUTTONS_
        /// <summary>
        /// Wired to SearchButton in Connect.
        /// </summary>
        private void button1_Click(object sender, RoutedEventArgs e) {
            OnSearchButtonClick();
        }
        /// <summary>
        /// If earlier searches exist, builds a new SearchViewModel with the folders, extension
        /// filters and subfolder flag of Searches[0]. Otherwise it keeps the view model the window
        /// created and adds only a "*.txt" filter.
        /// </summary>
        private void OnSearchButtonClick() {
            SearchWindow searchWin = new SearchWindow();

            //improves usability for frequent use
            if ((DataContext as SearchViewModel2).Searches.Count > 0)
            {
                SearchViewModel searchVM = new SearchViewModel();
                searchVM.FoldersToSearch.AddRange((DataContext as SearchViewModel2).Searches[0].FoldersToSearch);
                searchVM.ExtensionFilters.AddRange((DataContext as SearchViewModel2).Searches[0].ExtensionFilters);
                searchVM.IncludeSubFolders = (DataContext as SearchViewModel2).Searches[0].IncludeSubFolders;
                searchVM.IsSearchReplace = false;
                searchWin.UseCommandParameters = false;
                searchWin.DataContext = searchVM;

            }
            else
            {
                (searchWin.DataContext as SearchViewModel).ExtensionFilters.Add(new ExtensionFilter("*.txt"));
            }
            (searchWin.DataContext as SearchViewModel).mainWindowVM = DataContext as SearchViewModel2;
            // Setting Owner keeps the search window above the main window. Show is modeless, so
            // the main window stays usable meanwhile.
            searchWin.Owner = this;
            
            searchWin.Show();



        }

      
        private void button2_Click(object sender, RoutedEventArgs e) {
            OnSearchAndReplaceButtonClick();
        }
        /// <summary>
        /// Same prefill logic as the search button, except that IsSearchReplace is set to true
        /// after either branch.
        /// </summary>
        private void OnSearchAndReplaceButtonClick()
        {
            SearchReplaceWindow searchReplaceWindow = new SearchReplaceWindow();

            if ((DataContext as SearchViewModel2).Searches.Count > 0)
            {
           
                SearchViewModel searchVM = new SearchViewModel();
                searchVM.FoldersToSearch.AddRange((DataContext as SearchViewModel2).Searches[0].FoldersToSearch);
                searchVM.ExtensionFilters.AddRange((DataContext as SearchViewModel2).Searches[0].ExtensionFilters);
                searchVM.IncludeSubFolders = (DataContext as SearchViewModel2).Searches[0].IncludeSubFolders;
                searchReplaceWindow.UseCommandParameters = false;
                searchReplaceWindow.DataContext = searchVM;

            }
            else
            {
                (searchReplaceWindow.DataContext as SearchViewModel).ExtensionFilters.Add(new ExtensionFilter("*.txt"));
            }
            (searchReplaceWindow.DataContext as SearchViewModel).IsSearchReplace = true;
            (searchReplaceWindow.DataContext as SearchViewModel).mainWindowVM = DataContext as SearchViewModel2;

            searchReplaceWindow.Owner = this;

            searchReplaceWindow.Show();



        }
        

        /// <summary>
        /// Points the default value of the ".txt" key at the "BeltaVelFileType" type, then adds a
        /// "Search" verb whose command runs this executable. Windows replaces "%1" with the clicked
        /// file's path, which arrives as the first argument read in Window_Loaded. Only
        /// access-denied and security exceptions are caught; any other exception propagates.
        /// </summary>
        private void button4_Click(object sender, RoutedEventArgs e) {
            string location = Assembly.GetExecutingAssembly().Location;


            try
            {
                // .txt
                using (RegistryKey key = Registry.ClassesRoot.CreateSubKey(".txt"))
                    key.SetValue(null, "BeltaVelFileType");

                // .txt > Shell > Search. The program's path is quoted, as it may hold spaces.
                using (RegistryKey key2 = Registry.ClassesRoot.CreateSubKey(@"BeltaVelFileType\shell\Search\command"))
                    key2.SetValue(null, "\"" + location + "\" \"%1\"");
            }
            catch (Exception ex) when (ex is UnauthorizedAccessException || ex is System.Security.SecurityException)
            {
                // Writing to HKEY_CLASSES_ROOT needs administrator rights.
                MessageBox.Show(ex.Message);
            }
        }


        /// <summary>
        /// The order matters. The statistics record is created first so that the trial check, which
        /// calls LoadState, finds data. Settings are loaded before any command-line search window
        /// opens.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // A missing key makes OpenSubKey return null and throws here. Both that case and
                // an empty value lead to saving a zeroed record.
                string keyValueEncrypted = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software").OpenSubKey("grep mode").GetValue("Settings").ToString();
                if (keyValueEncrypted.Length == 0)
                {
                    SearchStatistics ps = new SearchStatistics();
                    ps.numberOfFilesSearched = 0;
                    ps.numberOfMatches = 0;
                    ps.numberOfSearches = 0;
                    ps.firstSearch = System.DateTime.Now;
                    ps.SaveState();
                }
            }
            catch (System.Exception)
            {

                SearchStatistics ps = new SearchStatistics();
                ps.numberOfFilesSearched = 0;
                ps.numberOfMatches = 0;
                ps.numberOfSearches = 0;
                ps.firstSearch = System.DateTime.Now;
                ps.SaveState();
            }
            RunThroughTrialParameters();
            (DataContext as SearchViewModel2).LoadSettings();
            // Element 0 is the program path, so more than one element means a path was passed, for
            // example by the shell verb registered above.
            if (Environment.GetCommandLineArgs().Length >1)
            {
                SearchWindow searchWin = new SearchWindow();
                searchWin.Owner = this;
                searchWin.DataContext = new SearchViewModel();
                (searchWin.DataContext as SearchViewModel).FoldersToSearch.Clear();
                (searchWin.DataContext as SearchViewModel).FoldersToSearch.Add(new FolderToSearch(File.Exists(Environment.GetCommandLineArgs()[1]) ? Path.GetDirectoryName(Path.GetFullPath(Environment.GetCommandLineArgs()[1])) : Path.GetFullPath(Environment.GetCommandLineArgs()[1])));
                (searchWin.DataContext as SearchViewModel).ExtensionFilters.Add(new ExtensionFilter("*.txt"));
                (searchWin.DataContext as SearchViewModel).mainWindowVM = DataContext as SearchViewModel2;
                searchWin.Show();
            }
        }
        #endregion
        #region Windows_Events

        /// <summary>
        /// Settings are saved before Shutdown, which ends the application even if owned windows are
        /// still open.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            (DataContext as SearchViewModel2).SaveSettings();
            System.Windows.Application.Current.Shutdown();
        }

        /// <summary>
        /// UseShellExecute lets the operating system open the address in the default browser.
        /// ErrorDialog shows the system's own dialog if the launch fails. Any exception shows a
        /// connection message.
        /// </summary>
        private void Run_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                ProcessStartInfo purchaseURL = new ProcessStartInfo("http://shop.example/registerGrep/");
                purchaseURL.UseShellExecute = true;
                purchaseURL.ErrorDialog = true;
                Process p = Process.Start(purchaseURL); 
            }
            catch (Exception ex)
            {
                MessageBoxResult result = MessageBox.Show("Error occurred. Please check your Internet connection");
            }
        }
        
        /// <summary>
        /// Same launch pattern as Run_MouseDown, with a different address.
        /// </summary>
        private void RunPurchase_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                ProcessStartInfo purchaseURL = new ProcessStartInfo("http://shop.example/registerGrep/index.php?option=com_virtuemart&view=category&virtuemart_category_id=3");
                purchaseURL.UseShellExecute = true;
                purchaseURL.ErrorDialog = true;
                Process p = Process.Start(purchaseURL); 
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error occurred. Please check your Internet connection");
            }
        }

        /// <summary>
        /// The dialog's result is ignored. Afterwards the registry value is read again and passed
        /// to LicenseInfo.ProcessKey. If that call returns without throwing, both notices are
        /// hidden and the view model is marked licensed; any exception leaves the window unchanged.
        /// </summary>
        private void RunEnterLicense_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            EnterLicense licenseWindow = new EnterLicense();
            licenseWindow.Owner = this;
            System.Nullable<bool> result = licenseWindow.ShowDialog();
            try
            {
                string keyValueEncrypted = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software").OpenSubKey("grep mode").GetValue("settings").ToString();
                LicenseInfo encrypt = new LicenseInfo();

                encrypt.ProcessKey(keyValueEncrypted);
                PurchaseNoticeBlock.Visibility = System.Windows.Visibility.Hidden;
                LicenseNoticeBlock.Visibility = System.Windows.Visibility.Hidden;
                (DataContext as SearchViewModel2).WindowTitle = "Proper License";
                (DataContext as SearchViewModel2).IsTrue = true;
            }
            catch (Exception ex)
            {

            }
          

         
        }

        /// <summary>
        /// A successful ProcessKey call marks the licensed state, as in RunEnterLicense_MouseDown.
        /// If it throws, IsTrue is cleared and the search count from SearchStatistics decides the
        /// trial state. For example, 12 searches gives "Trial Mode (18 remaining)" and sets
        /// TrialActive; 30 or more gives the expired title.
        /// </summary>
        private void RunThroughTrialParameters()
        {
            try
            {
                string keyValueEncrypted = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software").OpenSubKey("grep mode").GetValue("settings").ToString();
                LicenseInfo encrypt = new LicenseInfo();

                encrypt.ProcessKey(keyValueEncrypted);


                PurchaseNoticeBlock.Visibility = System.Windows.Visibility.Hidden;
                LicenseNoticeBlock.Visibility = System.Windows.Visibility.Hidden;
                (DataContext as SearchViewModel2).WindowTitle = "Proper License";
                (DataContext as SearchViewModel2).IsTrue = true;
     
            }
            catch (Exception ex)
            {
                (DataContext as SearchViewModel2).IsTrue = false;
                // LoadState handles its own read failures, so this catch runs only when something
                // else throws, such as the save in LoadState's fallback. The user is then shown a
                // stop message and the application shuts down.
                try
                {
                    SearchStatistics sSettings = new SearchStatistics();
                    sSettings.LoadState();
                    if (sSettings.numberOfSearches < 30)
                    {
                        (DataContext as SearchViewModel2).WindowTitle = "Trial Mode (" + (30 - sSettings.numberOfSearches).ToString() + " remaining)";
                        (DataContext as SearchViewModel2).TrialActive = true;
                    }
                    else
                    {
                        (DataContext as SearchViewModel2).WindowTitle = "Trial Mode (Expired!)";
                    }
                }
                catch (Exception exc)
                {

                    System.Windows.Forms.DialogResult sel = System.Windows.Forms.MessageBox.Show("Search limit attained, please check your Internet connection and try again, or purchase a license and register", "Application Limit Exceeded", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Stop);
                    System.Windows.Application.Current.Shutdown();
                }
            }
        }

        /// <summary>
        /// The header first becomes "Proper License" when IsTrue is set. If the licence value then
        /// parses, the header is overwritten with the licensee and the key is shown. On failure
        /// only the key text is hidden, and the header keeps whatever it had.
        /// </summary>
        private void btnAbout_Click(object sender, RoutedEventArgs e)
        {
            About aboutw = new About();
            if ((DataContext as SearchViewModel2).IsTrue)
            {
                aboutw.HeaderText.Text = "Proper License";
            }
            try
            {
                string keyValueEncrypted = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software").OpenSubKey("grep mode").GetValue("settings").ToString();
                LicenseInfo encrypt = new LicenseInfo();
                encrypt.ProcessKey(keyValueEncrypted);
                aboutw.HeaderText.Text = "Licensed to: " + encrypt.keyDetails.LicensedTo;
                aboutw.CopyrightText.Text = encrypt.keyDetails.LicenseKey;
                aboutw.CopyrightText.Visibility = System.Windows.Visibility.Visible;
            }
            catch (Exception ex)
            {
                aboutw.CopyrightText.Visibility = System.Windows.Visibility.Hidden;
            }
            aboutw.ShowDialog();

        }
		#endregion 
    }
}
