#region Using Directives

using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;

#endregion

namespace SELLEVO.WindowsMarketPlace
{
    /// <summary>
    /// Interaction logic for Settings.xaml
    /// </summary>
    public partial class Settings : Page
    {
        public Settings()
        {
            InitializeComponent();
        }


        #region "Event Handlers"
        //-- Use custom folder browser dialog to select folder location
        private void HandleBrowseFolderClick(object sender, RoutedEventArgs e)
        {
            FolderBrowserDialogEx objFolderBrowser = new FolderBrowserDialogEx();
            objFolderBrowser.Description = "Select a folder:";
            objFolderBrowser.ShowNewFolderButton = true;
            objFolderBrowser.ShowEditBox = true;
            objFolderBrowser.ShowFullPathInEditBox = false;

            // Only OK updates the text box, so Cancel keeps the previous path.
            DialogResult dialogResult = objFolderBrowser.ShowDialog();
            if (dialogResult == DialogResult.OK)
            {
                // The path is only shown here; nothing is stored until Save.
                txtFolderPath.Text = objFolderBrowser.SelectedPath;
            }
        }

        
        private void PageLoaded(object sender, RoutedEventArgs e)
        {
            // Fields are refilled from the session on each load, so any unsaved edits are lost.
            txtFolderPath.Text = AppSession.UserSettingsData.SavePath;
            txtProxyServer.Text = AppSession.UserSettingsData.ProxyServer;
        }

        
        /// <summary>
        /// The shared session is updated before the file is written. Later requests use the new
        /// values even if the write throws. An empty proxy means no custom proxy.
        /// </summary>
        private void HandleSaveSettingsClick(object sender, RoutedEventArgs e)
        {
            //-- Check to ensure that path field has a non-empty value
            if(string.IsNullOrEmpty(txtFolderPath.Text))
            {
                // Only the folder path is required; the proxy may be blank.
                lblStatus.Text = "Error Saving. Folder Path cannot be empty.";
                return;
            }

            //-- Set application save folder path
            AppSession.UserSettingsData.SavePath = txtFolderPath.Text;

            //-- Set application proxy path
            AppSession.UserSettingsData.ProxyServer = txtProxyServer.Text;

            //-- Save settings to local settings file
            UserSettings.SerializeCredentials(AppSession.UserSettingsData);

            //-- Show Save Success Status
            lblStatus.Text = "Settings saved successfully.";
        }
        #endregion
    }
}
