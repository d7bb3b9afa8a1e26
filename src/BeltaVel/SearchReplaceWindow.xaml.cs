/*
 * Drives a search-and-replace dialog bound to a SearchViewModel. The run button copies folder
 * paths from the lookup controls into the view model and validates it. It then moves the settings
 * into RunAgainSearchViewModel when one is set, hands the result to mainWindowVM.RunSearch and
 * closes. Two builder buttons open modal BuildSearch and BuildReplace dialogs over the same view
 * model. Each first snapshots it with CopyFrom so a cancel restores the earlier settings, then
 * refreshes the replace-group grid.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using App2;

namespace BeltaVel
{
    /// <summary>
    /// Interaction logic for SearchReplaceWindow.xaml
    /// </summary>
    public sealed partial class SearchReplaceWindow : Window
    {
        public SearchReplaceWindow()
        {
            InitializeComponent();
         
            UseCommandParameters = true;
            // Each window starts with a fresh view model; earlier settings reach a run only
            // through RunAgainSearchViewModel.
            this.DataContext = new SearchViewModel();
            SearchTextBox.Focus();
        }

        public bool UseCommandParameters { get; set; }

        public SearchViewModel RunAgainSearchViewModel { get; set; }

        /// <summary>
        /// Control values and the replacement string are pushed into the view model before the
        /// checks, so the validity properties judge what is on screen. A failed check shows a
        /// message and returns with the window still open.
        /// </summary>
        private void button1_Click(object sender, RoutedEventArgs e)
        {
            (DataContext as SearchViewModel).FolderText = StartDirectoryLookup.Text;
            (DataContext as SearchViewModel).SaveChangedFilesFolder = saveReplacementFolderLookup.Text;
            (DataContext as SearchViewModel).SetReplacementStringFromReplacementGroups();
            (DataContext as SearchViewModel).PrepareDirectoryCheckList();

            if ((DataContext as SearchViewModel).IsSearchTextValid == false)
            {
                MessageBox.Show("Invalid SearchText (required)");
                return;
            }
            if ((DataContext as SearchViewModel).IsStartDirectoryValid == false)
            {
                MessageBox.Show("Invalid Start Directory (required)");
                return;
            }
            if ((DataContext as SearchViewModel).IsExtensionValid == false)
            {
                MessageBox.Show("At least one extension is required to run your search");
                return;
            }

            if ((DataContext as SearchViewModel).IsSearchReplaceFolderValid == false)
            {
                MessageBox.Show("Invalid Output Folder. Please check to make sure you have entered a full directory path");
                return;
            }
            // Set the RunAgainSearchViewModel from the Initialization Load so 
            // when the new command is ready we are running with
            // mostly the same settings
            if (RunAgainSearchViewModel != null)
            {
                // RunSearch below reads DataContext, so the swap must come first.
                RunAgainSearchViewModel.CopyFrom((DataContext as SearchViewModel).search);
                this.DataContext = RunAgainSearchViewModel;
            }

            (DataContext as SearchViewModel).mainWindowVM.RunSearch(DataContext as SearchViewModel);
            this.Close();
        }
        private void Window_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
        }

        private void button2_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void button5_Click(object sender, RoutedEventArgs e)
        {
            BuildSearch buildSearch = new BuildSearch();
            // Edit an existing search, if there is one
            if ((DataContext as SearchViewModel).search.SearchTypeID != null)
            {
                buildSearch.ResultText.Text = (DataContext as SearchViewModel).search.SearchTypeID.ExampleText;
                if ((DataContext as SearchViewModel).search.SearchTextDescription.Length > 0)
                {
                    buildSearch.DescriptionText.Text = (DataContext as SearchViewModel).SearchDescription;
                }
                buildSearch.Session = (DataContext as SearchViewModel).search.SearchTypeID;
            }
            // The dialog's Session is the same SearchTypeID object the view model holds, so
            // changes made inside the dialog reach the view model before OK or Cancel. The
            // snapshot must therefore be taken before ShowDialog.
            SearchViewModel mvmBeforeBuildSearch = new SearchViewModel();
            mvmBeforeBuildSearch.CopyFrom((DataContext as SearchViewModel).search);//Set the Base Values
            buildSearch.ShowDialog();

            // On OK the dialog's regular expression becomes SearchText, and a non-empty
            // description hides the raw search text.
            if (buildSearch.DialogResult == true)
            {
                (DataContext as SearchViewModel).search.SearchTypeID = buildSearch.Session;
                (DataContext as SearchViewModel).SearchDescription = buildSearch.DescriptionText.Text;
                (DataContext as SearchViewModel).SearchText = buildSearch.RegularExpression;
                if ((DataContext as SearchViewModel).search.SearchTextDescription.Length > 0)
                {
                    (DataContext as SearchViewModel).SearchTextVisible = false;
                }
                // Reset The Replace Groups after setting a new search type
                (DataContext as SearchViewModel).search.ReplaceGroupText = "";
                (DataContext as SearchViewModel).search.ReplaceGroups.Clear();
                // Replace groups are numbered from 1, in Groups order. Any groups from the
                // previous search type are discarded above.
                int Index = 1;
                // A session with three groups yields grid items indexed 1, 2 and 3, each pointing
                // at its SearchGroup.
                foreach (SearchGroup item in buildSearch.Session.Groups)
                {
                    ReplaceGroupItem replaceGroupItem = new ReplaceGroupItem();
                    replaceGroupItem.index = Index;
                    replaceGroupItem.regexGroup = item;
                    (DataContext as SearchViewModel).search.ReplaceGroups.Add(replaceGroupItem);
                    Index++;
                }


            }
            else
            {
                // Wipe any changes they made on the window before hitting cancel
                (DataContext as SearchViewModel).CopyFrom(mvmBeforeBuildSearch.search);//Set the Base Values
            }
            // Runs on both OK and Cancel, since either path may have replaced what the grid shows.
            ReplaceGroupsGrid.Items.Refresh();
        }

        private void btnBuildReplacement_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // BuildReplace receives the live view model itself, so its edits apply at once. This
            // copy is what a cancel restores.
            SearchViewModel startReplaceGroupBuilder = new SearchViewModel();
            startReplaceGroupBuilder.CopyFrom((DataContext as SearchViewModel).search);
            BuildReplace buildReplace = new BuildReplace();
            buildReplace.Session = DataContext as SearchViewModel;

            buildReplace.ShowDialog();

            // Only an explicit false rolls back. A true or null result keeps whatever the dialog
            // changed.
            if (buildReplace.DialogResult == false)
            {
                // Wipe any changes they made on the window before hitting cancel
                (DataContext as SearchViewModel).CopyFrom(startReplaceGroupBuilder.search);//Set the Base Values
            }
            ReplaceGroupsGrid.Items.Refresh();
        }
    }
}
