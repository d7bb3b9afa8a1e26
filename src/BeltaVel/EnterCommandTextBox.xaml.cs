/*
 * A user control that wraps an inner text box and runs a command when Return is pressed. The typed
 * text is copied into the Text property just before the command runs, and EnterKeyCommandParameter
 * is passed to the command as it stands.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace BeltaVel
{
    /// <summary>
    /// Interaction logic for EnterCommandTextBox.xaml
    /// </summary>
    public sealed partial class EnterCommandTextBox : UserControl
    {
        public EnterCommandTextBox()
        {
            InitializeComponent();
        }

        public static DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(EnterCommandTextBox));

        public static readonly DependencyProperty EnterKeyCommandProperty = DependencyProperty.Register("EnterKeyCommand", typeof(object), typeof(EnterCommandTextBox));

        public static readonly DependencyProperty EnterKeyCommandParameterProperty = DependencyProperty.Register("EnterKeyCommandParameter", typeof(object), typeof(EnterCommandTextBox));

        public string Text
        {
            get
            {
                return (string)GetValue(TextProperty);
            }
            set
            {
                SetValue(TextProperty, value);
                // The inner box is updated only when the value is assigned through this setter,
                // because the property is registered with no change callback.
                inputBox.Text = value;
            }
        }

        public System.Windows.Input.ICommand EnterKeyCommand
        {
            get
            {
                return (System.Windows.Input.ICommand)GetValue(EnterKeyCommandProperty);
            }
            set
            {
                SetValue(EnterKeyCommandProperty, value);
            }
        }

        public object EnterKeyCommandParameter
        {
            get 
            {
                return GetValue(EnterKeyCommandParameterProperty);
            }
            set 
            {
                SetValue(EnterKeyCommandParameterProperty, value);
            }
        }

        /// <summary>
        /// e.Handled is never set, so the Return key keeps routing to the inner text box after the
        /// command runs.
        /// </summary>
        private void textBox1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // With no command set, Return does nothing here and Text is not refreshed from the
                // box.
                if (EnterKeyCommand != null)
                {
                    // This is copied before Execute so the command can read the typed value
                    // through Text.
                    Text = inputBox.Text;
                    EnterKeyCommand.Execute(EnterKeyCommandParameter);
                }
            }
        }
    }
}
