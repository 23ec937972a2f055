/*
 * Gives InterstitialAd its public events, the private methods that raise them, Close and the
 * back-button handler. Each raising method copies the event's delegate to a local before the null
 * check, so a handler removed on another thread between the check and the call cannot cause a
 * NullReferenceException; with no handlers attached, nothing is raised. AdLoaded and AdClosed
 * share InterstitialAdLoadedEventArgs2, so a closed handler receives the ad that was shown. Close
 * and the back handler both end in ClosePopup.
 */
namespace TelvoVan.Universal.Controls.WinPhone.XAML
{
    using TelvoVan.Universal.WinPhone.WinRT.Core;
    using TelvoVan.Universal.WinPhone.WinRT.Models;
    using System;
    using Windows.Phone.UI.Input;

    public sealed partial class InterstitialAd
    {
        /// <summary>
        /// Asks InterstitialAdCache on every read; the property keeps no value of its own.
        /// </summary>
        public bool IsFreshInterstitialAvailable
        {
            get
            {
                return InterstitialAdCache.IsAdAvailable();
            }
        }
        private string AdUnitId { get; set; }
        private bool IsTest { get; set; }

        public event EventHandler<NoAdEventArgs2> NoAd;
        public event EventHandler<InterstitialAdLoadedEventArgs2> AdLoaded;
        public event EventHandler<InterstitialAdLoadingErrorEventArgs2> AdLoadingError;
        public event EventHandler<InterstitialAdClickEventArgs2> AdClicked;
        public event EventHandler<InterstitialAdLoadedEventArgs2> AdClosed;

        /// <summary>
        /// Does nothing when the popup is already closed, so a second call has no effect.
        /// </summary>
        public void Close()
        {
            if (popup.IsOpen)
            {
                ClosePopup();
            }
        }
        private void OnClosed(InterstitialAdInfo2 ad)
        {
            var handlerCopy = AdClosed;
            if (handlerCopy != null)
            {
                handlerCopy(this, new InterstitialAdLoadedEventArgs2(ad));
            }
        }
        private void OnAdClick(InterstitialAdInfo2 ad)
        {
            var handlerCopy = AdClicked;
            if (handlerCopy != null)
            {
                handlerCopy(this, new InterstitialAdClickEventArgs2(ad));
            }
        }
        private void OnAdLoadingError(Exception error)
        {
            var handlerCopy = AdLoadingError;
            if (handlerCopy != null)
            {
                handlerCopy(this, new InterstitialAdLoadingErrorEventArgs2(error));
            }
        }
        private void OnAdLoaded(InterstitialAdInfo2 newAd)
        {
            var handlerCopy = AdLoaded;
            if (handlerCopy != null)
            {
                handlerCopy(this, new InterstitialAdLoadedEventArgs2(newAd));
            }
        }
        private void OnNoAd(string message)
        {
            var handlerCopy = NoAd;
            if (handlerCopy != null)
            {
                handlerCopy(this, new NoAdEventArgs2(message));
            }
        }
        /// <summary>
        /// Setting Handled keeps the system's default back action, which can leave the app, from
        /// also running; unlike Close, this calls ClosePopup without checking popup.IsOpen.
        /// </summary>
        private void HardwareButtons_BackPressed(object sender, BackPressedEventArgs e)
        {
            e.Handled = true;
            ClosePopup();
        }
    }
}
