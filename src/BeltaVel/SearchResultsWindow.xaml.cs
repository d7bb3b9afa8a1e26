/*
 * Shows the results of one search: a grid of matching files and a preview of the selected file
 * with its matches picked out, plus commands to step through matches, open files and folders, copy
 * or delete files, and start a follow-up search. A grid selection change drives everything else:
 * it reads the file, rebuilds the preview paragraph, fills the matches list with one clickable Run
 * per match and selects the first through goToMatch. The previous/next buttons and clicks on a
 * match only move indexOfCurrentMatch and the grid row, then reuse that list. Every handler
 * expects DataContext to be a SearchViewModel.
 */
using App2;

using System;
using System.IO;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Documents;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using System.Text.RegularExpressions;
using System.Collections.Specialized;

using Microsoft.Win32;

namespace BeltaVel
{
    /// <summary>
    /// Interaction logic for SearchResultsWindow.xaml
    /// </summary>
    public sealed partial class SearchResultsWindow : Window
    {
        /// <summary>
        /// Zero-based position in matches of the current match; the counter text shows it plus one.
        /// The previous/next buttons also park it at -1 or matches.Count when a file has no
        /// matches, so the next press moves straight on to another row.
        /// </summary>
        int indexOfCurrentMatch;
        /// <summary>
        /// Created on the first click on a match and reused afterwards. It fires once per start
        /// because its tick handler stops it.
        /// </summary>
        DispatcherTimer scrollTimer;
        /// <summary>
        /// The Run now painted navy as the current match. While it is null, the repaint code
        /// restyles every match instead of only this one.
        /// </summary>
        Run lastMatchRun;
        /// <summary>
        /// Highlighted Runs of the previewed file in document order. Each Run's Tag holds its own
        /// index in this list, which the click handler reads back.
        /// </summary>
        List<Run> matches = new List<Run>();

        public SearchResultsWindow()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Rebuilds the preview for the first selected row and marks its matches. It clears the
        /// list and index, reads the file, then splits the text into plain runs and match runs by
        /// position, so the positions it uses must ascend and must not overlap or Substring throws.
        /// At the end it jumps to the first match.
        /// </summary>
        private void dataGrid1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // With no rows in the grid the header and preview are reset. The selected-items check
            // below then also applies, since nothing can be selected.
            if (resultsGrid.Items.Count == 0)
            {
                txtFileName.Text = "File Name";
                matchCounterText.Text = "";
                documentViewer.Document.Blocks.Clear();
            }

            if (resultsGrid.SelectedItems.Count == 0)
            {
                txtFileName.Text = "File Name";
                matchCounterText.Text = "";
                documentViewer.Document.Blocks.Clear();
                return;
            }

            // The old Runs belong to the document that is about to be cleared, so the list and
            // index start over for the new file.
            matches.Clear();
            indexOfCurrentMatch = 0;

            documentViewer.Document.Blocks.Clear();
            Paragraph para = new Paragraph();

            // The paragraph gets a white background no matter what the viewer's own background is.
            BrushConverter converter = new BrushConverter();
            para.Background = (Brush)converter.ConvertFromString("White");
            documentViewer.Document.Blocks.Add(para);

            // Reached only when the grid is empty, leaving the blank paragraph in place.
            if (resultsGrid.Items.Count < 1) return;

            // With several rows selected, only the first one is previewed.
            MatchResult match = resultsGrid.SelectedItems[0] as MatchResult;

            txtFileName.Text = match.Folder + "\\" + match.FileName;

            // Long paths are shortened for display to the first three characters plus the tail.
            // For example, a 100-character path keeps characters 18 to 99 (82 characters), drops
            // the text before that tail's first backslash so no folder name is cut, and becomes
            // something like "C:\ ... \dir\file.txt".
            if (txtFileName.Text.Length > 82)
            {
                string leftPath = txtFileName.Text.Substring(0, 3);

                int rightPathValue = txtFileName.Text.Length - 82;
                txtFileName.Text = txtFileName.Text.Substring(rightPathValue, txtFileName.Text.Length - rightPathValue);

                if (txtFileName.Text.IndexOf(@"\", 0) > -1)
                {
                    txtFileName.Text = txtFileName.Text.Substring(txtFileName.Text.IndexOf(@"\", 0), txtFileName.Text.Length - txtFileName.Text.IndexOf(@"\", 0));
                }

                txtFileName.Text = leftPath + " ... " + txtFileName.Text;
            }

            txtFileName.TextDecorations.Clear();
            txtFileName.TextDecorations.Add(TextDecorations.Underline);
            // Tag keeps the full, unshortened path for the open-file and open-folder handlers.
            txtFileName.Tag = match.Folder + "\\" + match.FileName;
            txtFileName.Cursor = Cursors.Hand;


            string filePath = match.Folder + "\\" + match.FileName;
            // A deleted file leaves only the empty white paragraph, with no matches and an
            // unchanged counter.
            if (!File.Exists(filePath))
            {
                MessageBox.Show("The file no longer exists", "File does not exist", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            string text = "";
            try
            {
                // The finally block puts the arrow cursor back even if the read throws. The
                // exception itself still propagates out of the handler.
                this.Cursor = Cursors.Wait;
                text = System.IO.File.ReadAllText(filePath);
            }
            finally
            {
                this.Cursor = Cursors.Arrow;
            }

            int indexStart = 0;

            // Matches are computed once per result and cached on the MatchResult, so a later visit
            // reuses the stored positions. SearchText is used as a regex pattern with IgnoreCase,
            // and Singleline lets "." cross line ends when MultiLineSearch is set.
            if (match.Matches == null)
            {
                RegexOptions regexOptions = RegexOptions.IgnoreCase;
                if ((this.DataContext as SearchViewModel).MultiLineSearch)
                    regexOptions |= RegexOptions.Singleline;

                match.Matches = Regex.Matches(text, (this.DataContext as SearchViewModel).SearchText, regexOptions);
            }

            // In replace mode the positions come from ReplacedStrings and refer to the file as it
            // now is, with the replacement already in it. The original text is shown as an extra
            // struck-through run that does not exist in the file.
            if ((this.DataContext as SearchViewModel).IsSearchReplace)
            {
                // Example: the text is "abc NEW def" and the entry has Index 4, OriginalText "old"
                // and ReplacementText "NEW". This gives the runs "abc ", struck "old" and bold
                // "NEW", indexStart becomes 7, and the trailing run is " def".
                foreach (ReplacedMatch rm in match.ReplacedStrings)
                {
                    string normalText = text.Substring(indexStart, rm.Index - indexStart);
                    Run normalRun = new Run(normalText);

                    // Vertical gradient with stops at 0, 0.05, 0.8, 0.95 and 1.0: a thin white top
                    // edge, a red body, a white band and a red bottom line. The insert brush below
                    // uses the same stops in green.
                    LinearGradientBrush deleteBrush = new LinearGradientBrush();
                    deleteBrush.StartPoint = new Point(0.5, 0);
                    deleteBrush.EndPoint = new Point(0.5, 1);
                    deleteBrush.GradientStops.Add(new GradientStop(Colors.White, 0.0));
                    deleteBrush.GradientStops.Add(new GradientStop(Colors.Red, 0.05));
                    deleteBrush.GradientStops.Add(new GradientStop(Colors.Red, 0.8));
                    deleteBrush.GradientStops.Add(new GradientStop(Colors.White, 0.95));
                    deleteBrush.GradientStops.Add(new GradientStop(Colors.Red, 1.0));

                    Run deleteRun = new Run(rm.OriginalText);
                    deleteRun.Background = deleteBrush;
                    deleteRun.Foreground = new SolidColorBrush(Colors.WhiteSmoke);
                    deleteRun.TextDecorations = TextDecorations.Strikethrough;

                    LinearGradientBrush insertBrush = new LinearGradientBrush();
                    insertBrush.StartPoint = new Point(0.5, 0);
                    insertBrush.EndPoint = new Point(0.5, 1);
                    insertBrush.GradientStops.Add(new GradientStop(Colors.White, 0.0));
                    insertBrush.GradientStops.Add(new GradientStop(Colors.LawnGreen, 0.05));
                    insertBrush.GradientStops.Add(new GradientStop(Colors.LawnGreen, 0.8));
                    insertBrush.GradientStops.Add(new GradientStop(Colors.White, 0.95));
                    insertBrush.GradientStops.Add(new GradientStop(Colors.LawnGreen, 1.0));

                    // The new text is read from the file at the recorded index, so only the
                    // replacement's length matters here, not its content.
                    string modifiedtext = text.Substring(rm.Index, rm.ReplacementText.Length);
                    Run modifiedRun = new Run(modifiedtext);
                    modifiedRun.Background = insertBrush;
                    modifiedRun.Foreground = new SolidColorBrush(Colors.Black);
                    modifiedRun.FontWeight = FontWeights.Bold;
                    modifiedRun.Cursor = Cursors.Hand;
                    modifiedRun.MouseDown += new MouseButtonEventHandler(matchRun_MouseDown);

                    para.Inlines.Add(normalRun);
                    para.Inlines.Add(deleteRun);
                    para.Inlines.Add(modifiedRun);

                    // Tag is set before Add, so it equals this Run's index in matches.
                    modifiedRun.Tag = matches.Count;
                    matches.Add(modifiedRun);

                    // Skips past the replacement only, because the original text was never part of
                    // the file.
                    indexStart = rm.Index + rm.ReplacementText.Length;
                }
            }
            else
            {
                // Regex matches come in ascending, non-overlapping order, so the gap before each
                // one has a non-negative length. A zero-length match yields an empty highlighted
                // run.
                foreach (Match m in match.Matches)
                {
                    string normalText = text.Substring(indexStart, m.Index - indexStart);
                    Run normalRun = new Run(normalText);

                    string selectedText = text.Substring(m.Index, m.Length);
                    Run selectedRun = new Run(selectedText);
                    selectedRun.Background = new SolidColorBrush(Colors.DarkOrange);
                    selectedRun.Foreground = new SolidColorBrush(Colors.Black);
                    selectedRun.FontWeight = FontWeights.Bold;
                    selectedRun.Cursor = Cursors.Hand;
                    selectedRun.MouseDown += new MouseButtonEventHandler(matchRun_MouseDown);

                    para.Inlines.Add(normalRun);
                    para.Inlines.Add(selectedRun);

                    selectedRun.Tag = matches.Count;
                    matches.Add(selectedRun);

                    indexStart = m.Index + m.Length;
                }
            }

            // Text after the last match. With no matches this is the whole file as a single plain
            // run.
            string lastNormalText = text.Substring(indexStart, text.Length - indexStart);
            Run lastNormalRun = new Run(lastNormalText);
            para.Inlines.Add(lastNormalRun);

            // Selects and paints the first match, since indexOfCurrentMatch was reset to 0 above.
            if (matches.Count > 0)
                goToMatch(matches[0]);
        }

        /// <summary>
        /// Opens the full path from Tag through the shell, so Windows picks the program associated
        /// with the file. ErrorDialog makes Windows show its own dialog when the start fails, and
        /// any thrown exception ends in the message box.
        /// </summary>
        private void txtFileName_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (txtFileName.Tag == null) return;

            try
            {
                if (!File.Exists(txtFileName.Tag.ToString()))
                {
                    MessageBox.Show("The file no longer exists", "File does not exist");
                    return;
                }
                ProcessStartInfo procinfo = new ProcessStartInfo(txtFileName.Tag.ToString());
                procinfo.UseShellExecute = true;
                procinfo.ErrorDialog = true;
                Process.Start(procinfo);
            }
            catch (System.Exception ex)
            {
                MessageBox.Show("An error occured: " + ex.ToString() + " The specified file does NOT exist!");
            }

        }

        /// <summary>
        /// Opens the directory of the previewed file through the shell. Only the existence of the
        /// folder is checked, not of the file.
        /// </summary>
        private void btnOpenFolder_Click(object sender, RoutedEventArgs e)
        {
            if (txtFileName.Tag == null) return;

            try
            {
                string dirPath = Path.GetDirectoryName(txtFileName.Tag.ToString());
                if (!Directory.Exists(dirPath))
                {
                    MessageBox.Show("The specified directory does NOT exist!", "Folder does not exist");
                    return;
                }
                ProcessStartInfo procinfo = new ProcessStartInfo(dirPath);
                procinfo.UseShellExecute = true;
                procinfo.ErrorDialog = true;
                Process.Start(procinfo);
            }
            catch (System.Exception ex)
            {
                MessageBox.Show("An error occured: " + ex.ToString() + " The specified folder does NOT exist!");
            }
        }

        /// <summary>
        /// A click on a match paints it navy at once, but the selection is made by the timer tick
        /// 100 ms later. Stopping and restarting the timer restarts that countdown, so quick
        /// repeated clicks produce one selection, of the last match clicked.
        /// </summary>
        private void matchRun_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (scrollTimer != null)
            {
                scrollTimer.Stop();
            }
            else
            {
                scrollTimer = new DispatcherTimer();
                scrollTimer.Tick += new EventHandler(ScrollToZoom_Tick);
            }
            scrollTimer.Interval = TimeSpan.FromMilliseconds(100);

            // Resets the viewer zoom to 100 percent before the deferred selection.
            documentViewer.Zoom = 100;

            // The Run's Tag is its index in matches, set when the preview was built.
            indexOfCurrentMatch = (int)(sender as Run).Tag;
            matchCounterText.Text = "Current Match: " + (indexOfCurrentMatch + 1).ToString() + " out of " + matches.Count.ToString();

            // Only the previous current match needs its normal colours back. The first time there
            // is none, so every match is painted instead. In plain search the restored colour is
            // Orange, not the DarkOrange used when the preview is built.
            if (lastMatchRun != null)
            {
                if (!(this.DataContext as SearchViewModel).IsSearchReplace)
                {
                    lastMatchRun.Background = new SolidColorBrush(Colors.Orange);
                    lastMatchRun.Foreground = new SolidColorBrush(Colors.Black);
                }
                else
                {
                    LinearGradientBrush insertBrush = new LinearGradientBrush();
                    insertBrush.StartPoint = new Point(0.5, 0);
                    insertBrush.EndPoint = new Point(0.5, 1);
                    insertBrush.GradientStops.Add(new GradientStop(Colors.White, 0.0));
                    insertBrush.GradientStops.Add(new GradientStop(Colors.LawnGreen, 0.05));
                    insertBrush.GradientStops.Add(new GradientStop(Colors.LawnGreen, 0.8));
                    insertBrush.GradientStops.Add(new GradientStop(Colors.White, 0.95));
                    insertBrush.GradientStops.Add(new GradientStop(Colors.LawnGreen, 1.0));

                    lastMatchRun.Background = insertBrush;
                    lastMatchRun.Foreground = new SolidColorBrush(Colors.Black);
                }
            }
            else
            {
                foreach (Run runMatch in matches)
                {
                    if (!(this.DataContext as SearchViewModel).IsSearchReplace)
                    {
                        runMatch.Background = new SolidColorBrush(Colors.Orange);
                        runMatch.Foreground = new SolidColorBrush(Colors.Black);
                    }
                    else
                    {
                        LinearGradientBrush insertBrush = new LinearGradientBrush();
                        insertBrush.StartPoint = new Point(0.5, 0);
                        insertBrush.EndPoint = new Point(0.5, 1);
                        insertBrush.GradientStops.Add(new GradientStop(Colors.White, 0.0));
                        insertBrush.GradientStops.Add(new GradientStop(Colors.LawnGreen, 0.05));
                        insertBrush.GradientStops.Add(new GradientStop(Colors.LawnGreen, 0.8));
                        insertBrush.GradientStops.Add(new GradientStop(Colors.White, 0.95));
                        insertBrush.GradientStops.Add(new GradientStop(Colors.LawnGreen, 1.0));

                        runMatch.Background = insertBrush;
                        runMatch.Foreground = new SolidColorBrush(Colors.Black);
                    }
                }
            }

            (sender as Run).Background = new SolidColorBrush(Colors.Navy);
            (sender as Run).Foreground = new SolidColorBrush(Colors.White);
            // Remembered so the next click or goToMatch restores just this Run.
            lastMatchRun = (sender as Run);

            scrollTimer.Start();
        }

        /// <summary>
        /// Single-shot tick: selects the match chosen by the last click, then stops the timer until
        /// the next click.
        /// </summary>
        private void ScrollToZoom_Tick(object sender, EventArgs e)
        {
            goToMatch(matches[indexOfCurrentMatch]);
            scrollTimer.Stop();
        }

        /// <summary>
        /// Makes a run the current match. It focuses the viewer, selects the run's text span from
        /// ElementStart to ElementEnd, updates the counter, and uses the same repaint rules as the
        /// click handler. The caller must set indexOfCurrentMatch first, because the counter reads
        /// it rather than the run.
        /// </summary>
        void goToMatch(Run run)
        {
            documentViewer.Focus();

            var start = run.ElementStart;
            var end = run.ElementEnd;
            documentViewer.Selection.Select(start, end);

            matchCounterText.Text = "Current Match: " + (indexOfCurrentMatch + 1).ToString() + " out of " + matches.Count.ToString();
            if (lastMatchRun != null)
            {
                if (!(this.DataContext as SearchViewModel).IsSearchReplace)
                {
                    lastMatchRun.Background = new SolidColorBrush(Colors.Orange);
                    lastMatchRun.Foreground = new SolidColorBrush(Colors.Black);
                }
                else
                {
                    LinearGradientBrush insertBrush = new LinearGradientBrush();
                    insertBrush.StartPoint = new Point(0.5, 0);
                    insertBrush.EndPoint = new Point(0.5, 1);
                    insertBrush.GradientStops.Add(new GradientStop(Colors.White, 0.0));
                    insertBrush.GradientStops.Add(new GradientStop(Colors.LawnGreen, 0.05));
                    insertBrush.GradientStops.Add(new GradientStop(Colors.LawnGreen, 0.8));
                    insertBrush.GradientStops.Add(new GradientStop(Colors.White, 0.95));
                    insertBrush.GradientStops.Add(new GradientStop(Colors.LawnGreen, 1.0));

                    lastMatchRun.Background = insertBrush;
                    lastMatchRun.Foreground = new SolidColorBrush(Colors.Black);
                }
            }
            else
            {
                foreach (Run runMatch in matches)
                {
                    if (!(this.DataContext as SearchViewModel).IsSearchReplace)
                    {
                        runMatch.Background = new SolidColorBrush(Colors.Orange);
                        runMatch.Foreground = new SolidColorBrush(Colors.Black);
                    }
                    else
                    {
                        LinearGradientBrush insertBrush = new LinearGradientBrush();
                        insertBrush.StartPoint = new Point(0.5, 0);
                        insertBrush.EndPoint = new Point(0.5, 1);
                        insertBrush.GradientStops.Add(new GradientStop(Colors.White, 0.0));
                        insertBrush.GradientStops.Add(new GradientStop(Colors.LawnGreen, 0.05));
                        insertBrush.GradientStops.Add(new GradientStop(Colors.LawnGreen, 0.8));
                        insertBrush.GradientStops.Add(new GradientStop(Colors.White, 0.95));
                        insertBrush.GradientStops.Add(new GradientStop(Colors.LawnGreen, 1.0));

                        runMatch.Background = insertBrush;
                        runMatch.Foreground = new SolidColorBrush(Colors.Black);
                    }
                }
            }

            run.Background = new SolidColorBrush(Colors.Navy);
            run.Foreground = new SolidColorBrush(Colors.White);
            lastMatchRun = run;

        }

        /// <summary>
        /// Steps back one match and crosses into the previous row at a file's first match, wrapping
        /// from the first row to the last. Setting SelectedIndex raises SelectionChanged, which
        /// rebuilds matches for the new row before the index is chosen here.
        /// </summary>
        private void btnPreviousMatch_Click(object sender, RoutedEventArgs e)
        {
            if (resultsGrid.SelectedIndex == -1)
            {
                resultsGrid.SelectedIndex = resultsGrid.Items.Count - 1;
                resultsGrid.ScrollIntoView(resultsGrid.SelectedItem);
                // With no row selected, the last row is chosen. Setting the index to matches.Count
                // makes the decrement below land on that file's last match: with 5 matches it
                // becomes 5, then 4.
                indexOfCurrentMatch = matches.Count;

                if (matches.Count == 0) return;
            }

            if (indexOfCurrentMatch == 0)
            {
                // The new row's list is already rebuilt here, so Count - 1 is its last match. If
                // it has no matches this gives -1, which the else branch below turns into 0.
                if (resultsGrid.SelectedIndex > 0)
                {
                    resultsGrid.SelectedIndex -= 1;
                    resultsGrid.ScrollIntoView(resultsGrid.SelectedItem);
                    indexOfCurrentMatch = matches.Count - 1;

                }
                else
                {
                    // Wraps to the last row. With a single row, SelectedIndex does not change, no
                    // rebuild happens, and the index wraps to the last match of the same file.
                    resultsGrid.SelectedIndex = resultsGrid.Items.Count - 1;
                    resultsGrid.ScrollIntoView(resultsGrid.SelectedItem);
                    indexOfCurrentMatch = matches.Count - 1;
                }
            }
            else indexOfCurrentMatch--;

            // For a file with no matches the index is parked at matches.Count (0), so the next
            // press takes the index == 0 branch and moves on to another row.
            if (matches.Count > 0)
                goToMatch(matches[indexOfCurrentMatch]);
            else indexOfCurrentMatch = matches.Count;
        }

        /// <summary>
        /// Mirror of the previous-match button: steps forward and crosses into the next row after a
        /// file's last match, wrapping from the last row to the first.
        /// </summary>
        private void btnNextMatch_Click(object sender, RoutedEventArgs e)
        {
            if (resultsGrid.SelectedIndex == -1)
            {
                resultsGrid.SelectedIndex = 0;
                resultsGrid.ScrollIntoView(resultsGrid.SelectedItem);
                // Row 0 is selected, and the rebuild has already run. The value -1 can only equal
                // Count - 1 when the list is empty, which returns here, so the increment below
                // gives match 0.
                indexOfCurrentMatch = -1;

                if (matches.Count == 0) return;
            }

            // Also true when the index is parked at -1 on a file with no matches (0 - 1), which
            // moves on to the next row.
            if (indexOfCurrentMatch == matches.Count - 1)
            {
                if (resultsGrid.SelectedIndex < resultsGrid.Items.Count - 1)
                {
                    resultsGrid.SelectedIndex += 1;
                    resultsGrid.ScrollIntoView(resultsGrid.SelectedItem);
                    indexOfCurrentMatch = 0;
                }
                else
                {
                    resultsGrid.SelectedIndex = 0;
                    resultsGrid.ScrollIntoView(resultsGrid.SelectedItem);
                    indexOfCurrentMatch = 0;
                }
            }
            else indexOfCurrentMatch++;

            if (matches.Count > 0)
                goToMatch(matches[indexOfCurrentMatch]);
            else indexOfCurrentMatch = -1;
        }

        /// <summary>
        /// Calls the viewer's Find once the window has loaded, which in WPF flow-document viewers
        /// brings up their find bar.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            documentViewer.Find();
        }

        /// <summary>
        /// Copies the preview's selected text as plain text. An empty selection gives an empty
        /// string.
        /// </summary>
        private void MenuItem_Copy_Click(object sender, RoutedEventArgs e)
        {
            Clipboard.SetText(documentViewer.Selection.Text);
        }

        /// <summary>
        /// Opens a new search for the selected preview text, copying the folders, extension
        /// filters, subfolder flag and main-window model from this window's search.
        /// </summary>
        private void MenuItem_SearchForThis_Click(object sender, RoutedEventArgs e)
        {
            SearchWindow searchWindow = new SearchWindow();
            searchWindow.Owner = this;
            SearchViewModel searchwindowVM = new SearchViewModel();
            searchwindowVM.SearchText = documentViewer.Selection.Text;
            searchwindowVM.FoldersToSearch.AddRange((this.DataContext as SearchViewModel).FoldersToSearch);
            searchwindowVM.ExtensionFilters.AddRange((this.DataContext as SearchViewModel).ExtensionFilters);
            searchwindowVM.IncludeSubFolders = (this.DataContext as SearchViewModel).IncludeSubFolders;
            searchwindowVM.mainWindowVM = (this.DataContext as SearchViewModel).mainWindowVM;
            searchWindow.UseCommandParameters = false;
            searchWindow.DataContext = searchwindowVM;
            // Modal dialog. The new search is queued and started only when it returns true:
            // invalid folders and extensions are removed, the search is inserted at the front of
            // the main list, the view is refreshed and SearchCommand runs it.
            searchWindow.ShowDialog();
            if (searchWindow.DialogResult == true)
            {
                (searchWindow.DataContext as SearchViewModel).RemoveInvalidFoldersAndExtensions();
                (searchWindow.DataContext as SearchViewModel).mainWindowVM.Searches.Insert(0, (searchWindow.DataContext as SearchViewModel));
                (searchWindow.DataContext as SearchViewModel).mainWindowVM.SearchesView.Refresh();
                SearchViewModel.SearchCommand searchCommand = new SearchViewModel.SearchCommand();
                searchCommand.Execute(searchWindow.DataContext);
            }
        }

        /// <summary>
        /// On right-click, checks whether all selected files share one directory. If they do, the
        /// grid's own context menu is hidden and ContextMenuPresenter shows a menu for those files.
        /// Otherwise the grid's menu stays visible.
        /// </summary>
        private void dataGrid1_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            FileInfo[] copies = new FileInfo[resultsGrid.SelectedItems.Count];
            string oldFilePath = "";
            bool sameFolder = true;
            // The loop stops at the first file in a different directory. The array is only used
            // when no such file exists, so it is then filled completely. With nothing selected,
            // sameFolder stays true and an empty array is passed on.
            for (int count = 0; count < resultsGrid.SelectedItems.Count; count++)
            {
                string newFilePath = (resultsGrid.SelectedItems[count] as MatchResult).Folder + "\\" + (resultsGrid.SelectedItems[count] as MatchResult).FileName;

                copies[count] = new FileInfo(newFilePath);

                if (oldFilePath == "")
                    oldFilePath = Path.GetDirectoryName(newFilePath);
                else if (oldFilePath != Path.GetDirectoryName(newFilePath))
                {
                    sameFolder = false;
                    break;
                }
            }

            if (sameFolder)
            {
                resultsGrid.ContextMenu.Visibility = System.Windows.Visibility.Hidden;

                ContextMenuPresenter scm = new ContextMenuPresenter();
                Point point = e.GetPosition(this);
                // The mouse position relative to this window is rounded to integers, turned into
                // screen coordinates and then into a System.Drawing.Point for the presenter.
                Point pos = new Point(Convert.ToInt32(point.X), Convert.ToInt32(e.GetPosition(this).Y));
                Point screenPos = this.PointToScreen(pos);
                System.Drawing.Point screenPoint = new System.Drawing.Point(Convert.ToInt32(screenPos.X), Convert.ToInt32(screenPos.Y));

                scm.ShowContextMenu(copies, screenPoint);

            }
            else
            {
                resultsGrid.ContextMenu.Visibility = System.Windows.Visibility.Visible;
            }
        }

        /// <summary>
        /// Puts the full paths of all selected rows on the clipboard as a file drop list, so they
        /// paste as files rather than as text.
        /// </summary>
        private void MenuCopyFile_Click(object sender, RoutedEventArgs e)
        {
            StringCollection files = new StringCollection();

            for (int count = 0; count < resultsGrid.SelectedItems.Count; count++)
            {
                string filepath = (resultsGrid.SelectedItems[count] as MatchResult).Folder + "\\" + (resultsGrid.SelectedItems[count] as MatchResult).FileName;
                files.Add(filepath);
            }

            Clipboard.SetFileDropList(files);
        }

        /// <summary>
        /// After a Yes/No prompt that shows how many files are affected, each selected file is
        /// deleted through FileDeleter. The rows stay in the grid.
        /// </summary>
        private void MenuDeleteFile_Click(object sender, RoutedEventArgs e)
        {
            if (MessageBox.Show("Deleting " + resultsGrid.SelectedItems.Count.ToString() + " files."
                + "\r\nAre you sure you want to do this?", "DELETE FILES", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                for (int count = 0; count < resultsGrid.SelectedItems.Count; count++)
                {
                    string filepath = (resultsGrid.SelectedItems[count] as MatchResult).Folder + "\\" + (resultsGrid.SelectedItems[count] as MatchResult).FileName;
                    FileDeleter.DeleteFile(filepath);
                }

            }
        }

        /// <summary>
        /// Stops a running search and resets it, through the main list's AddSearch.
        /// </summary>
        private void btnStop_Click(object sender, RoutedEventArgs e)
        {
            SearchViewModel search = this.DataContext as SearchViewModel;
            // Acts only while the search is in the Started state. In any other state the click
            // does nothing.
            if (search.State == SearchEntry.SearchState.Started)
            {
                search.mainWindowVM.AddSearch(search);
            }
        }

        /// <summary>
        /// Pauses the running search, or resumes a paused one.
        /// </summary>
        private void btnPause_Click(object sender, RoutedEventArgs e)
        {
            // Runs the same SearchCommand that starts a new search, passing this window's search
            // model.
            new SearchViewModel.SearchCommand().Execute(this.DataContext);
        }

        /// <summary>
        /// Opens a purchase web page through the shell's default handler. If no browser can be
        /// started, a message box is shown.
        /// </summary>
        private void RunPurchase_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                ProcessStartInfo procinfo = new ProcessStartInfo("https://purchase.example/");
                procinfo.UseShellExecute = true;
                procinfo.ErrorDialog = true;
                Process process = Process.Start(procinfo);
            }
            catch (Exception)
            {
                MessageBoxResult msgResult = MessageBox.Show("Unable to open a web browser.");
            }
        }
    }
}
