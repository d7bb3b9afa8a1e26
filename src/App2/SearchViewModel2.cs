/*
 * Keeps the list of saved searches behind a WPF window and exposes it through the default
 * collection view of the list created in the constructor. SaveSettings writes the list as XML to a
 * file under local application data, first turning started entries into paused ones. LoadSettings
 * appends the stored entries, then gives each entry a back-reference to this view model and calls
 * Initialize and RestoreResults on it. AddSearch bumps a persisted search counter that drives the
 * window title and a trial-expired dialog, then resets a started entry in place or inserts a new
 * one at the top. Each list change made here is followed by a view refresh and a StatusBarText
 * notification.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Xml;
using System.Xml.Serialization;
using BeltaVel;

namespace App2 {
// ReSharper disable once InconsistentNaming
public sealed class SearchViewModel2 : INotifyPropertyChanged {
    /// <summary>
    /// SearchesView is taken from the list built here, so assigning a different list to Searches
    /// later leaves the view on this first instance.
    /// </summary>
    public SearchViewModel2() {
        
            Searches = new List<SearchEntry>();
            SearchesView = CollectionViewSource.GetDefaultView(Searches);
        
    }

    #region public Properties

    private List<SearchEntry> _searches;

    /// <summary>
    /// Backing delegate for the custom PropertyChanged accessors, which OnPropertyChanged invokes
    /// directly.
    /// </summary>
    private PropertyChangedEventHandler _propertyChanged;

    private ICollectionView _searchesView;

    private bool _trialActive;

    private MainWindow _mainWin;

    private bool _isTrue;

    [XmlIgnore]
    public ICollectionView SearchesView {
        get { return _searchesView; }
        private set { _searchesView = value; }
    }

    public List<SearchEntry> Searches {
        get { return _searches; }
        set { _searches = value; }
    }

    // ReSharper disable once InconsistentNaming
    private string _windowTitle = StringTable.Get(191);

    /// <summary>
    /// Each get returns a new command already bound to this view model, and the command parameter
    /// is the entry to remove.
    /// </summary>
    public ICommand RemoveFromSearchFromList
    {
        get
        {
            return
                new RemoveSearchCommand { ViewModel = this };
        }
    }

    /// <summary>
    /// The path is rebuilt on every access, and SpecialFolderOption.Create only ensures the local
    /// application data folder exists, not the subfolder appended to it.
    /// </summary>
    private string SettingsFolder {
        get {
            return Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData,
                Environment.SpecialFolderOption.Create) + "\\cc46f4c1c7cb1e5a357bc084abcba71e7";
        }
    }


    /// <summary>
    /// The file name has no extension, so Path.GetFileNameWithoutExtension in LoadSettings returns
    /// it unchanged.
    /// </summary>
    private string SettingsFileName {
        get { return SettingsFolder + "\\c86d5300c679da93f89f4a023da859724"; }
    }


    /// <summary>
    /// The count is appended to the literal text, so three entries give "StatusBarText3"; callers
    /// raise this name after changing the list.
    /// </summary>
    public string StatusBarText {
        get { return "StatusBarText" + Searches.Count; }
    }

    [XmlIgnore]
    public string WindowTitle {
        get { return _windowTitle; }
        // The change notification uses a name taken from StringTable, not the literal
        // "WindowTitle".
        set {
            _windowTitle = value;
            OnPropertyChanged(StringTable.Get(7408));
        }
    }

    [XmlIgnore]
    public bool TrialActive {
        get { return _trialActive; }
        set { _trialActive = value; }
    }

    [XmlIgnore]
       internal MainWindow mainWin {
        get { return _mainWin; }
        set {
            _mainWin = value;
        }
    }
    

    [XmlIgnore]
        internal bool IsTrue {
        get { return _isTrue; }
        set {
            _isTrue = value;
        }
    }

    #endregion

    #region public methods

    public void SaveSettings() {
        if (!Directory.Exists(SettingsFolder)) //create folder it it does not exist
        {
            Directory.CreateDirectory(SettingsFolder);
        }

        if (Directory.Exists(SettingsFolder)) {
            foreach (var c in Searches) {
                // This changes the live entries as well as the saved copy, so started entries are
                // stored and left in memory as paused with the matching button text key.
                if (c.State == SearchEntry.SearchState.Started) {
                    c.State = SearchEntry.SearchState.Paused;
                    c.CommandButtonText = "translated__radioBtnSearching";
                }
            }


            // ReSharper disable once InconsistentNaming
            var mySerializer = new System.Xml.Serialization.XmlSerializer(Searches.GetType());

            // ReSharper disable once InconsistentNaming
            var myWriter = new FileStream(SettingsFileName, FileMode.Create);

            //Here is the method call that performs the actual serialization
            mySerializer.Serialize(myWriter, Searches);

            //Remember to close your writer after you have finished serializing
            myWriter.Close();
        }
    }

    /// <summary>
    /// When the file is missing the method returns before the view refresh, the per-entry
    /// initialization and the StatusBarText notification.
    /// </summary>
    public void LoadSettings() {
        if (!File.Exists(SettingsFileName)) //If no settings return
        {
            return;
        }


        // The empty list only supplies the serializer type and is replaced by the deserialized one
        // on success.
        var oldSettings = new List<SearchEntry>();

            
        // ReSharper disable once InconsistentNaming
        var mySerializer = new System.Xml.Serialization.XmlSerializer(oldSettings.GetType());

        
        // ReSharper disable once InconsistentNaming
        var myReader = new FileStream(SettingsFileName, FileMode.Open);

        // The XmlReader prohibits DTD processing, and the deserialized entries are appended after
        // any entries already in Searches, not swapped in.
        try {
            //Here is the method call that performs the actual  deserialization
            oldSettings = (List<SearchEntry>)mySerializer.Deserialize(XmlReader.Create(myReader, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit }));

            //Remember to close your reader after you have finished serializing
            Searches.AddRange(oldSettings);
            myReader.Close();
        }
        catch (Exception) {
            //Deletes the settings file if somethibg goes wrong reading the settings.xml file!
            myReader.Close();
                System.Windows.Forms.MessageBox.Show("There was an error reading the Searches.xml file, it might be corrupt!" +
                                                          "\n" +
                                                          "\nSearches.xml is the file that stores the names and locations of your serches" +
                                                          "\n" +
                                                          "\nAll of the settings currently in Searches.xml will now be deleted!" +
                                "\n"
                                + "\nOriginal Searches.xml wil be renamed Bad_Searches.DateOfFile.xml for your reference" +
                                "\n" +
                                "\nRefer to HELP for assistance");



            // The current time, in the culture's default format, has slashes and colons replaced
            // so it can become part of the backup file name, which is built as Bad_ plus the
            // settings name plus that time.
            string sNow = DateTime.Now.ToString();
            sNow = sNow.Replace("/", "-");
            sNow = sNow.Replace(":", ".");
            var sFilePathName = Path.GetDirectoryName(SettingsFileName) + "\\Bad_" + Path.GetFileNameWithoutExtension(SettingsFileName)
                + sNow;
            // The unreadable file is copied before it is deleted, so the next load finds no file
            // and returns early.
            File.Copy(SettingsFileName, sFilePathName);
            File.Delete(SettingsFileName);
        }

        // This also runs after the failure path, so entries already in the list are still
        // refreshed and initialized.
        SearchesView.Refresh();
                
        // The loop covers every entry in Searches, including ones that were present before this
        // load, setting the back-reference before Initialize and RestoreResults.
        for (var i = 0; i < Searches.Count; i++) {
            Searches[i].mainWindowVM = this;
            Searches[i].Initialize();
            Searches[i].RestoreResults();

            
        }
        OnPropertyChanged("StatusBarText");
    }

    public void AddSearch(SearchEntry oSearch) {
        
        try {
            // The counter is loaded, incremented and saved before the trial check, so every call
            // counts, including resets of a started entry.
            var tdFirst = new SearchStatistics();
            tdFirst.LoadState();


            tdFirst.numberOfSearches = tdFirst.numberOfSearches + 1;

            tdFirst.SaveState();
            if (!IsTrue) {

                // The remaining count is 30 minus the stored total; a total of 28 shows 2, while a
                // total of 30 gives 0 and takes the expired branch.
                if(30-tdFirst.numberOfSearches>0) WindowTitle = StringTable.Get(223) + (30 - tdFirst.numberOfSearches) + StringTable.Get(268);
                else
                {
                    WindowTitle = StringTable.Get(297);
                    TrialActive = false;
                    // The dialog is modal, owned by mainWin and bound to this view model; after it
                    // closes the method goes on to add the entry.
                    var  vdFreeTrialExpired = new FreeTrialExpired { Owner = mainWin, DataContext = this };
                    vdFreeTrialExpired.ShowDialog();
                }
            }

        }
        catch (Exception) {
            // Any exception while reading or saving the counter or setting the title shows an
            // error box and asks the application to shut down.
            var bObuttonClicked = System.Windows.Forms.MessageBox.Show("Error  -98 .   Contact support@grepsupport.example . Click OK to exit program",
                "ERROR - Contact support@grepsupport.example", buttons: System.Windows.Forms.MessageBoxButtons.OK,
                icon: System.Windows.Forms.MessageBoxIcon.Error);
            Application.Current.Shutdown();
        }


       

        //Stops search if it is already started
        if (oSearch.State == SearchEntry.SearchState.Started) {
            //Reset MatchResultsView
            oSearch.NumberOfFilesThatHaveMatches = 0;
            oSearch.NumberOfMatchesFound = 0;
            oSearch.SearchProgress = 0;
            oSearch.FileIndexToResumeAt = 0;

            // Each result's replaced strings are cleared before the result list itself is emptied.
            foreach (var matchresult in oSearch.MatchResults.MatchResults)
            {
                matchresult.ReplacedStrings.Clear();

            }
            oSearch.MatchResults.MatchResults.Clear();
            oSearch.MatchResultsView.Refresh();
            // A started entry is reset to Ready and the method returns without inserting it again,
            // so it keeps its place in the list.
            oSearch.State = SearchEntry.SearchState.Ready;
           oSearch.CommandButtonText = "translated__radioBtnStart";
            oSearch.UpdateLog();
            SearchesView.Refresh();

            OnPropertyChanged("StatusBarText");

            return;
        }

        //puts new search at start of list
        oSearch.State = SearchEntry.SearchState.Ready;
        oSearch.CommandButtonText = "translated__radioBtnStart";

        oSearch.UpdateLog();
        // There is no duplicate check, so passing the same non-started entry twice lists it twice.
        Searches.Insert(0, oSearch);
        SearchesView.Refresh();
        OnPropertyChanged("StatusBarText");
    }

    /// <summary>
    /// Adds the search to the list, then starts it.
    /// </summary>
    public void RunSearch(SearchViewModel oSearch) {
        // The counter update and trial check in AddSearch run before the search command executes.
        AddSearch(oSearch);
        new SearchViewModel.SearchCommand().Execute(oSearch);
    }

    public ICommand ClearSearchListCommand {
        get {
            // The command carries no view model, and its Execute expects the SearchViewModel2 as
            // the command parameter.
            return new ClearSearchesCommand();
        }
    }

    /// <summary>
    /// Add and remove build a new delegate from a snapshot and store it with CompareExchange only
    /// if the field still holds that snapshot, retrying otherwise, so concurrent subscribers are
    /// not lost without a lock.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged {
        add {
            var oldHandler = _propertyChanged;
            PropertyChangedEventHandler handler2;
            PropertyChangedEventHandler oldHandler1;
            do {
                oldHandler1 = oldHandler;
                handler2 = (PropertyChangedEventHandler)Delegate.Combine(oldHandler1, value);
                oldHandler = System.Threading.Interlocked.CompareExchange(ref _propertyChanged, handler2, oldHandler1);
            } while (oldHandler != oldHandler1);
        }
        remove {
            var oldHandler = _propertyChanged;
            PropertyChangedEventHandler handler2;
            PropertyChangedEventHandler oldHandler1;
            do {
                oldHandler1 = oldHandler;
                handler2 = (PropertyChangedEventHandler)Delegate.Remove(oldHandler1, value);
                oldHandler = System.Threading.Interlocked.CompareExchange(ref _propertyChanged, handler2, oldHandler1);
            } while (oldHandler != oldHandler1);
        }
    }

    /// <summary>
    /// With no subscribers this does nothing; the nested command classes can call it because nested
    /// types reach private members.
    /// </summary>
    private void OnPropertyChanged(string e) {
        if (_propertyChanged != null) {
            _propertyChanged(this, new PropertyChangedEventArgs(e));
        }
    }

    #endregion

    public sealed class RemoveSearchCommand : ICommand {

        public SearchViewModel2 ViewModel;

        public event EventHandler CanExecuteChanged;


        public void Execute(object parameter) {
                // A parameter that is not a SearchEntry becomes null, Remove then finds nothing,
                // and the refresh and notification still run.
                ViewModel.Searches.Remove(parameter as SearchEntry);
            ViewModel.SearchesView.Refresh();
                ViewModel.OnPropertyChanged("StatusBarText");
        }

        /// <summary>
        /// CanExecute always returns true and CanExecuteChanged is never raised, so the bound
        /// control stays enabled.
        /// </summary>
        public bool CanExecute(object parameter) {
            return true;
        }
    }

    public sealed class ClearSearchesCommand : ICommand {

        public event EventHandler CanExecuteChanged;

        public void Execute(object parameter) {

            var clearAllPrompt = new ClearAllPrompt();


            clearAllPrompt.ShowDialog();
            // DialogResult is a nullable bool, so only an explicit true, together with the clear
            // choice, empties the list; false or null leaves it unchanged.
            if (clearAllPrompt.DialogResult == true) {
              
                    if (clearAllPrompt.LeftChoice == ClearAllPrompt.Choice.clear) {
                    var oSearches = parameter as SearchViewModel2;
                    oSearches.Searches.Clear();
                    oSearches.SearchesView.Refresh();
                    oSearches.OnPropertyChanged("StatusBarText");
                }
            }
        }

        public bool CanExecute(object parameter) {
            return true;
        }
    }
}
}
