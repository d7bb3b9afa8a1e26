#pragma warning disable 1591

namespace BeltaVel {
    
    
    /// <summary>
    /// MainWindow
    /// </summary>
    public sealed partial class MainWindow : System.Windows.Window, System.Windows.Markup.IComponentConnector {
        internal System.Windows.Controls.Button SearchButton;
        internal System.Windows.Controls.Button SearchReplaceButton;
        internal System.Windows.Controls.DataGrid ResultsGrid;
        internal System.Windows.Controls.Primitives.StatusBar StatusBar;
        internal System.Windows.Controls.TextBlock LicenseNoticeBlock;
        internal System.Windows.Controls.TextBlock PurchaseNoticeBlock;
        internal System.Windows.Controls.Button ToolbarButton;
        internal System.Windows.Controls.Button AboutButton;
        internal System.Windows.Controls.Border splash;
        internal System.Windows.Controls.Grid MainGrid;
        private bool _contentLoaded;
        /// <summary>
        /// MainWindow constructor
        /// </summary>
        public  MainWindow() {
            this.InitializeComponent();
            this.DataContext = new App2.SearchViewModel2();
            (DataContext as App2.SearchViewModel2).mainWin = this;
        }

		/// <summary>
		/// InitializeComponent
		/// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/BeltaVel;component/mainwindow.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\MainWindow.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);
            
            #line default
            #line hidden
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            
            #line 23 "..\..\MainWindow.xaml"
            ((BeltaVel.MainWindow)(target)).Closing += new System.ComponentModel.CancelEventHandler(this.Window_Closing);
            
            #line default
            #line hidden
            
            #line 23 "..\..\MainWindow.xaml"
            ((BeltaVel.MainWindow)(target)).Loaded += new System.Windows.RoutedEventHandler(this.Window_Loaded);
            
            #line default
            #line hidden
            return;
            case 2:
            this.SearchButton = ((System.Windows.Controls.Button)(target));
            
            #line 33 "..\..\MainWindow.xaml"
            this.SearchButton.Click += new System.Windows.RoutedEventHandler(this.button1_Click);
            
            #line default
            #line hidden
            return;
            case 3:
            this.SearchReplaceButton = ((System.Windows.Controls.Button)(target));
            
            #line 34 "..\..\MainWindow.xaml"
            this.SearchReplaceButton.Click += new System.Windows.RoutedEventHandler(this.button2_Click);
            
            #line default
            #line hidden
            return;
            case 4:
            this.ResultsGrid = ((System.Windows.Controls.DataGrid)(target));
            return;
            case 5:
            this.StatusBar = ((System.Windows.Controls.Primitives.StatusBar)(target));
            return;
            case 6:
            this.LicenseNoticeBlock = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 7:
            
            #line 46 "..\..\MainWindow.xaml"
            ((System.Windows.Documents.Run)(target)).MouseDown += new System.Windows.Input.MouseButtonEventHandler(this.RunPurchase_MouseDown);
            
            #line default
            #line hidden
            return;
            case 8:
            this.PurchaseNoticeBlock = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 9:
            
            #line 50 "..\..\MainWindow.xaml"
            ((System.Windows.Documents.Run)(target)).MouseDown += new System.Windows.Input.MouseButtonEventHandler(this.RunEnterLicense_MouseDown);
            
            #line default
            #line hidden
            return;
            case 10:
            
            #line 51 "..\..\MainWindow.xaml"
            ((System.Windows.Documents.Run)(target)).MouseDown += new System.Windows.Input.MouseButtonEventHandler(this.Run_MouseDown);
            
            #line default
            #line hidden
            return;
            case 11:
            this.ToolbarButton = ((System.Windows.Controls.Button)(target));
            
            #line 53 "..\..\MainWindow.xaml"
            this.ToolbarButton.Click += new System.Windows.RoutedEventHandler(this.button4_Click);
            
            #line default
            #line hidden
            return;
            case 12:
            this.AboutButton = ((System.Windows.Controls.Button)(target));
            
            #line 54 "..\..\MainWindow.xaml"
            this.AboutButton.Click += new System.Windows.RoutedEventHandler(this.btnAbout_Click);
            
            #line default
            #line hidden
            return;
            case 13:
            this.splash = ((System.Windows.Controls.Border)(target));
            return;
            case 14:
            this.MainGrid = ((System.Windows.Controls.Grid)(target));
            return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
