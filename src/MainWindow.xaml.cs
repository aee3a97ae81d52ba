/*
 * Hosts the app's pages in a single frame. On startup it loads user settings into the shared
 * AppSession state, then shows the Home page. Toolbar handlers navigate the frame to About,
 * Settings or Search, step back through its history, or minimize or close the window.
 */
#region Using Directives

using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Win32;
using MessageBox = System.Windows.MessageBox;

#endregion

namespace SELLEVO.WindowsMarketPlace
{    
        /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        #region Constructor
        public MainWindow()
        {
            InitializeComponent();

            #region "Read Settings"
            //-- Deserialize user settings file into the class
            AppSession.UserSettingsData = UserSettings.DeserializeCredentials();
            #endregion

            #region "Initialize View"
            // Settings are loaded before the first page appears. Pages and the catalog requests,
            // which read AppSession.UserSettingsData for the save path and proxy, therefore find
            // it set.
            MainFrame.Navigate(new Home());
            #endregion
        }
        #endregion


        #region Event Handlers
        private void HandleCloseClick(object sender, RoutedEventArgs e)
        {
            Close();
        }


        private void HandleMinimizeClick(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }


        private void HandleAboutClick(object sender, RoutedEventArgs e)
        {
            MainFrame.Navigate(new About());
        }


        private void HandleSettingsClick(object sender, RoutedEventArgs e)
        {
            MainFrame.Navigate(new Settings());
        }


        private void HandleSearchClick(object sender, RoutedEventArgs e)
        {
            MainFrame.Navigate(new Search());
        }


        private void HandleBackClick(object sender, RoutedEventArgs e)
        {
            // GoBack throws when the journal has no earlier entry, so this check turns Back into a
            // no-op on the first page.
            if(MainFrame.NavigationService.CanGoBack)
                MainFrame.NavigationService.GoBack();
        }
        #endregion
    }
}
