/*
 * Describes one file's search result: where the file is, its size, its match count, its regex
 * matches and the replacements made in it. The class also supplies display helpers: a shell icon
 * for the file, a short size text, and commands that open the file or its folder through the
 * shell. FileName and Folder are joined with a backslash wherever the full path is needed. Members
 * marked XmlIgnore stay out of XML serialization, so only the plain data and the replacement list
 * round-trip.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Drawing;
using System.Windows.Input;
using System.Runtime.InteropServices;
using System.Windows.Interop;
using System.Windows.Media;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using App2;

namespace BeltaVel
{
    public sealed class MatchResult
    {
        #region Fields (7) 

        /// <summary>
        /// Together with _Folder, forms the path Folder + "\\" + FileName used by the icon and the
        /// open commands.
        /// </summary>
        private string _FileName;
        private string _Folder;
        private Int32 _Size;
        private Int32 _NumMatches;
        /// <summary>
        /// Not set by the constructor, so it stays null until assigned.
        /// </summary>
        private string _FileExtension;
        /// <summary>
        /// Not set by the constructor, so it stays null until assigned.
        /// </summary>
        private MatchCollection _Matches;
        private List<ReplacedMatch> _ReplacedStrings;

        #endregion Fields 

        /// <summary>
        /// Frees a GDI object. FileTypeIcon uses it to release the HBITMAP made by GetHbitmap.
        /// </summary>
        [DllImport("gdi32.dll", EntryPoint = "DeleteObject")]
        public static extern bool DeleteObject(IntPtr hObject);

        #region Constructors (1) 

        public MatchResult()
        {
            _FileName = "";               // string
            _Folder = "";                // string
            _Size = 0;                   // Int32
            _NumMatches =0;              // Int32
            // Created here because ReplacedStrings has no setter. XmlSerializer fills a get-only
            // list by adding items to the existing instance.
            _ReplacedStrings = new List<ReplacedMatch>();
        }

        #endregion Constructors 

        #region Properties (11) 

        public String FileName
        {
            get { return _FileName; }
            set { _FileName = value;}
        }

        public String Folder
        {
            get { return _Folder; }
            set { _Folder = value; }
        }

        [XmlIgnore]
        public System.Windows.Media.Imaging.BitmapSource FileTypeIcon
        {
            get
            {
                // If the file is missing, the code skips icon extraction and returns the bundled
                // relative image instead.
                if (File.Exists(Folder + "\\" + FileName))
                {
                    // Every call to the getter extracts a fresh icon and creates a new GDI bitmap.
                    // Nothing is cached.
                    using (Icon systemdrawingicon = System.Drawing.Icon.ExtractAssociatedIcon(Folder + "\\" + FileName))
                    using (Bitmap realicon = systemdrawingicon.ToBitmap())
                    {
                        IntPtr hBitmap = realicon.GetHbitmap();
                        try
                        {
                            // The BitmapSource is built while hBitmap is still valid. The finally
                            // block frees the handle only after this returns.
                            return System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                        }
                        finally
                        {
                            DeleteObject(hBitmap);  // This clearly leaks GDI handles if it's not used inside a finally-block
                        }
                    }
                }
                else
                    return new BitmapImage(new Uri("images/unknownFile.jpg", UriKind.Relative));
            }
        }

        public Int32 Size
        {
            get { return _Size; }
            set { _Size = value; }
        }

        [XmlIgnore]
        public String SizeString
        {
            get
            {
                // Sizes use decimal units of 1000. Negative values fall into the first branch, so
                // -5 gives "-5b".
                String result = Size.ToString();
                double dbSize;
                double roundedSize;
                if (Size < 1000)
                    result = result + "b";
                else if (Size < 1000000)
                {
                    dbSize = Convert.ToDouble(Size) / 1000.0;
                    // Math.Round rounds halves to even by default. For example, 2500 gives 2.5,
                    // which rounds to 2 and shows "2k".
                    roundedSize = Math.Round(dbSize, 0);
                    result = roundedSize.ToString() + "k";
                }
                else if (Size < 1000000000)
                {
                    dbSize = Convert.ToDouble(Size) / 1000000.0;
                    // Keeps one decimal place. For example, 1234567 gives 1.234567, which shows
                    // "1.2M" (the separator follows the current culture).
                    roundedSize = Math.Round(dbSize, 1);
                    result = roundedSize.ToString() + "M";
                }
                else
                {
                    dbSize = Convert.ToDouble(Size) / 1000000000.0;
                    roundedSize = Math.Round(dbSize, 1);
                    result = roundedSize.ToString() + "G";
                }
                return result;
            }
        }

        public Int32 NumMatches
        {
            get { return _NumMatches; }
            set { _NumMatches = value; }
        }
        public String FileExtension
        {
            get { return _FileExtension; }
            set { _FileExtension = value; }
        }

        [XmlIgnore]
        public MatchCollection Matches
        {
            get { return _Matches; }
            set { _Matches = value; }
        }

        public List<ReplacedMatch> ReplacedStrings
        {
            get { return _ReplacedStrings; }
        }

        public ICommand OpenFile
        {
            get
            {
                // Returns a new command object on each access. The object has no state; it gets
                // the MatchResult from the command parameter.
                return new _OpenFile();
            }
        }

        public ICommand OpenFolder
        {
            get
            {
                return new _OpenFolder();
            }
        }

        #endregion Properties 

        #region nested classes

        #region Open File ///////////////

        public sealed class _OpenFile : ICommand
        {
            public event EventHandler CanExecuteChanged;

            public void Execute(object parameter)
            {
                // A null or non-MatchResult parameter makes args null. The resulting exception
                // lands in the catch and is shown in a message box.
                var args = parameter as MatchResult;
                try
                {
                    ProcessStartInfo pinfo = new ProcessStartInfo(args.Folder + "\\" + args.FileName);
                    // UseShellExecute lets the shell open the file with its associated program.
                    // ErrorDialog shows the system error box if that fails.
                    pinfo.UseShellExecute = true;
                    pinfo.ErrorDialog = true;
                    Process.Start(pinfo);
                }
                catch (Exception ex)
                {
                    System.Windows.Forms.MessageBox.Show("Exception opening file:\n" + ex.ToString(), "Exception");
                }

            }

            /// <summary>
            /// Always returns true, and CanExecuteChanged is never raised, so bound controls stay
            /// enabled.
            /// </summary>
            public bool CanExecute(object parameter)
            {
                return true;
            }                 
        }
        #endregion Open File  ///////////////

        #region Open Folder ///////////////

        public sealed class _OpenFolder : ICommand
        {
            public event EventHandler CanExecuteChanged;

            public void Execute(object parameter)
            {
                var args = parameter as MatchResult;

                try
                {
                    // Passing the folder path to the shell opens it in the file browser.
                    ProcessStartInfo pinfo = new ProcessStartInfo(args.Folder);
                    pinfo.UseShellExecute = true;
                    pinfo.ErrorDialog = true;
                    Process.Start(pinfo);
                }
                catch (Exception ex)
                {
                    System.Windows.Forms.MessageBox.Show("Exception opening file:\n" + ex.ToString(), "Exception");
                }


            }

            /// <summary>
            /// Always returns true, as in _OpenFile.
            /// </summary>
            public bool CanExecute(object parameter)
            {
                return true;
            }
 
        }
        #endregion Open Folder  ///////////////
      
        #endregion
    }
}
