using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Data;
using System.Xml.Serialization;
using BeltaVel;

namespace App2
{
    /// <summary>
    /// The results of one search: the files that matched.
    /// </summary>
    public sealed class MatchResultSet
    {
        public List<MatchResult> MatchResults = new List<MatchResult>();
    }

    /// <summary>
    /// One search of the main list: its own settings and the state of its run, saved with the
    /// list. Settings, search and ReplaceSettings are three names for those settings.
    /// </summary>
    [XmlInclude(typeof(SearchViewModel))]
    public class SearchEntry : INotifyPropertyChanged
    {
        public enum SearchState
        {
            Ready,
            Started,
            Paused
        }

        private bool _includeSubFolders;
        private string _searchText;
        private string _searchTextDescription = "";
        private string _replaceText = "";
        private bool _multiLineSearch;
        private bool _saveChangedFiles;
        private SearchState _state;
        private string _commandButtonText = "translated__radioBtnStart";
        private int _searchProgress;
        private int _numberOfFilesThatHaveMatches;
        private int _numberOfMatchesFound;
        private string _log;
        private bool _searchTextVisible = true;
        private ICollectionView _foldersView;
        private ICollectionView _extensionsView;

        public event PropertyChangedEventHandler PropertyChanged;

        #region saved settings

        public List<FolderToSearch> FoldersToSearch { get; set; } = new List<FolderToSearch>();

        public List<ExtensionFilter> ExtensionFilters { get; set; } = new List<ExtensionFilter>();

        public bool IncludeSubFolders
        {
            get { return _includeSubFolders; }
            set { Set(ref _includeSubFolders, value); }
        }

        public string SearchText
        {
            get { return _searchText; }
            set { Set(ref _searchText, value); }
        }

        public string SearchTextDescription
        {
            get { return _searchTextDescription; }
            set
            {
                Set(ref _searchTextDescription, value);
                OnPropertyChanged("SearchDescription");
            }
        }

        public PatternGroupList SearchPattern { get; set; }

        public List<ReplaceGroupItem> ReplaceGroups { get; set; } = new List<ReplaceGroupItem>();

        /// <summary>
        /// BuildReplace's replacement text as the user sees it, with the groups' literals in place.
        /// </summary>
        public string ReplaceGroupText { get; set; } = "";

        public string ReplaceText
        {
            get { return _replaceText; }
            set { Set(ref _replaceText, value); }
        }

        public bool IsSearchReplace { get; set; }

        public bool MultiLineSearch
        {
            get { return _multiLineSearch; }
            set { Set(ref _multiLineSearch, value); }
        }

        /// <summary>
        /// When set, replaced files are written to SaveChangedFilesFolder and the originals stay as
        /// they are.
        /// </summary>
        public bool SaveChangedFiles
        {
            get { return _saveChangedFiles; }
            set { Set(ref _saveChangedFiles, value); }
        }

        public string SaveChangedFilesFolder { get; set; }

        #endregion

        #region saved run

        public SearchState State
        {
            get { return _state; }
            set { Set(ref _state, value); }
        }

        public string CommandButtonText
        {
            get { return _commandButtonText; }
            set { Set(ref _commandButtonText, value); }
        }

        /// <summary>
        /// Percentage of the files read so far.
        /// </summary>
        public int SearchProgress
        {
            get { return _searchProgress; }
            set { Set(ref _searchProgress, value); }
        }

        public int NumberOfFilesThatHaveMatches
        {
            get { return _numberOfFilesThatHaveMatches; }
            set { Set(ref _numberOfFilesThatHaveMatches, value); }
        }

        public int NumberOfMatchesFound
        {
            get { return _numberOfMatchesFound; }
            set { Set(ref _numberOfMatchesFound, value); }
        }

        /// <summary>
        /// The index, in the search's file order, of the next file to read.
        /// </summary>
        public int FileIndexToResumeAt { get; set; }

        public MatchResultSet MatchResults { get; set; } = new MatchResultSet();

        #endregion

        #region not saved

        [XmlIgnore]
        public SearchViewModel2 mainWindowVM { get; set; }

        /// <summary>
        /// The view over MatchResults.MatchResults, made by Initialize.
        /// </summary>
        [XmlIgnore]
        public ICollectionView MatchResultsView { get; private set; }

        [XmlIgnore]
        public ICollectionView Results
        {
            get { return MatchResultsView; }
        }

        /// <summary>
        /// Views over FoldersToSearch and ExtensionFilters for the search windows, made when first
        /// shown; RefreshLists shows changes to the lists.
        /// </summary>
        [XmlIgnore]
        public ICollectionView FoldersView
        {
            get { return _foldersView ?? (_foldersView = CollectionViewSource.GetDefaultView(FoldersToSearch)); }
        }

        [XmlIgnore]
        public ICollectionView ExtensionsView
        {
            get { return _extensionsView ?? (_extensionsView = CollectionViewSource.GetDefaultView(ExtensionFilters)); }
        }

        [XmlIgnore]
        public bool SearchTextVisible
        {
            get { return _searchTextVisible; }
            set { Set(ref _searchTextVisible, value); }
        }

        [XmlIgnore]
        public string SearchDescription
        {
            get { return SearchTextDescription; }
            set { SearchTextDescription = value; }
        }

        [XmlIgnore]
        public PatternGroupList SearchTypeID
        {
            get { return SearchPattern; }
            set { SearchPattern = value; }
        }

        [XmlIgnore]
        public SearchEntry Settings
        {
            get { return this; }
        }

        [XmlIgnore]
        public SearchEntry search
        {
            get { return Settings; }
        }

        [XmlIgnore]
        public SearchEntry ReplaceSettings
        {
            get { return Settings; }
        }

        /// <summary>
        /// The line of state and counts that the list of searches shows.
        /// </summary>
        [XmlIgnore]
        public string Log
        {
            get { return _log; }
            private set { Set(ref _log, value); }
        }

        /// <summary>
        /// What the list of searches names the search by: its description, or else its text.
        /// </summary>
        [XmlIgnore]
        public string DisplayText
        {
            get { return SearchTextDescription.Length > 0 ? SearchTextDescription : SearchText; }
        }

        [XmlIgnore]
        public string FolderNames
        {
            get { return string.Join("; ", FoldersToSearch.Select(folder => folder.Folder)); }
        }

        /// <summary>
        /// Where the results of a running search are handed to the UI thread; null until
        /// Initialize, and then results are added on the searching thread.
        /// </summary>
        internal SynchronizationContext ResultsContext { get; private set; }

        #endregion

        /// <summary>
        /// Copies the settings of another search, lists and pattern as copies of their own, so that
        /// a snapshot taken before a dialog can restore them.
        /// </summary>
        public void CopyFrom(SearchEntry settings)
        {
            FoldersToSearch = Copy(settings.FoldersToSearch);
            ExtensionFilters = Copy(settings.ExtensionFilters);
            IncludeSubFolders = settings.IncludeSubFolders;
            SearchText = settings.SearchText;
            SearchTextDescription = settings.SearchTextDescription;
            SearchPattern = Copy(settings.SearchPattern);
            ReplaceGroups = Copy(settings.ReplaceGroups);
            ReplaceGroupText = settings.ReplaceGroupText;
            ReplaceText = settings.ReplaceText;
            IsSearchReplace = settings.IsSearchReplace;
            MultiLineSearch = settings.MultiLineSearch;
            SaveChangedFiles = settings.SaveChangedFiles;
            SaveChangedFilesFolder = settings.SaveChangedFilesFolder;
            _foldersView = null;
            _extensionsView = null;
            OnPropertyChanged(string.Empty);
        }

        /// <summary>
        /// Makes what is not saved: the results view, on the thread that shows it.
        /// </summary>
        public void Initialize()
        {
            MatchResultsView = CollectionViewSource.GetDefaultView(MatchResults.MatchResults);
            ResultsContext = SynchronizationContext.Current;
            SearchTextVisible = SearchTextDescription.Length == 0;
        }

        /// <summary>
        /// Shows a reloaded search's saved results and counts again.
        /// </summary>
        public void RestoreResults()
        {
            MatchResultsView.Refresh();
            UpdateLog();
        }

        public void UpdateLog()
        {
            Log = State + ": " + NumberOfFilesThatHaveMatches + " files, " + NumberOfMatchesFound + " matches";
        }

        protected void RefreshLists()
        {
            RefreshList(_foldersView);
            RefreshList(_extensionsView);
        }

        /// <summary>
        /// A grid leaves a row it adds or edits open until the row is left, and Refresh refuses an
        /// open row, so that row is committed first. A view not made yet has nothing to show.
        /// </summary>
        private static void RefreshList(ICollectionView view)
        {
            if (view == null)
            {
                return;
            }
            IEditableCollectionView editable = (IEditableCollectionView)view;
            if (editable.IsAddingNew)
            {
                editable.CommitNew();
            }
            if (editable.IsEditingItem)
            {
                editable.CommitEdit();
            }
            view.Refresh();
        }

        protected void OnPropertyChanged(string name)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }

        private void Set<T>(ref T field, T value, [CallerMemberName] string name = null)
        {
            field = value;
            OnPropertyChanged(name);
        }

        private static T Copy<T>(T value) where T : class
        {
            if (value == null)
            {
                return null;
            }
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            StringWriter writer = new StringWriter();
            serializer.Serialize(writer, value);
            return (T)serializer.Deserialize(new StringReader(writer.ToString()));
        }
    }
}
