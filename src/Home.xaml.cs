#region Using Directives

using System.Windows.Controls;

#endregion

namespace SELLEVO.WindowsMarketPlace
{
    /// <summary>
    /// Interaction logic for Home.xaml
    /// </summary>
    public partial class Home : Page
    {
        public Home()
        {
            InitializeComponent();
        }
    }
}
