/*
 * Declares empty internal interfaces in three namespaces nested under
 * TelvoVan.Universal.WinPhone.WinRT: Core, Models and Interstitials.Core. Having no members, they
 * put no obligation on a class that implements them and serve only as types. The nesting makes the
 * full names, so Core's interfaces live in TelvoVan.Universal.WinPhone.WinRT.Core, the namespace
 * that InterstitialAd.Events.cs imports.
 */
namespace TelvoVan.Universal.WinPhone.WinRT
{
    namespace Core
    {
        internal interface INetworkManagerClass { }
        internal interface IInterstitialNetworkManagerClass { }
        internal interface IActionManagerClass { }
        internal interface IAdCacherStatic { }
        internal interface IDialogHelperClass { }
        internal interface IDialogHelperStatic { }
        internal interface IAdSizeToSizeConverterClass { }
        internal interface IAdSizeToSizeConverterStatic { }
        internal interface IAdCoveredEventArgsClass { }
        internal interface IAdCoveredEventArgsFactory { }
    }
    namespace Models
    {
        internal interface IAdClickEventArgsClass { }
        internal interface IAdInfoClass { }
        internal interface IAdLoadedEventArgsClass { }
        internal interface IAdLoadingErrorEventArgsClass { }
        internal interface IControlSettingsClass { }
        internal interface IImageLoadedEventArgsClass { }
        internal interface IInstallationInfoClass { }
        internal interface IInterstitialAdClickEventArgsClass { }
        internal interface IInterstitialAdInfoClass { }
        internal interface IInterstitialAdLoadedEventArgsClass { }
        internal interface IInterstitialAdLoadingErrorEventArgsClass { }
        internal interface IInterstitialCachedAdClass { }
        internal interface IInterstitialControlSettingsClass { }
        internal interface IInterstitialImageLoadedEventArgsClass { }
        internal interface IInterstitialInstallationInfoClass { }
        internal interface INoAdEventArgsClass { }
        internal interface IScreenInformationClass { }
    }
    namespace Interstitials.Core
    {
        /// <summary>
        /// The dotted name nests two namespaces, so this interface's full name ends in
        /// WinRT.Interstitials.Core.IInterstitialSettingsManagerClass.
        /// </summary>
        internal interface IInterstitialSettingsManagerClass { }
    }
}
