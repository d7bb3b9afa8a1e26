/*
 * Collects search settings in a SearchViewModel bound as the window's DataContext, lets the user
 * build a search pattern in a BuildSearch dialog or a replacement in a BuildReplace dialog, and
 * hands a validated search to the view model's mainWindowVM. The search button checks the settings
 * and, when RunAgainSearchViewModel has been set, moves them into that instance before running, so
 * the search runs on the caller's view model. The pattern builder snapshots the settings before it
 * opens and restores them if the dialog is not accepted.
 */
using System.Windows;
using App2;

namespace BeltaVel
{
    public partial class SearchWindow : Window
    {
        private bool _useCommandParameters;
        private SearchViewModel _runAgainSearchViewModel;

        public SearchWindow()
        {
            InitializeComponent();
            UseCommandParameters = true;
            // Each window starts with a fresh view model, and every click handler reads it back
            // from DataContext.
            this.DataContext = new SearchViewModel();
            SearchTextBox.Focus();
        }

        public bool UseCommandParameters
        {
            get { return _useCommandParameters; }
            set { _useCommandParameters = value; }
        }

        /// <summary>
        /// When set, a valid search copies this window's settings into this instance, makes it the
        /// DataContext and runs the search through it instead of the window's own view model.
        /// </summary>
        public SearchViewModel RunAgainSearchViewModel
        {
            get { return _runAgainSearchViewModel; }
            set { _runAgainSearchViewModel = value; }
        }

        private void button1_Click(object sender, RoutedEventArgs e)
        {
            SearchViewModel viewModel = this.DataContext as SearchViewModel;
            // Copied before PrepareSearch and ValidateSearch run, so both steps see the current
            // lookup box text.
            viewModel.FolderText = DirectoryLookupBox.Text;
            viewModel.PrepareSearch();
            viewModel.ValidateSearch();

            // The checks run in the order search text, start directory, extension; only the first
            // failure is reported and the window stays open for correction.
            if (!viewModel.IsSearchTextValid)
            {
                MessageBox.Show(StringTable.Get(2135));
                return;
            }
            if (!viewModel.IsStartDirectoryValid)
            {
                MessageBox.Show(StringTable.Get(2210));
                return;
            }
            if (!viewModel.IsExtensionValid)
            {
                MessageBox.Show(StringTable.Get(2275));
                return;
            }

            if (RunAgainSearchViewModel != null)
            {
                RunAgainSearchViewModel.CopyFrom(viewModel.Settings);
                this.DataContext = RunAgainSearchViewModel;
                viewModel = RunAgainSearchViewModel;
            }

            // The window closes only after the search has been handed off, because every failed
            // check above returns before this point.
            viewModel.mainWindowVM.RunSearch(viewModel);
            Close();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void button2_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void button5_Click(object sender, RoutedEventArgs e)
        {
            SearchViewModel viewModel = this.DataContext as SearchViewModel;
            BuildSearch buildSearch = new BuildSearch();

            // With no existing pattern the dialog opens empty; otherwise it is seeded with the
            // pattern's example text and session, and with the description when one is set.
            if (viewModel.Settings.SearchPattern != null)
            {
                buildSearch.ResultText.Text = viewModel.Settings.SearchPattern.ExampleText;
                if (viewModel.Settings.SearchTextDescription.Length > 0)
                {
                    buildSearch.DescriptionText.Text = viewModel.SearchDescription;
                }
                buildSearch.Session = viewModel.Settings.SearchPattern;
            }

            // Snapshot of the settings taken before the dialog opens, so they can be put back if
            // it is not accepted.
            SearchViewModel backup = new SearchViewModel();
            backup.CopyFrom(viewModel.Settings);

            buildSearch.ShowDialog();

            // DialogResult is a nullable bool, so both false and null take the restore path.
            if (buildSearch.DialogResult == true)
            {
                viewModel.Settings.SearchPattern = buildSearch.Session;
                viewModel.SearchDescription = buildSearch.DescriptionText.Text;
                viewModel.SearchText = buildSearch.RegularExpression;
                if (viewModel.Settings.SearchTextDescription.Length > 0)
                {
                    // A description takes the place of the raw expression, so SearchTextVisible is
                    // turned off.
                    viewModel.SearchTextVisible = false;
                }

                // Old replacement data is cleared so groups from an earlier pattern cannot remain.
                viewModel.Settings.ReplaceGroupText = "";
                viewModel.Settings.ReplaceGroups.Clear();

                // Groups are numbered from 1 in the session's order; a pattern with three groups
                // yields items with index 1, 2 and 3.
                int index = 1;
                foreach (SearchGroup group in buildSearch.Session.Groups)
                {
                    ReplaceGroupItem item = new ReplaceGroupItem();
                    item.index = index;
                    item.regexGroup = group;
                    viewModel.Settings.ReplaceGroups.Add(item);
                    index++;
                }
            }
            else
            {
                viewModel.CopyFrom(backup.Settings);
            }
        }

        private void btnBuildReplacement_Click(object sender, RoutedEventArgs e)
        {
            // Opens the replacement builder modally on the same view model instance, so changes
            // made through its Session affect this window's settings.
            BuildReplace buildReplace = new BuildReplace();
            buildReplace.Session = this.DataContext as SearchViewModel;
            buildReplace.ShowDialog();
        }
    }
}
