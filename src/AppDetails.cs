/*
 * Shows the details of one AppEntry and lets the user download it. When the page loads, it calls
 * GetApplicationDetails with the entry and "en-US", ignores any return value, and then reads the
 * entry's fields into the text, rating and image controls. It adds one Image per screenshot id to
 * stkScreenshots. The download button checks the save path in AppSession, creates that folder if
 * it is missing, and passes the entry, culture and path to DownloadApplication. The entry given to
 * the constructor, held in _selectedApp, is the only state these handlers share.
 */
namespace SELLEVO.WindowsMarketPlace {
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Shapes;
    
    
    public partial class AppDetails : System.Windows.Controls.Page {
        public AppDetails(AppEntry _theApp) {
            _selectedApp = _theApp;
            this.InitializeComponent();
        }
        
        private void AppDetailsPageLoaded(object sender, System.Windows.RoutedEventArgs e) {
            ZuneBrowseHelper.GetApplicationDetails(_selectedApp, "en-US");
            imgMainImage.Source = new System.Windows.Media.ImageSourceConverter().ConvertFromString(_selectedApp.AppImage) as System.Windows.Media.ImageSource;
            this.txtAppName.Text = _selectedApp.AppName;
            // Size is divided by 1000, not 1024, and grouped, so a PackageSize of 2500000 shows as
            // "(2,500 KB)".
            txtAppVersion.Text = "v." + _selectedApp.AppVersion + " (" + (_selectedApp.PackageSize / 1000).ToString("#,##0") + " KB)";
            rtStarts.Value = Convert.ToDecimal(_selectedApp.AppRating);
            txtUserCount.Text = " (" + _selectedApp.RatingCount.ToString("#,##0") + " users)";
            txtAppContent.Text = _selectedApp.AppContent + Environment.NewLine + Environment.NewLine +
                                 "Published by: " + _selectedApp.AppAuthor;
            // With no categories, txtCategories keeps its markup value; otherwise it gets one
            // category per line.
            if(_selectedApp.Categories.Count > 0) {
                txtCategories.Text = string.Join(Environment.NewLine, _selectedApp.Categories.ToArray());
			}

            // Each id is appended to the catalog image URL with height=160, matching the Image
            // height; the 5-unit right margin spaces the images in the stack panel.
            if(_selectedApp.ScreenShots.Count > 0) {
                foreach (string item in _selectedApp.ScreenShots) {
                    Image _img = new Image();
					_img.Margin = new Thickness(0, 0, 5, 0);
                    _img.Source = new System.Windows.Media.ImageSourceConverter().ConvertFromString("http://image.catalog.zune.net/v3.2/image/" + item + "?height=160") as System.Windows.Media.ImageSource;
                    _img.Height = 160;
                    stkScreenshots.Children.Add(_img);
				}
			}
        }
        
        private void HandleDownloadAppClick(object sender, System.Windows.RoutedEventArgs e) {
            // Only success produces a message; a failed download returns false silently here.
            if(DownloadFile()){
				MessageBox.Show("Download Completed successfuly.");
			}
        }
        
        private AppEntry _selectedApp;

        /// <summary>
        /// Returns true only when a save path is set and DownloadApplication reports success; an
        /// empty path shows a prompt and skips the helper entirely.
        /// </summary>
        private bool DownloadFile() {
            bool _downloadSuccessful = false;
            if(AppSession.UserSettingsData.SavePath != "") {
                if(System.IO.Directory.Exists(AppSession.UserSettingsData.SavePath) == false) {
                    System.IO.Directory.CreateDirectory(AppSession.UserSettingsData.SavePath);
				}
                _downloadSuccessful = ZuneBrowseHelper.DownloadApplication(_selectedApp, "en-US", AppSession.UserSettingsData.SavePath);
			} else {
                MessageBox.Show("Please provide a default Save Path in Settings screen.");
			}
            return _downloadSuccessful;
		}
	}
}
