/*
 * Holds one query-string argument as a name and value pair, both plain settable strings that are
 * neither checked nor encoded here.
 */
using Windows.ApplicationModel;
using Windows.Networking.Connectivity;
using Windows.Storage.Streams;
using Windows.UI.Core;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Imaging;

namespace TelvoVan.Universal.WinPhone.WinRT.Models
{
    class QueryStringArgument
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }
}
