/*
 * A subclass of ViewModelBase with an empty constructor and no members of its own.
 */
using BravaNor.Libs.Helpers;
using BravaNor.ViewModels.Items;
using Windows.Storage;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Media;

namespace BravaNor.ViewModels
{
    public class SyreVexWallViewModel : ViewModelBase
    {
        public SyreVexWallViewModel()
        {

        }
    }
}
