/*
 * Event data carrying the element found covering the ad control. The constructor sets it once, and
 * consumers can only read it afterwards.
 */
using System.Runtime.InteropServices;
using Windows.Foundation.Metadata;
using Windows.UI.Xaml;

namespace TelvoVan.Universal.WinPhone.WinRT.Core
{
    [MarshalingBehaviorAttribute(MarshalingType.Agile)]
    [ThreadingAttribute(ThreadingModel.Both)]
    [VersionAttribute(150994949u)]
    [Activatable(typeof(IAdCoveredEventArgsFactory), 150994949u)]
    public sealed partial class AdCoveredEventArgs : IAdCoveredEventArgsClass
    {
        /// <summary>
        /// The element is stored as given; nothing here checks it for null.
        /// </summary>
        public AdCoveredEventArgs([In] FrameworkElement culpritElement)
        {
            this.CulpritElement = culpritElement;
        }

        /// <summary>
        /// Gets a value that represents the element covering the ad control
        /// </summary>
        public FrameworkElement CulpritElement { get; private set; }
    }
}
