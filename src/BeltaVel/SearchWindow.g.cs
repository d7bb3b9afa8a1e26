#pragma warning disable 1591

namespace BeltaVel {
    
    
    /// <summary>
    /// SearchWindow
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
    public sealed partial class SearchWindow : System.Windows.Window, System.Windows.Markup.IComponentConnector {
        
        internal System.Windows.Controls.Label SearchTextLabel;
        
        internal System.Windows.Controls.Label HeaderLabel;
        
        internal System.Windows.Controls.TextBox SearchTextBox;
        
        internal System.Windows.Controls.Label DirectoryLabel;
        
        internal System.Windows.Controls.RadioButton OptionRadioOne;
        
        internal System.Windows.Controls.RadioButton OptionRadioTwo;
        
        internal System.Windows.Controls.CheckBox OptionCheckBox;
        
        internal System.Windows.Controls.Label OptionLabel;
        
        internal BeltaVel.DirectoryLookup DirectoryLookupBox;
        
        internal System.Windows.Controls.Button BrowseButton;
        
        internal System.Windows.Controls.CheckBox chkIncludeSubFolders;
        
        internal System.Windows.Controls.Label ExtensionLabel;
        
        internal BeltaVel.EnterCommandTextBox CommandTextBox;
        
        internal System.Windows.Controls.Button ResetButton;
        
        internal System.Windows.Controls.DataGrid ResultsGrid;
        
        internal System.Windows.Controls.Button SearchButton;
        
        internal System.Windows.Controls.Button CloseButton;
        
        internal System.Windows.Controls.DataGrid gridFolders;
        
        internal System.Windows.Controls.Button BuildSearchButton;
        
        internal System.Windows.Controls.Label ReplaceLabel;
        
        internal System.Windows.Controls.TextBlock SearchDescriptionText;
        
        private bool _contentLoaded;
        
        /// <summary>
        /// SearchWindow
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/BeltaVel;component/searchwindow.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\SearchWindow.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);
            
            #line default
            #line hidden
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        internal System.Delegate CreateEventDelegate(System.Type delegateType, string handler) {
            return global::System.Delegate.CreateDelegate(delegateType, this, handler);
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        void global::System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            
            #line 3 "..\..\SearchWindow.xaml"
            ((BeltaVel.SearchWindow)(target)).Loaded += new System.Windows.RoutedEventHandler(this.Window_Loaded);
            
            #line default
            #line hidden
            return;
            case 2:
            this.SearchTextLabel = ((System.Windows.Controls.Label)(target));
            return;
            case 3:
            this.HeaderLabel = ((System.Windows.Controls.Label)(target));
            return;
            case 4:
            this.SearchTextBox = ((System.Windows.Controls.TextBox)(target));
            return;
            case 5:
            this.DirectoryLabel = ((System.Windows.Controls.Label)(target));
            return;
            case 6:
            this.OptionRadioOne = ((System.Windows.Controls.RadioButton)(target));
            return;
            case 7:
            this.OptionRadioTwo = ((System.Windows.Controls.RadioButton)(target));
            return;
            case 8:
            this.OptionCheckBox = ((System.Windows.Controls.CheckBox)(target));
            return;
            case 9:
            this.OptionLabel = ((System.Windows.Controls.Label)(target));
            return;
            case 10:
            this.DirectoryLookupBox = ((BeltaVel.DirectoryLookup)(target));
            return;
            case 11:
            this.BrowseButton = ((System.Windows.Controls.Button)(target));
            return;
            case 12:
            this.chkIncludeSubFolders = ((System.Windows.Controls.CheckBox)(target));
            return;
            case 13:
            this.ExtensionLabel = ((System.Windows.Controls.Label)(target));
            return;
            case 14:
            this.CommandTextBox = ((BeltaVel.EnterCommandTextBox)(target));
            return;
            case 15:
            this.ResetButton = ((System.Windows.Controls.Button)(target));
            return;
            case 16:
            this.ResultsGrid = ((System.Windows.Controls.DataGrid)(target));
            return;
            case 17:
            this.SearchButton = ((System.Windows.Controls.Button)(target));
            
            #line 190 "..\..\SearchWindow.xaml"
            this.SearchButton.Click += new System.Windows.RoutedEventHandler(this.button1_Click);
            
            #line default
            #line hidden
            return;
            case 18:
            this.CloseButton = ((System.Windows.Controls.Button)(target));
            
            #line 193 "..\..\SearchWindow.xaml"
            this.CloseButton.Click += new System.Windows.RoutedEventHandler(this.button2_Click);
            
            #line default
            #line hidden
            return;
            case 19:
            this.gridFolders = ((System.Windows.Controls.DataGrid)(target));
            return;
            case 20:
            this.BuildSearchButton = ((System.Windows.Controls.Button)(target));
            
            #line 196 "..\..\SearchWindow.xaml"
            this.BuildSearchButton.Click += new System.Windows.RoutedEventHandler(this.button5_Click);
            
            #line default
            #line hidden
            return;
            case 21:
            this.ReplaceLabel = ((System.Windows.Controls.Label)(target));
            return;
            case 22:
            this.SearchDescriptionText = ((System.Windows.Controls.TextBlock)(target));
            return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
