//-- Stand-in for the outside FolderBrowserDialogEx control, which no package registry serves.
//-- It holds only the members the Settings page calls and lets the user pick a folder with the
//-- stock Windows Forms FolderBrowserDialog. ShowEditBox and ShowFullPathInEditBox are kept
//-- for the caller; the stock dialog has no edit box to apply them to.

#region Using Directives

using System.Windows.Forms;

#endregion

namespace SELLEVO.WindowsMarketPlace
{
    public class FolderBrowserDialogEx
    {
        #region "Properties"
        public string Description { get; set; }
        public bool ShowNewFolderButton { get; set; }
        public bool ShowEditBox { get; set; }
        public bool ShowFullPathInEditBox { get; set; }
        public string SelectedPath { get; set; }
        #endregion


        public DialogResult ShowDialog()
        {
            using (FolderBrowserDialog objDialog = new FolderBrowserDialog())
            {
                objDialog.Description = Description;
                objDialog.ShowNewFolderButton = ShowNewFolderButton;
                objDialog.SelectedPath = SelectedPath ?? "";

                DialogResult dialogResult = objDialog.ShowDialog();
                SelectedPath = objDialog.SelectedPath;
                return dialogResult;
            }
        }
    }
}
