using BravaNor.Libs.Config;
using BravaNor.Libs.Helpers;
using BravaNor.Libs.WebServices.Entities;
using BravaNor.Libs.WebServices.IO.Cache;
using BravaNor.Libs.WebServices.IO.Download;
using BravaNor.Libs.WebServices.Requests;
using BravaNor.Libs.WebServices.Responses;
using BravaNor.ViewModels.Items;
using Windows.ApplicationModel.DataTransfer;
using Windows.Storage;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Media;

namespace BravaNor.ViewModels
{
    /// <summary>
    /// View model for the wall screen as a whole. It derives from ViewModelBase for change
    /// notification and declares no members of its own.
    /// </summary>
    public class SyreVexWallViewModel : ViewModelBase
    {
        public SyreVexWallViewModel()
        {

        }
    }
}
