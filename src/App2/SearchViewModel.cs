using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Xml.Serialization;
using BeltaVel;

namespace App2
{
    /// <summary>
    /// A search as the windows edit and run it: checks of its settings, the folder and extension
    /// typed but not yet added, and the search itself, which runs off the UI thread.
    /// </summary>
    public sealed class SearchViewModel : SearchEntry
    {
        private volatile int _runNumber;

        /// <summary>
        /// The folder typed in the window's DirectoryLookup, handed over before PrepareSearch.
        /// </summary>
        [XmlIgnore]
        public string FolderText { get; set; }

        /// <summary>
        /// The extension typed in the window's extension box.
        /// </summary>
        [XmlIgnore]
        public string ExtensionText { get; set; }

        [XmlIgnore]
        public bool IsSearchTextValid { get; private set; }

        [XmlIgnore]
        public bool IsStartDirectoryValid { get; private set; }

        [XmlIgnore]
        public bool IsExtensionValid { get; private set; }

        [XmlIgnore]
        public bool IsSearchReplaceFolderValid { get; private set; }

        /// <summary>
        /// The list's start, pause and resume button runs this with its row as the parameter.
        /// </summary>
        public ICommand SearchButtonCommand
        {
            get { return new SearchCommand(); }
        }

        public ICommand AddExtensionCommand
        {
            get { return new AddExtensionFilterCommand { ViewModel = this }; }
        }

        /// <summary>
        /// Adds the folder and the extension that were typed but not yet added.
        /// </summary>
        public void PrepareSearch()
        {
            if (!string.IsNullOrWhiteSpace(FolderText)
                && !FoldersToSearch.Any(folder => string.Equals(folder.Folder, FolderText.Trim(), StringComparison.OrdinalIgnoreCase)))
            {
                FoldersToSearch.Add(new FolderToSearch(FolderText.Trim()));
            }
            AddTypedExtension();
        }

        /// <summary>
        /// PrepareSearch, then ValidateSearch, as the search and replace window runs them.
        /// </summary>
        public void PrepareDirectoryCheckList()
        {
            PrepareSearch();
            ValidateSearch();
        }

        public void ValidateSearch()
        {
            IsSearchTextValid = !string.IsNullOrEmpty(SearchText) && IsValidRegex(SearchText);
            IsStartDirectoryValid = FoldersToSearch.Any(folder => Directory.Exists(folder.Folder));
            IsExtensionValid = ExtensionFilters.Any(filter => !string.IsNullOrWhiteSpace(filter.Extension));
            IsSearchReplaceFolderValid = !SaveChangedFiles || Directory.Exists(SaveChangedFilesFolder);
        }

        public void RemoveInvalidFoldersAndExtensions()
        {
            FoldersToSearch.RemoveAll(folder => !Directory.Exists(folder.Folder));
            ExtensionFilters.RemoveAll(filter => string.IsNullOrWhiteSpace(filter.Extension));
            RefreshLists();
        }

        /// <summary>
        /// Turns BuildReplace's "\CaptureGroupN\" tokens in ReplaceText into the substitution of
        /// group N.
        /// </summary>
        public void SetReplacementStringFromReplacementGroups()
        {
            ReplaceText = Regex.Replace(ReplaceText ?? "", @"\\CaptureGroup(\d+)\\", "$${$1}");
        }

        private void AddTypedExtension()
        {
            if (!string.IsNullOrWhiteSpace(ExtensionText)
                && !ExtensionFilters.Any(filter => string.Equals(filter.Extension, ExtensionText.Trim(), StringComparison.OrdinalIgnoreCase)))
            {
                ExtensionFilters.Add(new ExtensionFilter(ExtensionText.Trim()));
            }
            RefreshLists();
        }

        private static bool IsValidRegex(string pattern)
        {
            try
            {
                new Regex(pattern);
                return true;
            }
            catch (ArgumentException)
            {
                return false;
            }
        }

        #region the search

        private bool MayStart()
        {
            return mainWindowVM != null && (mainWindowVM.IsTrue || mainWindowVM.TrialActive);
        }

        /// <summary>
        /// Starts the search off the UI thread: a Ready search from its first file, a Paused one at
        /// FileIndexToResumeAt. The task ends when the search is done or paused.
        /// </summary>
        internal Task Start()
        {
            if (State == SearchState.Ready)
            {
                FileIndexToResumeAt = 0;
                SearchProgress = 0;
                NumberOfFilesThatHaveMatches = 0;
                NumberOfMatchesFound = 0;
                MatchResults.MatchResults.Clear();
                if (MatchResultsView != null)
                {
                    MatchResultsView.Refresh();
                }
            }
            State = SearchState.Started;
            CommandButtonText = "translated__radioBtnPause";
            UpdateLog();
            int run = ++_runNumber;
            return Task.Run(() => Search(run));
        }

        private void Pause()
        {
            State = SearchState.Paused;
            CommandButtonText = "translated__radioBtnSearching";
            UpdateLog();
        }

        private void Search(int run)
        {
            RegexOptions options = RegexOptions.IgnoreCase;
            if (MultiLineSearch)
            {
                options |= RegexOptions.Singleline;
            }
            Regex regex = new Regex(SearchText, options);
            List<string> files = FilesToSearch();

            for (int index = FileIndexToResumeAt; index < files.Count; index++)
            {
                if (run != _runNumber || State != SearchState.Started)
                {
                    return;
                }
                MatchResult result = SearchFile(regex, files[index]);
                int next = index + 1;
                Report(run, () =>
                {
                    if (result != null)
                    {
                        MatchResults.MatchResults.Add(result);
                        NumberOfFilesThatHaveMatches++;
                        NumberOfMatchesFound += result.NumMatches;
                        if (MatchResultsView != null)
                        {
                            MatchResultsView.Refresh();
                        }
                    }
                    FileIndexToResumeAt = next;
                    SearchProgress = next * 100 / files.Count;
                    UpdateLog();
                });
            }
            Report(run, () =>
            {
                if (State == SearchState.Started)
                {
                    State = SearchState.Ready;
                    CommandButtonText = "translated__radioBtnStart";
                    UpdateLog();
                }
            });
        }

        /// <summary>
        /// Applies what a file gave on the UI thread, unless the search was stopped (Ready again)
        /// or started anew since.
        /// </summary>
        private void Report(int run, Action change)
        {
            Action guarded = () =>
            {
                if (run == _runNumber && State != SearchState.Ready)
                {
                    change();
                }
            };
            if (ResultsContext == null)
            {
                guarded();
            }
            else
            {
                ResultsContext.Send(state => guarded(), null);
            }
        }

        /// <summary>
        /// Every file of every folder (and its subfolders when IncludeSubFolders) that an extension
        /// filter selects, each once, in folder order and then by name.
        /// </summary>
        private List<string> FilesToSearch()
        {
            List<string> files = new List<string>();
            foreach (FolderToSearch folder in FoldersToSearch.Where(folder => Directory.Exists(folder.Folder)))
            {
                files.AddRange(ExtensionFilters
                    .Where(filter => !string.IsNullOrWhiteSpace(filter.Extension))
                    .SelectMany(filter => FilesOf(folder.Folder, filter.Extension.Trim()))
                    .OrderBy(file => file, StringComparer.OrdinalIgnoreCase));
            }
            return files.Distinct().ToList();
        }

        /// <summary>
        /// The files of the folder that the filter selects, and those of its subfolders when
        /// IncludeSubFolders. A folder that can't be listed is passed over, as a file that can't be read is.
        /// </summary>
        private IEnumerable<string> FilesOf(string folder, string filter)
        {
            string[] files;
            string[] subFolders;
            try
            {
                files = Directory.GetFiles(folder, filter);
                subFolders = IncludeSubFolders ? Directory.GetDirectories(folder) : new string[0];
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                return Enumerable.Empty<string>();
            }
            return files.Concat(subFolders.SelectMany(subFolder => FilesOf(subFolder, filter)));
        }

        /// <summary>
        /// The file's MatchResult, or null when it has no match or can't be read. A search and
        /// replace writes the replaced text back, or to SaveChangedFilesFolder when that is chosen.
        /// </summary>
        private MatchResult SearchFile(Regex regex, string path)
        {
            try
            {
                string text = File.ReadAllText(path);
                MatchCollection matches = regex.Matches(text);
                if (matches.Count == 0)
                {
                    return null;
                }
                MatchResult result = new MatchResult();
                result.FileName = Path.GetFileName(path);
                result.Folder = Path.GetDirectoryName(path);
                result.FileExtension = Path.GetExtension(path);
                result.NumMatches = matches.Count;
                if (IsSearchReplace)
                {
                    int shift = 0;
                    string replaced = regex.Replace(text, match =>
                    {
                        string replacement = match.Result(ReplaceText ?? "");
                        result.ReplacedStrings.Add(new ReplacedMatch { Index = match.Index + shift, OriginalText = match.Value, ReplacementText = replacement });
                        shift += replacement.Length - match.Length;
                        return replacement;
                    });
                    if (SaveChangedFiles)
                    {
                        result.Folder = SaveChangedFilesFolder;
                    }
                    path = Path.Combine(result.Folder, result.FileName);
                    File.WriteAllText(path, replaced);
                }
                result.Size = (int)new FileInfo(path).Length;
                return result;
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                return null;
            }
        }

        /// <summary>
        /// Opens the results window of a search that was just started.
        /// </summary>
        private void ShowResults()
        {
            SearchResultsWindow window = new SearchResultsWindow();
            window.DataContext = this;
            window.Show();
        }

        #endregion

        /// <summary>
        /// Starts a Ready search, pauses a Started one and resumes a Paused one. A search starts
        /// only while the licence is accepted or the trial is active.
        /// </summary>
        public sealed class SearchCommand : ICommand
        {
            public event EventHandler CanExecuteChanged;

            public void Execute(object parameter)
            {
                SearchViewModel search = parameter as SearchViewModel;
                if (search.State == SearchState.Started)
                {
                    search.Pause();
                    return;
                }
                if (!search.MayStart())
                {
                    return;
                }
                bool isNew = search.State == SearchState.Ready;
                if (search.MatchResultsView == null)
                {
                    search.Initialize();
                }
                search.Start();
                if (isNew)
                {
                    search.ShowResults();
                }
            }

            public bool CanExecute(object parameter)
            {
                return true;
            }
        }

        /// <summary>
        /// Enter in the extension box adds the typed extension.
        /// </summary>
        public sealed class AddExtensionFilterCommand : ICommand
        {
            public SearchViewModel ViewModel;

            public event EventHandler CanExecuteChanged;

            public void Execute(object parameter)
            {
                ViewModel.AddTypedExtension();
            }

            public bool CanExecute(object parameter)
            {
                return true;
            }
        }
    }
}
