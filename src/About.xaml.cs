#region Using Directives

using System.Reflection;
using System.Windows;
using System.Windows.Controls;

#endregion

namespace SELLEVO.WindowsMarketPlace
{
    /// <summary>
    /// Interaction logic for About.xaml
    /// </summary>
    public partial class About : Page
    {
        public About()
        {
            InitializeComponent();
        }


        #region "Event Handlers"
        //-- Show the version of the running program
        private void PageLoaded(object sender, RoutedEventArgs e)
        {
            lblVersion.Text = "Version " + Assembly.GetExecutingAssembly().GetName().Version;
        }
        #endregion
    }
}
