/*
 * Lets a user edit one SearchGroup: a combo box picks its group type and two text boxes give a
 * numeric range. Each edit is written straight into the group property, and on load the boxes are
 * filled from it, so group must be set before the control loads or any box text changes. The combo
 * box's Tag must also hold a SearchGroup, and choosing the number range type widens the control so
 * the range boxes fit.
 */
using System;
using System.Data;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using BeltaVel;
using App2;
namespace BeltaVel
{
    public sealed partial class GroupTypeControl : System.Windows.Controls.UserControl
    {
        public GroupTypeControl()
        {
            InitializeComponent();


            // This default size matches the narrow layout used for every type except NumberRange.
            this.Width = 258;
            this.Height = 27;
            GroupTypeCombo.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(cboGroupType_SelectionChanged);
            StartValueBox.TextChanged += new TextChangedEventHandler(txtStartVal_TextChanged);
            EndValueBox.TextChanged += new TextChangedEventHandler(txtEndVal_TextChanged);
        }

        public SearchGroup group
        {
            get;
            set;
        }



        /// <summary>
        /// Set-only; assigning a brush colors the three inputs rather than the control itself.
        /// </summary>
        public System.Windows.Media.Brush Background
        {
            set
            {
                
                GroupTypeCombo.Background = value;
                StartValueBox.Background = value;
                EndValueBox.Background = value;
            }
        }
       
        void txtEndVal_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Commas survive this filter and are read as thousands separators, so "1,000" gives
            // 1000. Text over int's range fails and leaves the old value.
            EndValueBox.Text = Regex.Replace(EndValueBox.Text, "[^0-9,]", "");
            int test;
            //validate end value for being a number
            if (int.TryParse(EndValueBox.Text, System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture, out test))
            {
                // Only a parsed value reaches the group, so text such as ",," leaves
                // NumericRangeEnd unchanged.
                group.NumericRangeEnd = test;

            }
        }

       

        void txtStartVal_TextChanged(object sender, TextChangedEventArgs e)
        {
            // This uses the same filter and parse as the end box: typing "12a" leaves "12" and
            // sets NumericRangeStart to 12.
            StartValueBox.Text = Regex.Replace(StartValueBox.Text, "[^0-9,]", "");
            int test;
            //validate start value for being a number
            if (int.TryParse(StartValueBox.Text, System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture, out test))
            {
                group.NumericRangeStart = test;

            }
        }

        /// <summary>
        /// Column 1 of the selected DataRowView is cast to GroupType, so the bound table's second
        /// column must hold those enum values. The width change reaches this control through the
        /// combo box's parent Grid.
        /// </summary>
        void cboGroupType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ((sender as System.Windows.Controls.ComboBox).Tag as SearchGroup).SelectedDropDownIndex = (sender as System.Windows.Controls.ComboBox).SelectedIndex;
            ((sender as System.Windows.Controls.ComboBox).Tag as SearchGroup).groupType = (GroupType)((sender as ComboBox).SelectedItem as System.Data.DataRowView)[1];
            if (((sender as System.Windows.Controls.ComboBox).Tag as SearchGroup).groupType == GroupType.NumberRange)
            {
                (((sender as System.Windows.Controls.ComboBox).Parent as Grid).Parent as GroupTypeControl).Width = 435; 
            }
            else
            {
                (((sender as System.Windows.Controls.ComboBox).Parent as Grid).Parent as GroupTypeControl).Width = 258;
            }
            

        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Writing these boxes can raise their TextChanged handlers, which parse the same
            // numbers back into the group.
            this.StartValueBox.Text = group.NumericRangeStart.ToString();
            this.EndValueBox.Text = group.NumericRangeEnd.ToString();


        }



    }
}
