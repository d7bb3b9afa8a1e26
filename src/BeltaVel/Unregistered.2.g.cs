#pragma warning disable 1591

namespace BeltaVel {
    
    
    /// <summary>
    /// Unregistered
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
    public sealed partial class Unregistered : System.Windows.Window, System.Windows.Markup.IComponentConnector {
        
        private const int GWL_STYLE = -16;
        
        private const int WS_SYSMENU = 524288;
        
        [System.Runtime.InteropServices.DllImportAttribute("user32.dll", SetLastError=true)]
        private static extern int GetWindowLong(System.IntPtr hwnd, int index);
        
        [System.Runtime.InteropServices.DllImportAttribute("user32.dll")]
        private static extern int SetWindowLong(System.IntPtr hwnd, int index, int newLong);
        
        internal System.Windows.Controls.Button EnterLicenseButton;
        
        internal System.Windows.Controls.Button CloseButton;
        
        internal System.Windows.Controls.TextBlock HeaderText;
        
        internal System.Windows.Controls.TextBlock DescriptionText;
        
        internal System.Windows.Controls.Label CountdownLabel;
        
        internal System.Windows.Controls.Image LogoImage;
        
        internal System.Windows.Controls.Label TitleLabel;
        
        private bool _contentLoaded;
        
        /// <summary>
        /// Unregistered
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/BeltaVel;component/unregistered.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\Unregistered.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);
            
            #line default
            #line hidden
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        void global::System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            
            #line 3 "..\..\Unregistered.xaml"
            ((BeltaVel.Unregistered)(target)).Loaded += new System.Windows.RoutedEventHandler(this.Window_Loaded);
            
            #line default
            #line hidden
            
            #line 4 "..\..\Unregistered.xaml"
            ((BeltaVel.Unregistered)(target)).Closing += new System.ComponentModel.CancelEventHandler(this.Window_Closing);
            
            #line default
            #line hidden
            return;
            case 2:
            this.EnterLicenseButton = ((System.Windows.Controls.Button)(target));
            
            #line 108 "..\..\Unregistered.xaml"
            this.EnterLicenseButton.Click += new System.Windows.RoutedEventHandler(this.button2_Click);
            
            #line default
            #line hidden
            return;
            case 3:
            this.CloseButton = ((System.Windows.Controls.Button)(target));
            
            #line 109 "..\..\Unregistered.xaml"
            this.CloseButton.Click += new System.Windows.RoutedEventHandler(this.button3_Click);
            
            #line default
            #line hidden
            return;
            case 4:
            this.HeaderText = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 5:
            this.DescriptionText = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 6:
            this.CountdownLabel = ((System.Windows.Controls.Label)(target));
            return;
            case 7:
            this.LogoImage = ((System.Windows.Controls.Image)(target));
            return;
            case 8:
            this.TitleLabel = ((System.Windows.Controls.Label)(target));
            return;
            case 9:
            
            #line 133 "..\..\Unregistered.xaml"
            ((System.Windows.Documents.Run)(target)).MouseDown += new System.Windows.Input.MouseButtonEventHandler(this.lnkPurchase_MouseDown);
            
            #line default
            #line hidden
            return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
