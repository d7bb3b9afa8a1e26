/*
 * Runs a dialog in which regex capture-group literals are placed into a replacement text, and the
 * result is encoded as a replacement string. Each ReplaceGroupItem in
 * Session.ReplaceSettings.ReplaceGroups is in one of two states. An unassigned item is shown as a
 * clickable chip in RegExGroupsBlock; an assigned item sits at a character offset in
 * ReplacementBox and is shown as a coloured rectangle drawn on DrawCanvas beneath the text.
 * Clicking a chip inserts its literal at the caret, while typing, Cut/Delete commands and clicks
 * on a placed literal edit the text and keep the stored offsets in step. isLocalTextChanged stops
 * the handlers' own text writes from being processed again by txtReplacement_TextChanged.
 * RedrawGroups rebuilds both views from the group list after these edits and on caret or scroll
 * movement, and OK writes the raw text and a tokenised version back to Session.
 */
namespace BeltaVel
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Shapes;
    using System.Windows.Threading;
    using System.Collections;
    using App2;

    /// <summary>
    /// Interaction logic for BuildReplace.xaml
    /// </summary>
    public sealed partial class BuildReplace : Window
    {
        /// <summary>
        /// Supplies the group list and the saved text; it must be set before DrawCanvas raises
        /// Loaded, because drawCanvas_Loaded and every handler dereference it.
        /// </summary>
        public SearchViewModel Session;
        /// <summary>
        /// True while this class assigns ReplacementBox.Text itself, after it has already adjusted
        /// the group offsets. txtReplacement_TextChanged then returns at once instead of shifting
        /// them a second time, and scrollBar1_ValueChanged skips its redraw.
        /// </summary>
        bool isLocalTextChanged = false;
        /// <summary>
        /// Set between a Back or Delete key down and its key up, or until the next scroll bar value
        /// change, so that one redraw is skipped.
        /// </summary>
        bool onPreviewKeyDown = false;

        /// <summary>
        /// Holds every rectangle RedrawGroups inserted into DrawCanvas, so the next redraw removes
        /// exactly those and leaves the canvas's other children in place.
        /// </summary>
        ArrayList arrHighlightedDrawnPositions = new ArrayList();
        /// <summary>
        /// Sixteen colours, picked in turn by RedrawGroups; a seventeenth group starts again at the
        /// first colour.
        /// </summary>
        Color[] groupColors = new Color[]{Colors.LightGreen,Colors.LightSkyBlue,Colors.IndianRed,Colors.Khaki,Colors.CornflowerBlue,Colors.Orange,Colors.Olive,Colors.MediumPurple,Colors.MediumAquamarine,Colors.LightSalmon,Colors.Goldenrod,Colors.LightGoldenrodYellow,Colors.LightCoral,Colors.LawnGreen,Colors.Ivory,Colors.Gray};

        public BuildReplace()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Rebuilds both views from scratch: first it clears the old rectangles and chips, then it
        /// walks the groups, and last it adds a white backing rectangle. Each visit makes either a
        /// chip or a highlight rectangle.
        /// </summary>
        public void RedrawGroups()
        {
            //First thing we do is we clear the canvas of all backgrounding
            //And clear out the textblock of all the literals.
            for (int lp = (arrHighlightedDrawnPositions.Count - 1); lp >= 0; lp--)
            {
                // Removing from the end keeps the indices of the entries not yet visited valid for
                // RemoveAt.
                DrawCanvas.Children.Remove(arrHighlightedDrawnPositions[lp] as UIElement);
                arrHighlightedDrawnPositions.RemoveAt(lp);
            }

            // The chips are recreated on each redraw with fresh MouseDown handlers, so the old
            // ones are dropped together with their inlines.
            RegExGroupsBlock.Inlines.Clear();
            
            // Advances once per group visited and wraps after index 15, matching the sixteen
            // entries of groupColors.
            UInt16 lngColorArrIndex = 0;
        
            for (int lp = 0; lp < Session.ReplaceSettings.ReplaceGroups.Count; lp++)
            {
                Color myColor = groupColors[lngColorArrIndex];
                if (!Session.ReplaceSettings.ReplaceGroups[lp].isAssigned)
                {
                    // StartPoint and EndPoint run top to bottom: solid colour down to 80% of the
                    // height, a thin white line near 95%, then the colour again at the bottom
                    // edge.
                    LinearGradientBrush myHorizontalGradient = new LinearGradientBrush();
                    myHorizontalGradient.StartPoint = new Point(0.5, 0);
                    myHorizontalGradient.EndPoint = new Point(0.5, 1);
                    myHorizontalGradient.GradientStops.Add(new GradientStop(myColor, 0.0));
                    myHorizontalGradient.GradientStops.Add(new GradientStop(myColor, 0.8));
                    myHorizontalGradient.GradientStops.Add(new GradientStop(Colors.White, 0.95));
                    myHorizontalGradient.GradientStops.Add(new GradientStop(myColor, 1.0));

                    // The Border gives the chip a black rounded outline; adding it to Inlines
                    // hosts the element inline within the text block.
                    Border border = new Border();
                    TextBlock myTextBlock = new TextBlock();
                    border.Child = myTextBlock;

                    border.BorderBrush = new SolidColorBrush(Colors.Black);
                    border.BorderThickness = new Thickness(2);
                    border.CornerRadius = new CornerRadius(3);

                    myTextBlock.Text = Session.ReplaceSettings.ReplaceGroups[lp].regexGroup.Literal;
                    myTextBlock.Background = myHorizontalGradient;
                    myTextBlock.Cursor = Cursors.Hand;
                    // Tag carries the group itself, so tb_MouseDown knows which item was clicked
                    // without looking up an index.
                    myTextBlock.Tag = Session.ReplaceSettings.ReplaceGroups[lp];
                    myTextBlock.MouseDown += new MouseButtonEventHandler(tb_MouseDown);
                    RegExGroupsBlock.Inlines.Add(border);
                }
                else
                {
                    //First we get the 4 corners of the current literal.
                    double lngLeft = Canvas.GetLeft(ReplacementBox);
                    double lngTop = Canvas.GetTop(ReplacementBox);
                    // Both rects are caret positions relative to the text box, so they include its
                    // horizontal scroll. topLeft is the leading edge of the literal's first
                    // character; bottomRight is the edge at the index just past its last
                    // character. Scrolled-out text gives negative values or values beyond Width.
                    Rect topLeft = ReplacementBox.GetRectFromCharacterIndex(Session.ReplaceSettings.ReplaceGroups[lp].PositionInReplaceString);
                    Rect bottomRight = ReplacementBox.GetRectFromCharacterIndex(
                                            Session.ReplaceSettings.ReplaceGroups[lp].PositionInReplaceString
                                            +Session.ReplaceSettings.ReplaceGroups[lp].regexGroup.Literal.Length
                                            );

                    if(bottomRight.Right<0||topLeft.Left>ReplacementBox.Width)
                        continue; //this position is obscured by the textbox
                               //so we can't draw the highlights over it.

                    //If one of the edges is out of bounds then we reduce them to fit in the canvas
                    if (topLeft.Left < 0)
                        topLeft.X = 0;

                    if (bottomRight.X > ReplacementBox.Width) 
                        bottomRight.X = ReplacementBox.Width - bottomRight.Width;
                    
                    Rectangle rectangleCap = new Rectangle();
                    LinearGradientBrush myHorizontalGradientRE = new LinearGradientBrush();
                    myHorizontalGradientRE.StartPoint = new Point(0.5, 0);
                    myHorizontalGradientRE.EndPoint = new Point(0.5, 1);
                    myHorizontalGradientRE.GradientStops.Add(new GradientStop(myColor, 0.0));
                    myHorizontalGradientRE.GradientStops.Add(new GradientStop(myColor, 0.8));
                    myHorizontalGradientRE.GradientStops.Add(new GradientStop(Colors.White, 0.95));
                    myHorizontalGradientRE.GradientStops.Add(new GradientStop(myColor, 1.0));

                    // Canvas coordinates are the box's own Canvas.Left/Top plus the character
                    // offset, so ReplacementBox must be positioned on DrawCanvas with those
                    // attached properties.
                    Canvas.SetLeft(rectangleCap, topLeft.X+lngLeft);
                    Canvas.SetTop(rectangleCap, topLeft.Y + lngTop);
                    // Runs from the first character's left edge to the left edge of the character
                    // after the literal. For example, with "abc" at index 4, 7-pixel characters
                    // and no scroll or padding, 49 - 28 gives 21.
                    rectangleCap.Width = bottomRight.Left - topLeft.Left;
                    rectangleCap.Height = topLeft.Height;
                    rectangleCap.Stroke = new SolidColorBrush(Colors.Black);
                    rectangleCap.Fill = myHorizontalGradientRE;
                    rectangleCap.RadiusX = 3;
                    rectangleCap.RadiusY = 3;
                    // Inserting at index 0 puts the rectangle below the canvas's existing children
                    // in z-order, including the text box, so the text is drawn over it.
                    DrawCanvas.Children.Insert(0, rectangleCap);
                    arrHighlightedDrawnPositions.Add(rectangleCap);
                }

                // The UInt16 cast is needed because the addition produces an int.
                lngColorArrIndex = (UInt16)(lngColorArrIndex + 1);
                if (lngColorArrIndex > 15) 
                    lngColorArrIndex = 0;
            }
            
            //Now we put a white backing rectangle behind the textbox area
            Rect bounds = new Rect();
            bounds.X = Canvas.GetLeft(ReplacementBox);
            bounds.Y = Canvas.GetTop(ReplacementBox);
            bounds.Width = ReplacementBox.Width;
            bounds.Height = ReplacementBox.Height;

            // The white backing is inserted at index 0 after the highlights, so it lies beneath
            // all of them. Inserted earlier, the later highlights would go under it and be hidden.
            Rectangle rectangle = new Rectangle();
            Canvas.SetLeft(rectangle, bounds.X);
            Canvas.SetTop(rectangle, bounds.Y);
            rectangle.Width = bounds.Width;
            rectangle.Height = bounds.Height;
            rectangle.Fill = new SolidColorBrush(Colors.White);
            DrawCanvas.Children.Insert(0, rectangle);
            arrHighlightedDrawnPositions.Add(rectangle);
        }

        /// <summary>
        /// Places the clicked chip's literal at the caret. Other placed groups at or after the
        /// caret are moved right by the literal's length, the text is inserted under
        /// isLocalTextChanged, and the caret is put just after the literal. For example, with the
        /// caret at 5 and the literal "ab", a group at 5 moves to 7.
        /// </summary>
        private void tb_MouseDown(object sender, MouseButtonEventArgs e)
        {
            (((sender as TextBlock).Tag as ReplaceGroupItem)).isAssigned = true;
            (((sender as TextBlock).Tag as ReplaceGroupItem)).PositionInReplaceString = ReplacementBox.CaretIndex;

            // The offsets are adjusted here by hand, so the TextChanged raised by the Text
            // assignment below must be ignored.
            isLocalTextChanged = true;

            //Move the other already positioned groups to avoid overlap
            for (int lp = 0; lp < Session.ReplaceSettings.ReplaceGroups.Count; lp++)
            {
                ReplaceGroupItem replaceGroup = Session.ReplaceSettings.ReplaceGroups[lp];

                if (replaceGroup.isAssigned)
                {
                    if (replaceGroup != (((sender as TextBlock).Tag as ReplaceGroupItem)))
                    {
                        // Using >= means a group starting exactly at the caret is pushed after the
                        // new literal rather than split by it.
                        if (replaceGroup.PositionInReplaceString >= ReplacementBox.CaretIndex)
                        {
                            replaceGroup.PositionInReplaceString += (((sender as TextBlock).Tag as ReplaceGroupItem)).regexGroup.Literal.Length;
                        }
                    }
                }
            }


            // Assigning Text resets the caret, so the insertion point is saved first to put the
            // caret back after the literal.
            int lngOldOffset = ReplacementBox.CaretIndex;

            ReplacementBox.Text = ReplacementBox.Text.Insert(ReplacementBox.CaretIndex,(((sender as TextBlock).Tag as ReplaceGroupItem)).regexGroup.Literal);

            ReplacementBox.CaretIndex =  lngOldOffset + (((sender as TextBlock).Tag as ReplaceGroupItem)).regexGroup.Literal.Length;

            isLocalTextChanged = false;

            RedrawGroups();
        }

        /// <summary>
        /// Restores the text saved by btnOK_Click without remapping offsets, because the group
        /// positions stored in Session already describe that text. It then draws the chips and
        /// highlights.
        /// </summary>
        private void drawCanvas_Loaded(object sender, RoutedEventArgs e)
        {
            isLocalTextChanged = true;
            ReplacementBox.Text = Session.ReplaceGroupText;
            isLocalTextChanged = false;

            RedrawGroups();
        }

        /// <summary>
        /// Remaps the group offsets for user edits, change by change. A removal overlapping a
        /// literal unassigns it; if the removal ends inside the literal, the rest of the literal is
        /// removed too. An insertion strictly inside a literal unassigns it, and one at or before
        /// its start shifts it right.
        /// </summary>
        private void txtReplacement_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (isLocalTextChanged)
                return;


            int lngRemoveLength = 0;
            foreach (TextChange change in e.Changes)
            {
                // Starts as this change's own removed length and grows by any literal tail removed
                // below; the shift loop after the group loop uses the total.
                lngRemoveLength = change.RemovedLength;

                for (int lp = 0; lp < Session.ReplaceSettings.ReplaceGroups.Count; lp++)
                {
                    if (!Session.ReplaceSettings.ReplaceGroups[lp].isAssigned)
                        continue;

                    int lngStart = Session.ReplaceSettings.ReplaceGroups[lp].PositionInReplaceString;
                    int lngEnd = Session.ReplaceSettings.ReplaceGroups[lp].PositionInReplaceString + Session.ReplaceSettings.ReplaceGroups[lp].regexGroup.Literal.Length;

                    if (change.RemovedLength > 0)
                    {
                        if (change.Offset + change.RemovedLength > lngStart && change.Offset < lngEnd)
                        {
                            Session.ReplaceSettings.ReplaceGroups[lp].isAssigned = false;

                            isLocalTextChanged = true;
                            // Removal ends inside the literal: the remaining tail now begins at
                            // change.Offset. For example, with "hello" at 10 (end 15), deleting 2
                            // characters at 11 leaves "lo" at 11; those 2 are removed as well,
                            // making lngRemoveLength 4.
                            if (change.Offset + change.RemovedLength > lngStart && change.Offset + change.RemovedLength < lngEnd)
                            {
                                ReplacementBox.Text = ReplacementBox.Text.Remove(change.Offset, lngEnd - (change.Offset + change.RemovedLength));
                                lngRemoveLength += lngEnd - (change.Offset + change.RemovedLength);
                            }

                            // After the Text assignment the caret is moved to where the broken
                            // literal began.
                            ReplacementBox.CaretIndex = lngStart;

                            isLocalTextChanged = false;
                        }
                    }

                    if (change.AddedLength > 0)
                    {
                        // Typing exactly at a literal's end leaves it assigned and unmoved; typing
                        // exactly at its start only shifts it right.
                        if (change.Offset > lngStart)
                        {
                            if (change.Offset < lngEnd)
                            {
                                Session.ReplaceSettings.ReplaceGroups[lp].isAssigned = false;
                            }
                        }

                        if (change.Offset <= lngStart)
                        {
                            Session.ReplaceSettings.ReplaceGroups[lp].PositionInReplaceString += change.AddedLength;
                        }
                    }
                }

                if (change.RemovedLength > 0)
                {
                    // This loop checks no isAssigned flag, so every group whose offset lies past
                    // change.Offset moves left.
                    for (int lp = 0; lp < Session.ReplaceSettings.ReplaceGroups.Count; lp++)
                    {
                        // Groups after the edit point move left by the length this change
                        // removed.
                        if (Session.ReplaceSettings.ReplaceGroups[lp].PositionInReplaceString > change.Offset)
                        {
                            Session.ReplaceSettings.ReplaceGroups[lp].PositionInReplaceString -= lngRemoveLength;
                        }
                    }
                }
            }

            RedrawGroups();
        }

        /// <summary>
        /// Shows a hand cursor while the pointer is over a placed literal, to mark it as removable
        /// by a click. Only the horizontal position is compared, so any height within the box
        /// counts.
        /// </summary>
        private void txtReplacement_MouseMove(object sender, MouseEventArgs e)
        {
            ReplacementBox.Cursor = Cursors.IBeam;

            //Some mouse movements are done too quick for the PreMouseUp method so we go with MouseMove instead
            //We need to change the cursor to make it more obvious to the user which literals are deletable

            for (int lp = 0; lp < Session.ReplaceSettings.ReplaceGroups.Count; lp++)
            {
                ReplaceGroupItem rg_loop = Session.ReplaceSettings.ReplaceGroups[lp];

                if (!rg_loop.isAssigned)
                    continue;

                Rect topLeft = ReplacementBox.GetRectFromCharacterIndex(rg_loop.PositionInReplaceString);
                Rect bottomRight = ReplacementBox.GetRectFromCharacterIndex(
                                        rg_loop.PositionInReplaceString
                                            +rg_loop.regexGroup.Literal.Length
                                            );
                
                Point p = Mouse.GetPosition(ReplacementBox);
                
                if (p.X > topLeft.Left && p.X < bottomRight.Right)
                {
                    ReplacementBox.Cursor = Cursors.Hand;
                    return;
                }
            }
        }

        /// <summary>
        /// Clicking on a placed literal removes its whole text and unassigns it, so it returns to
        /// the chip list on the next redraw. Only the first literal hit is handled. Being a preview
        /// handler, it runs before the text box handles the mouse up.
        /// </summary>
        private void txtReplacement_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            for (int lp = 0; lp < Session.ReplaceSettings.ReplaceGroups.Count; lp++)
            {
                ReplaceGroupItem rg_loop = Session.ReplaceSettings.ReplaceGroups[lp];

                if (!rg_loop.isAssigned)
                    continue;

                Rect topLeft = ReplacementBox.GetRectFromCharacterIndex(rg_loop.PositionInReplaceString);
                Rect bottomRight = ReplacementBox.GetRectFromCharacterIndex(
                                        rg_loop.PositionInReplaceString
                                            +rg_loop.regexGroup.Literal.Length
                                            );


                Point p = Mouse.GetPosition(ReplacementBox);

                if (p.X > topLeft.Left && p.X < bottomRight.Right)
                {
                    rg_loop.isAssigned = false;
                    int start = Session.ReplaceSettings.ReplaceGroups[lp].PositionInReplaceString;
                    int end = (Session.ReplaceSettings.ReplaceGroups[lp].PositionInReplaceString + Session.ReplaceSettings.ReplaceGroups[lp].regexGroup.Literal.Length);

                    isLocalTextChanged = true;
                    ReplacementBox.Text = ReplacementBox.Text.Remove(start, end - start);
                    for (int lp2 = 0; lp2 < Session.ReplaceSettings.ReplaceGroups.Count; lp2++)
                    {
                        // The removed group's own offset equals start, so it is not shifted. For
                        // example, removing a 3-character literal at 4 moves a group at 9 to 6.
                        if (Session.ReplaceSettings.ReplaceGroups[lp2].PositionInReplaceString > start)
                        {
                            Session.ReplaceSettings.ReplaceGroups[lp2].PositionInReplaceString -= (end - start);
                        }
                    }
                    isLocalTextChanged = false;

                    RedrawGroups();
                    return;
                }
            }
        }

        /// <summary>
        /// Handles the Cut and Delete commands itself so that characters belonging to a placed
        /// literal are neither copied nor deleted; any other command passes through to the text
        /// box.
        /// </summary>
        private void txtReplacement_PreviewExecuted(object sender, ExecutedRoutedEventArgs e) 
        {
            string strCommand = ((RoutedUICommand)e.Command).Text;
            
            if (strCommand == "Cut" || strCommand == "Delete") 
            {
                isLocalTextChanged = true;
                string strClipboardText="";
                // Setting Text moves the selection to 0, so the selection is read once here. With
                // nothing selected, Delete takes the character after the caret.
                int lngSelectionStart = ReplacementBox.SelectionStart;
                int lngSelectionLength = ReplacementBox.SelectionLength;
                if (strCommand == "Delete" && lngSelectionLength == 0 && lngSelectionStart < ReplacementBox.Text.Length)
                    lngSelectionLength = 1;

                // Walks the selection backwards so that removing the character at lp does not move
                // the characters still to be visited. For example, with a selection start of 2 and
                // a length of 3, it visits 4, 3, then 2.
                for (int lp = lngSelectionStart + lngSelectionLength - 1; lp >= lngSelectionStart; lp--)
                {
                    bool blnIsRegExGroup = false;

                    for (int lp2 = 0; lp2 < Session.ReplaceSettings.ReplaceGroups.Count; lp2++)
                    {
                        ReplaceGroupItem rg_loop = Session.ReplaceSettings.ReplaceGroups[lp2];

                        if (!rg_loop.isAssigned)
                            continue;

                        // A character belongs to a literal when its index lies in [position,
                        // position + length).
                        if (lp >= rg_loop.PositionInReplaceString)
                        {
                            if (lp < rg_loop.PositionInReplaceString + rg_loop.regexGroup.Literal.Length)
                            {
                                blnIsRegExGroup = true;
                                break;
                            }
                        }
                    }


                    if(!blnIsRegExGroup)
                    {
                        // Characters are prepended because the walk runs backwards, so the
                        // collected text keeps the original order.
                        strClipboardText = strClipboardText.Insert(0, ReplacementBox.Text[lp].ToString());

                        if (strCommand == "Delete")
                        {
                            ReplacementBox.Text = ReplacementBox.Text.Remove(lp, 1);
                            for (int lp2 = 0; lp2 < Session.ReplaceSettings.ReplaceGroups.Count; lp2++)
                            {
                                ReplaceGroupItem rg_loop = Session.ReplaceSettings.ReplaceGroups[lp2];

                                if (!rg_loop.isAssigned)
                                    continue;

                                // Groups at or after the removed index move left by one, keeping
                                // their offsets on the same characters.
                                if (rg_loop.PositionInReplaceString >= lp)
                                    rg_loop.PositionInReplaceString--;
                            }
                        }
                    }
                }

                if (strCommand == "Cut")
                    Clipboard.SetText(strClipboardText);
                else
                    ReplacementBox.CaretIndex = lngSelectionStart;

                isLocalTextChanged = false;

                RedrawGroups();

                // Marking the event handled stops the text box's built-in Cut or Delete from also
                // running.
                e.Handled = true;
            }
        }

        /// <summary>
        /// Returns focus to the text box after a chip is clicked, so the caret is shown again for
        /// the next insertion.
        /// </summary>
        private void txtRegExGroups_MouseUp(object sender, MouseButtonEventArgs e)
        {
            ReplacementBox.Focus();
        }

        /// <summary>
        /// Builds the output string by copying ReplacementBox.Text. At each assigned group's start
        /// it writes a \CaptureGroupN\ token, where N is the group's 1-based index in
        /// ReplaceGroups, and skips the literal's characters. For example, "x-abc-y" with the
        /// second group "abc" at 2 gives "x-\CaptureGroup2\-y".
        /// </summary>
        string strGetClassReplaceString()
        {
            string strOutText = "";
            for (int lp = 0; lp < ReplacementBox.Text.Length; lp++)
            {
                bool blnIsRegExLiteral = false;
                for (int lp2 = 0; lp2 < Session.ReplaceSettings.ReplaceGroups.Count; lp2++)
                {
                    if (!Session.ReplaceSettings.ReplaceGroups[lp2].isAssigned)
                        continue;

                    if (lp == Session.ReplaceSettings.ReplaceGroups[lp2].PositionInReplaceString)
                    {
                        strOutText = strOutText + @"\CaptureGroup"+(lp2+1).ToString() + @"\";
                        // Skips to the literal's last character; the loop's own increment then
                        // steps past it.
                        lp += (Session.ReplaceSettings.ReplaceGroups[lp2].regexGroup.Literal.Length- 1);
                        blnIsRegExLiteral = true;
                    }
                }
                if (!blnIsRegExLiteral)
                    strOutText = strOutText + ReplacementBox.Text[lp];
            }

            return strOutText;
        }

        /// <summary>
        /// ReplaceGroupText keeps the raw text, so drawCanvas_Loaded can restore it later, and
        /// ReplaceText receives the tokenised form. Setting DialogResult closes a window shown with
        /// ShowDialog.
        /// </summary>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            Session.ReplaceGroupText = ReplacementBox.Text;
            Session.ReplaceText = strGetClassReplaceString();

            DialogResult = true;
        }

        private void button2_Click(object sender, RoutedEventArgs e)
        {
            // Closes the dialog without writing ReplaceGroupText or ReplaceText.
            DialogResult = false;
        }

        private void txtReplacement_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            //We need to know when a key event has happened so that we can avoid running this
            //since it could cause the insertion of didgits in the text.
            if (e.Key == Key.Left || e.Key == Key.Right || e.Key == Key.Home || e.Key == Key.End)
            {
                // Preview key down runs before the text box moves the caret, so this redraw still
                // uses the old scroll position; the key up handler redraws again once the box has
                // scrolled.
                RedrawGroups();
            }

            if (e.Key == Key.Back || e.Key == Key.Delete)
            {
                // Held keys repeat key down, so the flag stays set until key up or the next scroll
                // bar value change.
                onPreviewKeyDown = true;
            }
        }

        private void txtReplacement_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            //We need to know when a key event has happened so that we can avoid running this
            //since it could cause the insertion of didgits in the text.
            if (e.Key == Key.Left || e.Key == Key.Right || e.Key == Key.Home || e.Key == Key.End)
            {
                RedrawGroups();
            }

            if (e.Key == Key.Back || e.Key == Key.Delete)
            {
                onPreviewKeyDown = false;
            }
        }

        /// <summary>
        /// Redraw is skipped while text is being changed in code, while SelectionChanged is pushing
        /// the caret into Value, or for the first change after a Back or Delete key sets
        /// onPreviewKeyDown.
        /// </summary>
        private void scrollBar1_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (!isLocalTextChanged)
            {
                if (!doingSelectionChanged)
                {
                    if (!onPreviewKeyDown)
                    {
                        RedrawGroups();
                    }
                }
            }
            
            // Cleared on every value change, whether the redraw ran or not.
            onPreviewKeyDown = false;
        }


        /// <summary>
        /// True only while txtReplacement_SelectionChanged writes the caret index into
        /// ReplacementScrollBar.Value, so the ValueChanged that assignment raises skips its redraw.
        /// </summary>
        bool doingSelectionChanged = false;
        void txtReplacement_SelectionChanged(object sender, RoutedEventArgs e)
        {
            ReplacementBox.Focus();
            
            if (!doingSelectionChanged)
            {
                // Writing only when the values differ avoids raising ValueChanged when the caret
                // has not moved.
                if (ReplacementScrollBar.Value != ReplacementBox.CaretIndex)
                {
                    doingSelectionChanged = true;
                    ReplacementScrollBar.Value = ReplacementBox.CaretIndex;
                }
            }
            doingSelectionChanged = false;
        }
    }
}
