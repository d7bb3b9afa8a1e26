/*
 * Drives SearchViewModel end to end against real files. Each test writes into its own temporary
 * folder, types a search as the window would, runs Start and checks results, counts and state.
 * xUnit builds a new instance for each test, so the constructor creates the folder and Dispose
 * deletes it with everything written into it. The tests cover filtering and subfolders, replacing
 * in place and into another folder, an XML round trip of the search list, pause and resume, the
 * validity flags, and restoring from a Settings snapshot.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Serialization;
using App2;
using Xunit;

namespace BeltaVel.Tests
{
    public sealed class SearchTests : IDisposable
    {
        /// <summary>
        /// The GUID in the name keeps the folders of separate test runs apart.
        /// </summary>
        private readonly string root = Path.Combine(Path.GetTempPath(), "beltavel-" + Guid.NewGuid().ToString("N"));

        public SearchTests()
        {
            Directory.CreateDirectory(root);
        }

        public void Dispose()
        {
            Directory.Delete(root, true);
        }

        private string Write(string name, string text)
        {
            string path = Path.Combine(root, name);
            // Creates any subfolder in the name, such as "sub" in sub/c.txt.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
            return path;
        }

        /// <summary>
        /// As SearchWindow does it: the folder and the extension are typed, not yet added.
        /// </summary>
        private SearchViewModel NewSearch(string text, string extension)
        {
            SearchViewModel search = new SearchViewModel();
            search.SearchText = text;
            search.FolderText = root;
            search.ExtensionText = extension;
            // PrepareSearch moves the typed folder and extension into FoldersToSearch and
            // ExtensionFilters, where later tests read them. ValidateSearch then sets the validity
            // flags.
            search.PrepareSearch();
            search.ValidateSearch();
            return search;
        }

        [Fact]
        public async Task Search_reads_the_filtered_files_of_the_folder_tree_and_counts_the_matches()
        {
            // At first only a.txt matches. b.log fails the filter, d.txt has no match, and c.txt
            // sits in a subfolder. "FOO" matching later shows that the search ignores case.
            Write("a.txt", "foo bar foo");
            Write("b.log", "foo");
            Write("d.txt", "nothing here");
            Write(Path.Combine("sub", "c.txt"), "FOO");

            SearchViewModel search = NewSearch("foo", "*.txt");
            Assert.True(search.IsSearchTextValid && search.IsStartDirectoryValid && search.IsExtensionValid);
            await search.Start();

            Assert.Equal(new[] { "a.txt" }, search.MatchResults.MatchResults.Select(r => r.FileName));
            Assert.Equal(2, search.MatchResults.MatchResults[0].NumMatches);
            Assert.Equal(".txt", search.MatchResults.MatchResults[0].FileExtension);
            // The 11 bytes are the eleven ASCII characters of "foo bar foo".
            Assert.Equal(11, search.MatchResults.MatchResults[0].Size);
            Assert.Equal(root, search.MatchResults.MatchResults[0].Folder);

            // Starting again replaces the earlier results rather than adding to them: two files,
            // and 2 + 1 = 3 matches.
            search.IncludeSubFolders = true;
            await search.Start();

            Assert.Equal(new[] { "a.txt", "c.txt" }, search.MatchResults.MatchResults.Select(r => r.FileName));
            Assert.Equal(2, search.NumberOfFilesThatHaveMatches);
            Assert.Equal(3, search.NumberOfMatchesFound);
            Assert.Equal(100, search.SearchProgress);
            Assert.Equal(SearchEntry.SearchState.Ready, search.State);
        }

        [Fact]
        public async Task Replace_rewrites_the_file_and_records_each_replacement_where_it_now_stands()
        {
            string path = Write("a.txt", "x 12-ab y 345-c");
            SearchViewModel search = NewSearch(@"(\d+)-(\w+)", "*.txt");
            search.IsSearchReplace = true;
            // SetReplacementStringFromReplacementGroups turns \CaptureGroup2\ into a reference to
            // the second group, so "12-ab" becomes "<ab>".
            search.ReplaceText = @"<\CaptureGroup2\>";
            search.SetReplacementStringFromReplacementGroups();
            await search.Start();

            string text = File.ReadAllText(path);
            Assert.Equal("x <ab> y <c>", text);
            MatchResult result = search.MatchResults.MatchResults.Single();
            // The second index is 9, not 10. The first replacement is one character shorter
            // ("<ab>" for "12-ab"), so the second match moves from 10 to 9 in the rewritten text.
            Assert.Equal(new[] { 2, 9 }, result.ReplacedStrings.Select(r => r.Index));
            Assert.Equal(new[] { "12-ab", "345-c" }, result.ReplacedStrings.Select(r => r.OriginalText));
            // Each recorded replacement must sit at its Index in the file as it now reads.
            Assert.All(result.ReplacedStrings, r => Assert.Equal(r.ReplacementText, text.Substring(r.Index, r.ReplacementText.Length)));
        }

        [Fact]
        public async Task Replace_into_another_folder_leaves_the_original_and_names_the_copy()
        {
            string path = Write("a.txt", "one two");
            string output = Path.Combine(root, "out");
            Directory.CreateDirectory(output);
            SearchViewModel search = NewSearch("two", "*.txt");
            search.IsSearchReplace = true;
            search.ReplaceText = "three";
            // With SaveChangedFiles set, the changed text goes to a file of the same name in the
            // given folder.
            search.SaveChangedFiles = true;
            search.SaveChangedFilesFolder = output;
            await search.Start();

            Assert.Equal("one two", File.ReadAllText(path));
            Assert.Equal("one three", File.ReadAllText(Path.Combine(output, "a.txt")));
            // The result names the folder of the copy, not the folder of the searched file.
            Assert.Equal(output, search.MatchResults.MatchResults.Single().Folder);
        }

        [Fact]
        public async Task The_saved_list_restores_each_search_with_its_settings_and_results()
        {
            Write("a.txt", "x 12-ab");
            SearchViewModel search = NewSearch(@"(\d+)-(\w+)", "*.txt");
            search.IsSearchReplace = true;
            // "${2}" is .NET substitution syntax for group 2, so "12-ab" becomes "ab".
            search.ReplaceText = "${2}";
            await search.Start();

            // As SearchViewModel2.SaveSettings writes the list and LoadSettings reads it.
            XmlSerializer serializer = new XmlSerializer(typeof(List<SearchEntry>));
            StringWriter writer = new StringWriter();
            serializer.Serialize(writer, new List<SearchEntry> { search });
            // Prohibit makes the reader throw on a DTD instead of processing it.
            XmlReader reader = XmlReader.Create(new StringReader(writer.ToString()), new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit });
            SearchEntry restored = ((List<SearchEntry>)serializer.Deserialize(reader)).Single();

            // Although the list is typed as SearchEntry, the restored item must come back as a
            // SearchViewModel.
            Assert.IsType<SearchViewModel>(restored);
            Assert.Equal(search.SearchText, restored.SearchText);
            Assert.Equal(root, restored.FoldersToSearch.Single().Folder);
            Assert.Equal("*.txt", restored.ExtensionFilters.Single().Extension);
            Assert.True(restored.IsSearchReplace);
            // Results and counts are saved along with the settings.
            Assert.Equal(1, restored.NumberOfMatchesFound);
            ReplacedMatch replaced = restored.MatchResults.MatchResults.Single().ReplacedStrings.Single();
            Assert.Equal(2, replaced.Index);
            Assert.Equal("12-ab", replaced.OriginalText);
            Assert.Equal("ab", replaced.ReplacementText);
        }

        [Fact]
        public async Task A_paused_search_resumes_at_the_file_it_stopped_before()
        {
            for (int index = 0; index < 5; index++)
            {
                Write("f" + index + ".txt", "x");
            }
            SearchViewModel search = NewSearch("x", "*.txt");
            // Executing SearchCommand on the running search pauses it, here as soon as a second
            // file has matched.
            System.ComponentModel.PropertyChangedEventHandler pauseAfterTwo = (sender, e) =>
            {
                if (e.PropertyName == "NumberOfFilesThatHaveMatches" && search.NumberOfFilesThatHaveMatches == 2)
                {
                    new SearchViewModel.SearchCommand().Execute(search);
                }
            };
            search.PropertyChanged += pauseAfterTwo;
            await search.Start();
            // The handler is removed before resuming so it cannot pause the search again.
            search.PropertyChanged -= pauseAfterTwo;

            Assert.Equal(SearchEntry.SearchState.Paused, search.State);
            // 2 is the index of f2, the first file not yet searched. Resuming there must give all
            // five files, each once and in order.
            Assert.Equal(2, search.FileIndexToResumeAt);
            Assert.Equal(2, search.MatchResults.MatchResults.Count);

            await search.Start();

            Assert.Equal(SearchEntry.SearchState.Ready, search.State);
            Assert.Equal(new[] { "f0.txt", "f1.txt", "f2.txt", "f3.txt", "f4.txt" }, search.MatchResults.MatchResults.Select(r => r.FileName));
        }

        [Fact]
        public void Each_check_fails_on_its_own_fault()
        {
            // Starts with every flag true on valid input, then breaks one input at a time and
            // checks that only its own flag falls.
            SearchViewModel search = NewSearch("a(b)", "*.txt");
            search.SaveChangedFiles = true;
            search.SaveChangedFilesFolder = root;
            search.ValidateSearch();
            Assert.True(search.IsSearchTextValid && search.IsStartDirectoryValid && search.IsExtensionValid && search.IsSearchReplaceFolderValid);

            // The unclosed parenthesis makes the text an invalid regex.
            search.SearchText = "a(b";
            search.ValidateSearch();
            Assert.False(search.IsSearchTextValid);
            Assert.True(search.IsStartDirectoryValid && search.IsExtensionValid && search.IsSearchReplaceFolderValid);

            search = NewSearch("a", "*.txt");
            search.FoldersToSearch[0].Folder = Path.Combine(root, "missing");
            search.ValidateSearch();
            Assert.False(search.IsStartDirectoryValid);
            Assert.True(search.IsSearchTextValid && search.IsExtensionValid && search.IsSearchReplaceFolderValid);

            // An extension made of only a space is not valid.
            search = NewSearch("a", " ");
            Assert.False(search.IsExtensionValid);
            Assert.True(search.IsSearchTextValid && search.IsStartDirectoryValid && search.IsSearchReplaceFolderValid);

            search = NewSearch("a", "*.txt");
            search.SaveChangedFiles = true;
            search.SaveChangedFilesFolder = Path.Combine(root, "missing");
            // Here the output folder is checked by PrepareDirectoryCheckList, with no
            // ValidateSearch after the change.
            search.PrepareDirectoryCheckList();
            Assert.False(search.IsSearchReplaceFolderValid);
            Assert.True(search.IsSearchTextValid && search.IsStartDirectoryValid && search.IsExtensionValid);
        }

        [Fact]
        public void A_snapshot_taken_before_a_dialog_restores_what_the_dialog_changed_in_place()
        {
            SearchViewModel search = NewSearch("a", "*.txt");
            search.SearchPattern = new PatternGroupList();
            search.SearchPattern.AddReplacingOverlaps(new SearchGroup { Ordinal = 0, Sequence = 1, Literal = "a" });
            search.ReplaceGroups.Add(new ReplaceGroupItem { index = 1, regexGroup = search.SearchPattern.GetGroup(0) });
            SearchViewModel backup = new SearchViewModel();
            // The snapshot must hold its own copies, because the changes below are made in place
            // on the pattern, the replace groups and the folder list.
            backup.CopyFrom(search.Settings);

            search.SearchPattern.AddReplacingOverlaps(new SearchGroup { Ordinal = 2, Sequence = 1, Literal = "c" });
            search.ReplaceGroups[0].isAssigned = true;
            search.FoldersToSearch.Clear();
            // Restoring undoes each change: one group again, isAssigned false again, and the
            // folder back.
            search.CopyFrom(backup.Settings);

            Assert.Equal(1, search.SearchPattern.GetCount());
            Assert.False(search.ReplaceGroups[0].isAssigned);
            Assert.Equal(root, search.FoldersToSearch.Single().Folder);
        }
    }
}
