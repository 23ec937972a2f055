/*
 * Opens store pages and web links through the system launcher. All three entry points share one
 * timestamp, so only the first request in any one-second window is acted on. Later requests in
 * that window are dropped silently rather than queued.
 */
using System;
using Windows.ApplicationModel.Store;
using Windows.Foundation;
using Windows.Foundation.Metadata;
using Windows.System;

namespace TelvoVan.Universal.WinPhone.WinRT.Core
{
    [MarshalingBehaviorAttribute(MarshalingType.Agile)]
    [ThreadingAttribute(ThreadingModel.Both)]
    [VersionAttribute(150994949u)]
    [ActivatableAttribute(150994949u)]
    internal sealed class ActionManager : IActionManagerClass
    {
        /// <summary>
        /// Time of the last accepted request. Starting at MinValue lets the first call through.
        /// Every method here shares it, so a store tap also blocks a web link for a second.
        /// </summary>
        DateTime lastClickHandled = DateTime.MinValue;
        public async void DisplayStore(string marketplaceAppId)
        {
            if (DateTime.Now > lastClickHandled.AddSeconds(1))
            {
                lastClickHandled = DateTime.Now;
                var marketUri = new Uri(String.Format("ms-windows-store:PDP?PFN={0}", marketplaceAppId));
                await Launcher.LaunchUriAsync(marketUri);
            }
        }

        public async void DisplayWebPage(Uri webURI)
        {
            if (DateTime.Now > lastClickHandled.AddSeconds(1))
            {
                lastClickHandled = DateTime.Now;
                await Launcher.LaunchUriAsync(webURI);
            }
        }

        public async void DisplayWebPageFromString(string webURI)
        {
            if (DateTime.Now > lastClickHandled.AddSeconds(1))
            {
                lastClickHandled = DateTime.Now;
                // A string that is not an absolute URI launches nothing, yet still blocks taps for
                // the next second.
                Uri uri;
                if (Uri.TryCreate(webURI, UriKind.Absolute, out uri))
                {
                    await Launcher.LaunchUriAsync(uri);
                }
            }
        }
    }
}
