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
        private Storyboard ShowUserControl2;
        private Grid grid;
        private Grid innerGrid;
        private Image image;
        private Grid gridas;

        private void InitializeComponent()
        {
            Application.LoadComponent(this, new System.Uri("ms-appx:///Universal/Controls/WinPhone/XAML/InterstitialUserControl.xaml"));
            ShowUserControl2 = (Storyboard)FindName("ShowUserControl2");
            grid = (Grid)FindName("grid");
            innerGrid = (Grid)FindName("innerGrid");
            image = (Image)FindName("image");
            gridas = (Grid)FindName("gridas");
        }
    }
}
