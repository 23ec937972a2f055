using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media.Animation;

namespace TelvoVan.Universal.Controls.WinPhone.XAML
{
    /// <summary>
    /// What the XAML compiler generates from InterstitialUserControl.xaml: its named parts and
    /// the loading of the markup.
    /// </summary>
    sealed partial class InterstitialUserControl
    {
        private Storyboard ShowUserControl;
        private Grid grid;
        private Grid innerGrid;
        private Image image;
        private Grid closeOverlay;

        private void InitializeComponent()
        {
            Application.LoadComponent(this, new System.Uri("ms-appx:///Universal/Controls/WinPhone/XAML/InterstitialUserControl.xaml"));
            ShowUserControl = (Storyboard)FindName("ShowUserControl");
            grid = (Grid)FindName("grid");
            innerGrid = (Grid)FindName("innerGrid");
            image = (Image)FindName("image");
            closeOverlay = (Grid)FindName("closeOverlay");
        }
    }
}
