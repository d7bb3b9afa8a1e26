using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Microsoft.Win32;
using BeltaVel;
using System.Data;
using System.Collections;
using System.Diagnostics;

namespace BeltaVel
{
    /// <summary>
    /// Interaction logic for BuildSearch.xaml
    /// </summary>
    public sealed partial class BuildSearch : Window
    {
        /// <summary>
        /// Holds every shape and box this window adds to the canvas, so each redraw removes only
        /// these and never the controls declared in markup.
        /// </summary>
        ArrayList drawnElements = new ArrayList();
        public App2.PatternGroupList Session = new App2.PatternGroupList();
        Color[] colours = { Colors.LightGreen, Colors.LightSkyBlue, Colors.IndianRed, Colors.Khaki, Colors.CornflowerBlue, Colors.Orange, Colors.Olive, Colors.MediumPurple, Colors.MediumAquamarine, Colors.LightSalmon, Colors.Goldenrod, Colors.LightGoldenrodYellow, Colors.LightCoral, Colors.LawnGreen, Colors.Ivory, Colors.Gray };

        /// <summary>
        /// Setting the text box text from markup during InitializeComponent raises TextChanged
        /// before the window has loaded; this flag keeps that event from shifting groups or drawing
        /// until Window_Loaded clears it.
        /// </summary>
        bool blockTextDraw = true;



        
        /// <summary>
        /// Built from the session each time it is read, so it reflects the groups at that moment.
        /// </summary>
        public String RegularExpression
        {
            get
            {
                return Session.BuildPattern();
            }
        }

        public BuildSearch()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Removes and rebuilds the whole overlay on every call: a marker, a line and an option box
        /// for each group, then a white backing rectangle.
        /// </summary>
        private void drawLinesAndGroupBoxes()
        {
            //remove the existing lines and markers around matches
            for (int i = drawnElements.Count-1; i >= 0; i--)
            {
                DrawCanvas.Children.Remove(drawnElements[i] as UIElement);
                drawnElements.RemoveAt(i);
            }

            
            //for each match
            int colourIndex = 0;
            for (int counter = 0; counter < Session.GetCount(); counter++)
            {
                // Colours repeat after 16 groups, so the 17th group gets the same colour as the
                // first.
                Color color = colours[colourIndex];
                colourIndex++;
                if (colourIndex >= colours.Length)
                {
                    colourIndex = 0;
                }

                //draw the marker around the match
                double resultCanvasXOffset = ResultText.GetValue(Canvas.LeftProperty) as double? ?? default(double);
                double resultCanvasYOffset = ResultText.GetValue(Canvas.TopProperty) as double? ?? default(double);
                // These rectangles are relative to the text box, so the box's canvas offsets are
                // added before drawing.
                Rect charRect = ResultText.GetRectFromCharacterIndex(Session.GetGroup(counter).Ordinal, false);
                // The index one past the match is used with its leading edge, so this rectangle's
                // left side is the match's right edge.
                Rect charRectEnd = ResultText.GetRectFromCharacterIndex(Session.GetGroup(counter).Ordinal + Session.GetGroup(counter).Sequence, false);
                
                //don't draw if the match isn't visible
                if ((charRectEnd.Right < 0) || (charRect.Left > (ResultText.Width))) 
                {
                    continue;
                }
                //clip to the text box edges
                if (charRect.Left < 0)
                {
                    charRect.X = 0;
                }

                if (charRectEnd.X > ResultText.Width)
                {
                    charRectEnd.X = ResultText.Width - charRectEnd.Width;
                }
                double submatchLineCentreX = (charRect.X + charRectEnd.X) / 2 + resultCanvasXOffset;

                
                //draw a line to it's submatch
                Line line = new Line();
                line.X1 = submatchLineCentreX;
                line.X2 = submatchLineCentreX;
                // The line starts at the bottom of the text box and drops 20 units to where the
                // group box is placed.
                line.Y1 = resultCanvasYOffset + ResultText.RenderSize.Height;
                line.Y2 = line.Y1 + 20;
                line.StrokeThickness = 3;
                line.Stroke = new SolidColorBrush(color);
                
                //draw a box to outline the submatch
                Rectangle submatchRec = new Rectangle();
                LinearGradientBrush submatchBrush = new LinearGradientBrush();
                submatchBrush.StartPoint = new Point(0.5, 0);
                submatchBrush.EndPoint = new Point(0.5, 1);
                // Solid colour down to 80% of the height, a light band near 95%, and the colour
                // again at the bottom edge.
                submatchBrush.GradientStops.Add(new GradientStop(color, 0.0));
                submatchBrush.GradientStops.Add(new GradientStop(color, 0.8));
                submatchBrush.GradientStops.Add(new GradientStop(Colors.White, 0.95));
                submatchBrush.GradientStops.Add(new GradientStop(color, 1.0));


                submatchRec.SetValue(Canvas.LeftProperty, charRect.X + resultCanvasXOffset);
                submatchRec.SetValue(Canvas.TopProperty, charRect.Y + resultCanvasYOffset);
                submatchRec.Width = charRectEnd.Left - charRect.Left;
                submatchRec.Height = charRect.Height;
                submatchRec.Stroke = new SolidColorBrush(Colors.Black);
                submatchRec.Fill = submatchBrush;
                submatchRec.RadiusX = 3;
                submatchRec.RadiusY = 3;

                //draw the line and the box at the bottom of the z order
                DrawCanvas.Children.Insert(0,line);
                DrawCanvas.Children.Insert(0, submatchRec);

                //remember the line and the box so they can be deleted later
                drawnElements.Add(line);
                drawnElements.Add(submatchRec);                

                //draw the XAML group object for this match
                ArrayList sList = Session.GetGroup(counter).SuggestedPatterns;
                GroupTypeControl grpTypeCtl = new GroupTypeControl();
                DataTable table = new DataTable();
                table.Columns.Add("Option Name", typeof(String));
                table.Columns.Add("Option Value", typeof(GroupType));

                
                for (int i = 0; i < sList.Count; i++)
                {
                    var row = table.NewRow();
                    row["Option Name"] = (sList[i] as App2.GroupInfo).Description;
                    row["Option Value"]= (sList[i] as App2.GroupInfo).Type;
                    table.Rows.Add(row);
                }
                
                // The display and value paths must match the column names added above.
                grpTypeCtl.GroupTypeCombo.ItemsSource = table.DefaultView;
                grpTypeCtl.GroupTypeCombo.DisplayMemberPath = "Option Name";
                grpTypeCtl.GroupTypeCombo.SelectedValuePath = "Option Value";

                
                grpTypeCtl.GroupTypeCombo.Tag = Session.GetGroup(counter);
                grpTypeCtl.group = Session.GetGroup(counter);
                grpTypeCtl.Background = submatchBrush;
                // A negative index means no option has been chosen yet, so the first suggestion is
                // shown.
                if (Session.GetGroup(counter).SelectedDropDownIndex > -1)
                {
                    grpTypeCtl.GroupTypeCombo.SelectedIndex = Session.GetGroup(counter).SelectedDropDownIndex;
                }
                else 
                {
                    grpTypeCtl.GroupTypeCombo.SelectedIndex = 0;
                }
                // Width is used rather than ActualWidth because the new control has not been laid
                // out yet.
                grpTypeCtl.SetValue(Canvas.LeftProperty, line.X1 - grpTypeCtl.Width / 2);
                grpTypeCtl.SetValue(Canvas.TopProperty, line.Y2);

                // check the group box overlaps request form the left edge of the canvas
                double left = (double)(grpTypeCtl.GetValue(Canvas.LeftProperty));
                if (left < 0)
                {
                    grpTypeCtl.SetValue(Canvas.LeftProperty, 0.0);
                }


                //check new group type doesn't overlap existing group types
                for (int i = 0; i < drawnElements.Count; i++)
                {
                    if (drawnElements[i] is GroupTypeControl)
                    {
                        Rect r1 = new Rect();
                        r1.X= (double)grpTypeCtl.GetValue(Canvas.LeftProperty);
                        r1.Y = (double)grpTypeCtl.GetValue(Canvas.TopProperty);
                        r1.Width = grpTypeCtl.Width;
                        r1.Height = grpTypeCtl.Height;
                        Rect r2 = new Rect();
                        r2.X = (double)(drawnElements[i] as GroupTypeControl).GetValue(Canvas.LeftProperty);
                        r2.Y = (double)(drawnElements[i] as GroupTypeControl).GetValue(Canvas.TopProperty);
                        r2.Width = (drawnElements[i] as GroupTypeControl).Width;
                        r2.Height = (drawnElements[i] as GroupTypeControl).Height;
                        if (r1.IntersectsWith(r2))
                        {
                            double depth = r2.Y + r2.Height; //the height of the box is the maximum - don't incrememnt twice
                            grpTypeCtl.SetValue(Canvas.TopProperty, depth);
                            // Lengthen the connecting line so it still reaches the box after it
                            // moves down.
                            line.Y2 = depth;
                        }
                    }
                }

                DrawCanvas.Children.Insert(0, grpTypeCtl);
                drawnElements.Add(grpTypeCtl);
            }

            //the area of the text box
            Rect rect2 = new Rect();
            rect2.X = (double)(ResultText.GetValue(Canvas.LeftProperty));
            rect2.Y = (double)(ResultText.GetValue(Canvas.TopProperty));
            rect2.Width = ResultText.Width;
            rect2.Height = ResultText.Height;

            //draw a rectanlge the same size as the text box
            //(this relies on z-ordering with the background z-position equal to the element count
            Rectangle backgroundClip = new Rectangle();
            backgroundClip.SetValue(Canvas.LeftProperty, rect2.X);
            backgroundClip.SetValue(Canvas.TopProperty, rect2.Y);
            backgroundClip.Width = rect2.Width;
            backgroundClip.Height = rect2.Height;
            backgroundClip.Fill = new SolidColorBrush(Colors.White);
            DrawCanvas.Children.Insert(0, backgroundClip);
            drawnElements.Add(backgroundClip);

        }


        private void txtResultText_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {

            //if there is some selected text
            if (ResultText.SelectionLength > 0)
            {
                //create a new submatch option
                App2.SearchGroup subMatch = new App2.SearchGroup();
                subMatch.Ordinal = ResultText.SelectionStart;
                subMatch.Sequence = ResultText.SelectionLength;
                subMatch.Literal = ResultText.SelectedText;

                //add it to the regular expression
                Session.AddReplacingOverlaps(subMatch);

                //redraw
                drawLinesAndGroupBoxes();

                // Collapsing the selection to its end keeps the next mouse-up from adding the same
                // range again.
                ResultText.SelectionStart = ResultText.SelectionStart + ResultText.SelectionLength;
                ResultText.SelectionLength = 0;
            }
        }

        private void txtResultText_TextChanged(object sender, TextChangedEventArgs e)
        {
            //tell the data model what the example text is
            Session.ExampleText = ResultText.Text;

            if (blockTextDraw)
            {
                return;
            }

            //for each of the selected text items update their offset based on the current
            //text change operation
            for (int i = Session.Groups.Count - 1; i >= 0; i--)
            {
                App2.SearchGroup match = Session.GetGroup(i);
                // A replace arrives as one change with both removed and added text, so this stops
                // the same group from being removed twice.
                bool changeWithinMatch = false; //indicate to function below if we have already deleted a match
                foreach (TextChange tc in e.Changes)
                {
                    int matchSelectionStart = match.Ordinal;
                    // The end is exclusive, so a match with Ordinal 4 and Literal "abc" covers 4
                    // up to 7; removing 2 characters at offset 2 ends at 4, misses it, and moves
                    // it to 2.
                    int matchSelectionEnd = match.Ordinal+ match.Literal.Length;

                    if (tc.RemovedLength > 0)
                    {
                        //removed text
                        //some text was selected
                        //the start of the changed text is before the relevant match
                        //the end of the change is after the start of the relevant match
                        //the change at least partially overlaps the match we need to remove the match
                        if ((tc.Offset + tc.RemovedLength > matchSelectionStart) && (tc.Offset < matchSelectionEnd))
                        {
                            Session.Groups.RemoveAt(i);
                            changeWithinMatch = true;
                        }
                        //if the whole of the text change occurrs on or before the start of the relevant match we need
                        //to offset this match to the position after the text change position was removed
                        if ((tc.Offset + tc.RemovedLength) <= matchSelectionStart)
                        {
                            match.Ordinal -= tc.RemovedLength;
                        }
                    }

                    if (tc.AddedLength > 0)
                    {
                        //added text
                        //text was added as part of a paste or something like that (could've been a highlighted selection that was overwritten)
                        //if the text change was inside the selected text we need to delete the match
                        if (tc.Offset > matchSelectionStart)
                        {
                            if (tc.Offset < matchSelectionEnd)
                            {
                                //if we haven't already removed it above when processing the deletion of a seleciton in the text box
                                if (!(changeWithinMatch))
                                {
                                    Session.Groups.RemoveAt(i);
                                }
                            }
                        }

                        //if the change occurs before the match start we need to offset the match start by the length of the change
                        if (tc.Offset <= matchSelectionStart)
                        {
                            match.Ordinal += tc.AddedLength;
                        }
                    }
                }
            }


            drawLinesAndGroupBoxes();
        }

        
        private void drawCanvas_Loaded(object sender, RoutedEventArgs e)
        {
            drawLinesAndGroupBoxes();
            

        }

        private void txtResultText_GotFocus(object sender, RoutedEventArgs e)
        {
            // Clear the placeholder only while it is still unchanged, so typed text survives later
            // focus.
            if (ResultText.Text == "Example Search Text...")
            {
                ResultText.Text = "";
            }
        }

        private void btnDone_Click(object sender, RoutedEventArgs e)
        {
            // A range error blocks closing; after that only an empty name is rejected.
            if (Session.GetInvalidRangeError().Length > 0)
            {
                MessageBox.Show(Session.GetInvalidRangeError(), "Error", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                
            }
            else if (DescriptionText.Text.Length == 0)
            {
                MessageBox.Show("Please enter a Name for this search term", "Warning", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
            else
            {
                // Setting DialogResult closes the window and becomes the ShowDialog return value.
                DialogResult = true;
                
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void txtDescription_GotFocus(object sender, RoutedEventArgs e)
        {
            // Clear the placeholder only while it is still unchanged.
            if (DescriptionText.Text == "Short Name...")
            {
                DescriptionText.Text = "";
            }
        }

        private void txtResultText_SelectionChanged(object sender, RoutedEventArgs e)
        {
            drawLinesAndGroupBoxes();
        }

        private void txtResultText_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            drawLinesAndGroupBoxes();
        }

        private void txtResultText_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            drawLinesAndGroupBoxes();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            blockTextDraw = false;
        }

        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            
            // Keeps the layout in step with the window: at the starting width of 700 the button
            // sits at 551 and the box is 449 wide, as in the markup.
            DoneButton.SetValue(Canvas.LeftProperty,this.ActualWidth - 149);
            ResultText.Width = this.ActualWidth - 251;
            drawLinesAndGroupBoxes();
        }

        private void Tutorial_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                ProcessStartInfo sInfo = new ProcessStartInfo("http://www.tutorials.example/documents/beltavel_tutorial/beltavel_tutorial.htm");
                // Shell execute hands the address to the default browser, and ErrorDialog lets the
                // system report a failure to launch.
                sInfo.UseShellExecute = true;
                sInfo.ErrorDialog = true;
                System.Diagnostics.Process.Start(sInfo);
            }
            catch (Exception)
            {
                MessageBox.Show("Can't open default browser");
            }
        }

    }
}
