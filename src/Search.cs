/*
 * Searches applications by name. The trimmed text of txtAppName goes to GetApplications with
 * "en-US", the returned list becomes lstData's DataContext, and lblStatus shows the count or a
 * message. A search runs from the button or from Enter in the text box. Each row's button opens a
 * new AppDetails page for its bound AppEntry inside DetailsFrame.
 */
namespace SELLEVO.WindowsMarketPlace {
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media.Animation;

    using SELLEVO.WindowsMarketPlace.Controls;
    
    public partial class Search : System.Windows.Controls.Page {
        public Search() {
            this.InitializeComponent();
        }
		
        private void PageLoaded(object sender, System.Windows.RoutedEventArgs e) {
            txtAppName.Focus();
        }

        private void HandleSearchClick(object sender, System.Windows.RoutedEventArgs e) {
            PerformSearch();
        }

        private void PerformSearch() {
			// The trimmed text is written back, so whitespace-only input counts as empty and the
			// box shows exactly what was searched.
			txtAppName.Text = txtAppName.Text.Trim();
			lblStatus.Text = "";
			if (string.IsNullOrEmpty(txtAppName.Text)) {
				lblStatus.Text = "Please select application name.";
				return;
			}
			try {
                List<AppEntry> _listOfApps = ZuneBrowseHelper.GetApplications(txtAppName.Text, "en-US");
                if (_listOfApps.Count == 0) {
					lblStatus.Text = "No application found. Please try again with different criteria.";
					// Clearing the DataContext removes rows left from an earlier search; the catch
					// block does the same.
					lstData.DataContext = null;
 					return;
				}
				// For example, 1234 results show as "Total applications found: 1,234".
				lblStatus.Text = "Total applications found: " + _listOfApps.Count.ToString("#,##0");
                lstData.DataContext = _listOfApps;
			} catch (Exception) {
				lblStatus.Text = "An error occurred while processing your request. Please try again later or contact support@vendor.example for support.";
				lstData.DataContext = null;
 			}
			
		}
		
        private void HandleSearchKeyDown(object sender, System.Windows.Input.KeyEventArgs e) {
            if(e.Key == Key.Enter) {
                PerformSearch();
            }
        }
        
        private void listViewItem_Selected(object sender, System.Windows.RoutedEventArgs e) {
            lstData.ReleaseMouseCapture();
        }
        
        private void listViewItem_PreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e) {
            var _item = (sender as ListViewItem);
            // A click on a row that is already selected clears its selection instead of leaving it
            // selected.
            if(_item.IsSelected == true) {
                _item.IsSelected = false;
            }
        }
        
        protected void Button_Click(object sender, RoutedEventArgs e) {
            // The button inherits its row's DataContext, so the cast yields that row's AppEntry;
            // every click builds a fresh details page.
            AppEntry _theApp = (sender as Button).DataContext as AppEntry;
            DetailsFrame.Navigate(new AppDetails(_theApp));
		}
    }
}
