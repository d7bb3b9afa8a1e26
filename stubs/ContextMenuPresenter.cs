// Stand-in for the Windows shell's context menu of a set of files: a Windows Forms menu at the
// given screen point whose one item opens the files with their associated programs.
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace BeltaVel
{
    public sealed class ContextMenuPresenter
    {
        public void ShowContextMenu(FileInfo[] files, System.Drawing.Point screenPoint)
        {
            ContextMenuStrip menu = new ContextMenuStrip();
            menu.Items.Add("Open", null, (sender, e) =>
            {
                foreach (FileInfo file in files)
                {
                    Process.Start(new ProcessStartInfo(file.FullName) { UseShellExecute = true, ErrorDialog = true });
                }
            });
            menu.Show(screenPoint);
        }
    }
}
