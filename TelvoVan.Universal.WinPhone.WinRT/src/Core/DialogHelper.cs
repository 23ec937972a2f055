/*
 * Shows a warning dialog explaining why the ad control is considered covered, choosing the text
 * from the covered state. The public entry point runs the work on the thread pool and wraps it as
 * a WinRT async operation. The dialog itself is queued onto the main view's dispatcher. A static
 * flag keeps a second dialog from being queued while one is pending or open.
 */
using TelvoVan.Universal.WinPhone.WinRT.Models;
using System;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.Foundation.Metadata;
using Windows.UI.Core;
using Windows.UI.Popups;
using Windows.UI.Xaml;
using Windows.ApplicationModel.Core;

namespace TelvoVan.Universal.WinPhone.WinRT.Core
{
    [MarshalingBehaviorAttribute(MarshalingType.Agile)]
    [ThreadingAttribute(ThreadingModel.Both)]
    [VersionAttribute(150994949u)]
    [ActivatableAttribute(150994949u)]
    [Static(typeof(IDialogHelperStatic), 150994949u)]
    internal sealed class DialogHelper : IDialogHelperClass
    {
        /// <summary>
        /// Set before queuing and cleared from inside the dispatched callback. While it is true,
        /// further calls return without showing anything.
        /// </summary>
        static bool isShowing;
        private static async Task<object> DisplayDialogAsync(InternalCoveredState adCoveredState, UICommandInvokedHandler closedHandler)
        {
            if (!isShowing)
            {
                isShowing = true;
                var dispatcher = CoreApplication.MainView.CoreWindow.Dispatcher;
                // The RunAsync call is not awaited, so the method returns null as soon as the
                // callback is queued, before the user sees or closes the dialog.
                dispatcher.RunAsync(CoreDispatcherPriority.Normal, async () => 
                {
                    var message = "";
                    switch (adCoveredState)
                    {
                        case InternalCoveredState.Resized:
                            message = "TelvoVan ad control is resized. Make sure the control is fully visible and is not hidden or resized by other elements or animations.";
                            break;
                        case InternalCoveredState.Transparent:
                            message = "TelvoVan ad control is transparent. Make sure the control opacity is more than 0.9.";
                            break;
                        case InternalCoveredState.OffScreen:
                            message = "TelvoVan ad control is partly or fully off screen. Make sure the whole ad control is visible.";
                            break;
                        default:
                            message = "Some element is covering TelvoVan ad control. Make sure the control is fully visible and is not hidden or resized by other elements or animations.";
                            break;
                    };
                    try
                    {
                        var dialog = new MessageDialog(message);
                        // The single OK command carries closedHandler, so the caller learns of the
                        // dismissal through that handler rather than through the returned
                        // operation.
                        dialog.Commands.Add(new UICommand("OK", closedHandler));
                        await dialog.ShowAsync();
                    }
                    catch { }
                    // Cleared once the user closes the dialog, or when ShowAsync throws.
                    isShowing = false;
                });
            }

            return null;
        }

        public static IAsyncOperation<object> DisplayDialog([In] InternalCoveredState adCoveredState, [In] UICommandInvokedHandler closedHandler)
        {
            return Task.Run(async () => await DisplayDialogAsync(adCoveredState, closedHandler)).AsAsyncOperation();
        }
    }
}
