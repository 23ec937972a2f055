/*
 * Declares the Windows Runtime surface of an ad and interstitial component: enums for ad size and
 * visibility state, sealed data and event-argument classes, the factory interfaces behind their
 * parameterized constructors, and a settings manager reached only through static methods. No
 * member here has a C# body; every constructor and method is extern and is reached through Windows
 * Runtime activation, which the metadata attributes describe. A class whose ActivatableAttribute
 * names a factory interface is built by that interface's Create method with the same parameters as
 * its constructor. A class whose attribute names no type is built with its parameterless
 * constructor. Each event-argument class wraps one payload: an ad info object, an HResult error, a
 * read-only byte array or a string message.
 */
namespace TelvoVan.Universal.WinPhone.WinRT
{
    namespace Models
    {
        /// <summary>
        /// Internal counterpart of AdCoveredState below, with the same seven names and the same
        /// numbers; being internal, it stays off the public Windows Runtime surface. The
        /// VersionAttribute value is the same on every type in this file, so all of them belong to
        /// one version of the surface.
        /// </summary>
        [global::Windows.Foundation.Metadata.VersionAttribute(150994949)]
        internal enum InternalCoveredState
        {
            /// <summary>
            /// Numbers run from 0 to 6 with no gaps, matching AdCoveredState name for name, so any
            /// conversion between the two by integer cast keeps its meaning only while both enums
            /// stay aligned.
            /// </summary>
            Resized = 0,
            Transparent = 1,
            OffScreen = 2,
            Covered = 3,
            Collapsed = 4,
            IsHitTestVisible = 5,
            /// <summary>
            /// FullyVisible holds the highest number, 6, in both covered-state enums.
            /// </summary>
            FullyVisible = 6
        };
    }
    namespace Models
    {
        /// <summary>
        /// Agile marshaling lets an instance be called from any thread or apartment without a
        /// proxy, and ThreadingModel.Both lets it be activated in single-threaded or multithreaded
        /// apartments; every class in this file carries this pair.
        /// </summary>
        [global::Windows.Foundation.Metadata.MarshalingBehaviorAttribute(global::Windows.Foundation.Metadata.MarshalingType.Agile)]
        [global::Windows.Foundation.Metadata.ThreadingAttribute(global::Windows.Foundation.Metadata.ThreadingModel.Both)]
        [global::Windows.Foundation.Metadata.VersionAttribute(150994949)]
        [global::Windows.Foundation.Metadata.ActivatableAttribute(typeof(global::TelvoVan.Universal.WinPhone.WinRT.Models.IAdClickEventArgsFactory), 150994949)]
        public sealed class AdClickEventArgs : global::TelvoVan.Universal.WinPhone.WinRT.Models.IAdClickEventArgsClass, global::Windows.Foundation.IStringable
        {
            /// <summary>
            /// The ActivatableAttribute above routes this constructor through
            /// IAdClickEventArgsFactory.CreateAdClickEventArgs, so the two parameter lists must
            /// match in type and order; the AdInfo argument is input only.
            /// </summary>
            public extern AdClickEventArgs([global::System.Runtime.InteropServices.In] global::TelvoVan.Universal.WinPhone.WinRT.Models.AdInfo ad);
            /// <summary>
            /// Explicit IStringable implementation: it is reached through the IStringable interface
            /// and is not a public member of the class itself, the same pattern every class in this
            /// file uses.
            /// </summary>
            extern string global::Windows.Foundation.IStringable.ToString();
        }
    }
    namespace Models
    {
        /// <summary>
        /// Public enum that crosses the Windows Runtime boundary as its integer value, so
        /// renumbering a member changes what existing callers receive.
        /// </summary>
        [global::Windows.Foundation.Metadata.VersionAttribute(150994949)]
        public enum AdCoveredState
        {
            /// <summary>
            /// Values 0 to 6 line up one for one with InternalCoveredState.
            /// </summary>
            Resized = 0,
            Transparent = 1,
            OffScreen = 2,
            Covered = 3,
            Collapsed = 4,
            IsHitTestVisible = 5,
            /// <summary>
            /// Last member, numbered 6 as in the internal enum.
            /// </summary>
            FullyVisible = 6
        };
    }
    namespace Models
    {
        /// <summary>
        /// An ActivatableAttribute with only a version and no factory type makes the parameterless
        /// constructor the activation path; AdInfo is the payload that AdClickEventArgs and
        /// AdLoadedEventArgs carry.
        /// </summary>
        [global::Windows.Foundation.Metadata.MarshalingBehaviorAttribute(global::Windows.Foundation.Metadata.MarshalingType.Agile)]
        [global::Windows.Foundation.Metadata.ThreadingAttribute(global::Windows.Foundation.Metadata.ThreadingModel.Both)]
        [global::Windows.Foundation.Metadata.VersionAttribute(150994949)]
        [global::Windows.Foundation.Metadata.ActivatableAttribute(150994949)]
        public sealed class AdInfo : global::TelvoVan.Universal.WinPhone.WinRT.Models.IAdInfoClass, global::Windows.Foundation.IStringable
        {
            /// <summary>
            /// Default activation: the runtime creates the instance with no arguments, and callers
            /// then work with it through the interface the class implements.
            /// </summary>
            public extern AdInfo();
            /// <summary>
            /// Reached through IStringable, as on the other classes.
            /// </summary>
            extern string global::Windows.Foundation.IStringable.ToString();
        }
    }
    namespace Models
    {
        /// <summary>
        /// Event arguments for a loaded ad, created through IAdLoadedEventArgsFactory.
        /// </summary>
        [global::Windows.Foundation.Metadata.MarshalingBehaviorAttribute(global::Windows.Foundation.Metadata.MarshalingType.Agile)]
        [global::Windows.Foundation.Metadata.ThreadingAttribute(global::Windows.Foundation.Metadata.ThreadingModel.Both)]
        [global::Windows.Foundation.Metadata.VersionAttribute(150994949)]
        [global::Windows.Foundation.Metadata.ActivatableAttribute(typeof(global::TelvoVan.Universal.WinPhone.WinRT.Models.IAdLoadedEventArgsFactory), 150994949)]
        public sealed class AdLoadedEventArgs : global::TelvoVan.Universal.WinPhone.WinRT.Models.IAdLoadedEventArgsClass, global::Windows.Foundation.IStringable
        {
            /// <summary>
            /// Maps to IAdLoadedEventArgsFactory.CreateAdLoadedEventArgs, which takes the same
            /// single AdInfo argument, named newAd in both places.
            /// </summary>
            public extern AdLoadedEventArgs([global::System.Runtime.InteropServices.In] global::TelvoVan.Universal.WinPhone.WinRT.Models.AdInfo newAd);
            extern string global::Windows.Foundation.IStringable.ToString();
        }
    }
    namespace Models
    {
        /// <summary>
        /// Event arguments for a load failure; unlike the click and loaded arguments, they carry an
        /// error code rather than an AdInfo.
        /// </summary>
        [global::Windows.Foundation.Metadata.MarshalingBehaviorAttribute(global::Windows.Foundation.Metadata.MarshalingType.Agile)]
        [global::Windows.Foundation.Metadata.ThreadingAttribute(global::Windows.Foundation.Metadata.ThreadingModel.Both)]
        [global::Windows.Foundation.Metadata.VersionAttribute(150994949)]
        [global::Windows.Foundation.Metadata.ActivatableAttribute(typeof(global::TelvoVan.Universal.WinPhone.WinRT.Models.IAdLoadingErrorEventArgsFactory), 150994949)]
        public sealed class AdLoadingErrorEventArgs : global::TelvoVan.Universal.WinPhone.WinRT.Models.IAdLoadingErrorEventArgsClass, global::Windows.Foundation.IStringable
        {
            /// <summary>
            /// The error arrives as Windows.Foundation.HResult, the runtime's error-code type; in
            /// the .NET projection that type is seen as System.Exception.
            /// </summary>
            public extern AdLoadingErrorEventArgs([global::System.Runtime.InteropServices.In] global::Windows.Foundation.HResult error);
            extern string global::Windows.Foundation.IStringable.ToString();
        }
    }
    namespace Models
    {
        /// <summary>
        /// Public ad-size enum whose integer value crosses the runtime boundary; InternalAdSize
        /// repeats the same names and numbers.
        /// </summary>
        [global::Windows.Foundation.Metadata.VersionAttribute(150994949)]
        public enum AdSize
        {
            /// <summary>
            /// Values run 0 to 7 with no gaps.
            /// </summary>
            Banner160x600 = 0,
            Banner250x125 = 1,
            Banner250x250 = 2,
            Banner292x60 = 3,
            Banner300x250 = 4,
            Banner500x130 = 5,
            Banner728x90 = 6,
            /// <summary>
            /// BannerWP, numbered 7, is the only member whose name has no pair of numbers.
            /// </summary>
            BannerWP = 7
        };
    }
    namespace Models
    {
        /// <summary>
        /// Default-activated like AdInfo; its interstitial counterpart is
        /// InterstitialControlSettings, which the settings manager reads and writes.
        /// </summary>
        [global::Windows.Foundation.Metadata.MarshalingBehaviorAttribute(global::Windows.Foundation.Metadata.MarshalingType.Agile)]
        [global::Windows.Foundation.Metadata.ThreadingAttribute(global::Windows.Foundation.Metadata.ThreadingModel.Both)]
        [global::Windows.Foundation.Metadata.VersionAttribute(150994949)]
        [global::Windows.Foundation.Metadata.ActivatableAttribute(150994949)]
        public sealed class ControlSettings : global::TelvoVan.Universal.WinPhone.WinRT.Models.IControlSettingsClass, global::Windows.Foundation.IStringable
        {
            /// <summary>
            /// Parameterless activation path named by the ActivatableAttribute, which lists no
            /// factory type.
            /// </summary>
            public extern ControlSettings();
            extern string global::Windows.Foundation.IStringable.ToString();
        }
    }
    namespace Models
    {
        /// <summary>
        /// Factory behind AdClickEventArgs's constructor. GuidAttribute gives the interface
        /// identifier the runtime queries for, so it must stay unique and unchanged, and
        /// ExclusiveToAttribute ties the interface to that one class, so no other type may
        /// implement it.
        /// </summary>
        [global::Windows.Foundation.Metadata.GuidAttribute(2139508595, 63538, 21333, 83, 138, 117, 126, 81, 71, 29, 231)]
        [global::Windows.Foundation.Metadata.VersionAttribute(150994949)]
        [global::Windows.Foundation.Metadata.ExclusiveToAttribute(typeof(global::TelvoVan.Universal.WinPhone.WinRT.Models.AdClickEventArgs))]
        internal interface IAdClickEventArgsFactory
        {
            /// <summary>
            /// Returns a new AdClickEventArgs wrapping the given AdInfo; the class's extern
            /// constructor resolves to this method.
            /// </summary>
            global::TelvoVan.Universal.WinPhone.WinRT.Models.AdClickEventArgs CreateAdClickEventArgs([global::System.Runtime.InteropServices.In] global::TelvoVan.Universal.WinPhone.WinRT.Models.AdInfo ad);
        }
    }
    namespace Models
    {
        /// <summary>
        /// Factory for AdLoadedEventArgs, with the same Guid and ExclusiveTo rules as the other
        /// factory interfaces.
        /// </summary>
        [global::Windows.Foundation.Metadata.GuidAttribute(1019171221, 17865, 20534, 113, 137, 212, 145, 31, 140, 173, 90)]
        [global::Windows.Foundation.Metadata.VersionAttribute(150994949)]
        [global::Windows.Foundation.Metadata.ExclusiveToAttribute(typeof(global::TelvoVan.Universal.WinPhone.WinRT.Models.AdLoadedEventArgs))]
        internal interface IAdLoadedEventArgsFactory
        {
            /// <summary>
            /// Builds AdLoadedEventArgs from one AdInfo, matching the constructor's parameter.
            /// </summary>
            global::TelvoVan.Universal.WinPhone.WinRT.Models.AdLoadedEventArgs CreateAdLoadedEventArgs([global::System.Runtime.InteropServices.In] global::TelvoVan.Universal.WinPhone.WinRT.Models.AdInfo newAd);
        }
    }
    namespace Models
    {
        /// <summary>
        /// Factory for AdLoadingErrorEventArgs, exclusive to that class.
        /// </summary>
        [global::Windows.Foundation.Metadata.GuidAttribute(2275646170, 35289, 23972, 100, 152, 182, 219, 239, 145, 89, 70)]
        [global::Windows.Foundation.Metadata.VersionAttribute(150994949)]
        [global::Windows.Foundation.Metadata.ExclusiveToAttribute(typeof(global::TelvoVan.Universal.WinPhone.WinRT.Models.AdLoadingErrorEventArgs))]
        internal interface IAdLoadingErrorEventArgsFactory
        {
            /// <summary>
            /// Takes an HResult instead of an ad object, matching AdLoadingErrorEventArgs's
            /// constructor.
            /// </summary>
            global::TelvoVan.Universal.WinPhone.WinRT.Models.AdLoadingErrorEventArgs CreateAdLoadingErrorEventArgs([global::System.Runtime.InteropServices.In] global::Windows.Foundation.HResult error);
        }
    }
    namespace Models
    {
        /// <summary>
        /// Factory for ImageLoadedEventArgs, exclusive to that class.
        /// </summary>
        [global::Windows.Foundation.Metadata.GuidAttribute(3809762744, 23088, 22131, 103, 169, 180, 83, 184, 137, 185, 88)]
        [global::Windows.Foundation.Metadata.VersionAttribute(150994949)]
        [global::Windows.Foundation.Metadata.ExclusiveToAttribute(typeof(global::TelvoVan.Universal.WinPhone.WinRT.Models.ImageLoadedEventArgs))]
        internal interface IImageLoadedEventArgsFactory
        {
            /// <summary>
            /// In together with ReadOnlyArray marks imageData as a pass-in array: the callee reads
            /// it, and writes the callee makes are not guaranteed to reach the caller's array. The
            /// class constructor carries the same pair of attributes.
            /// </summary>
            global::TelvoVan.Universal.WinPhone.WinRT.Models.ImageLoadedEventArgs CreateImageLoadedEventArgs([global::System.Runtime.InteropServices.In, global::System.Runtime.InteropServices.WindowsRuntime.ReadOnlyArray()] byte[] imageData);
        }
    }
    namespace Models
    {
        /// <summary>
        /// Factory for InterstitialAdClickEventArgs, the interstitial form of the click factory.
        /// </summary>
        [global::Windows.Foundation.Metadata.GuidAttribute(673915907, 45181, 23492, 122, 235, 144, 231, 72, 255, 33, 203)]
        [global::Windows.Foundation.Metadata.VersionAttribute(150994949)]
        [global::Windows.Foundation.Metadata.ExclusiveToAttribute(typeof(global::TelvoVan.Universal.WinPhone.WinRT.Models.InterstitialAdClickEventArgs))]
        internal interface IInterstitialAdClickEventArgsFactory
        {
            /// <summary>
            /// Takes InterstitialAdInfo rather than AdInfo, so banner and interstitial click
            /// arguments cannot be built from each other's ad objects.
            /// </summary>
            global::TelvoVan.Universal.WinPhone.WinRT.Models.InterstitialAdClickEventArgs CreateInterstitialAdClickEventArgs([global::System.Runtime.InteropServices.In] global::TelvoVan.Universal.WinPhone.WinRT.Models.InterstitialAdInfo ad);
        }
    }
    namespace Models
    {
        /// <summary>
        /// Factory for InterstitialAdLoadedEventArgs, exclusive to that class.
        /// </summary>
        [global::Windows.Foundation.Metadata.GuidAttribute(2883044605, 40590, 22740, 77, 240, 69, 203, 91, 13, 221, 228)]
        [global::Windows.Foundation.Metadata.VersionAttribute(150994949)]
        [global::Windows.Foundation.Metadata.ExclusiveToAttribute(typeof(global::TelvoVan.Universal.WinPhone.WinRT.Models.InterstitialAdLoadedEventArgs))]
        internal interface IInterstitialAdLoadedEventArgsFactory
        {
            /// <summary>
            /// Builds the loaded arguments from one InterstitialAdInfo named newAd, as in the
            /// constructor.
            /// </summary>
            global::TelvoVan.Universal.WinPhone.WinRT.Models.InterstitialAdLoadedEventArgs CreateInterstitialAdLoadedEventArgs([global::System.Runtime.InteropServices.In] global::TelvoVan.Universal.WinPhone.WinRT.Models.InterstitialAdInfo newAd);
        }
    }
    namespace Models
    {
        /// <summary>
        /// Factory for InterstitialAdLoadingErrorEventArgs, exclusive to that class.
        /// </summary>
        [global::Windows.Foundation.Metadata.GuidAttribute(3088377362, 24123, 22506, 81, 87, 44, 230, 142, 149, 173, 136)]
        [global::Windows.Foundation.Metadata.VersionAttribute(150994949)]
        [global::Windows.Foundation.Metadata.ExclusiveToAttribute(typeof(global::TelvoVan.Universal.WinPhone.WinRT.Models.InterstitialAdLoadingErrorEventArgs))]
        internal interface IInterstitialAdLoadingErrorEventArgsFactory
        {
            /// <summary>
            /// Like the banner error factory, takes only an HResult.
            /// </summary>
            global::TelvoVan.Universal.WinPhone.WinRT.Models.InterstitialAdLoadingErrorEventArgs CreateInterstitialAdLoadingErrorEventArgs([global::System.Runtime.InteropServices.In] global::Windows.Foundation.HResult error);
        }
    }
    namespace Models
    {
        /// <summary>
        /// Factory for InterstitialImageLoadedEventArgs, exclusive to that class.
        /// </summary>
        [global::Windows.Foundation.Metadata.GuidAttribute(4110161364, 19783, 22066, 100, 179, 246, 165, 213, 187, 119, 192)]
        [global::Windows.Foundation.Metadata.VersionAttribute(150994949)]
        [global::Windows.Foundation.Metadata.ExclusiveToAttribute(typeof(global::TelvoVan.Universal.WinPhone.WinRT.Models.InterstitialImageLoadedEventArgs))]
        internal interface IInterstitialImageLoadedEventArgsFactory
        {
            /// <summary>
            /// Same pass-in byte array contract as the banner image factory: read by the callee,
            /// and changes it makes are not guaranteed to reach the caller.
            /// </summary>
            global::TelvoVan.Universal.WinPhone.WinRT.Models.InterstitialImageLoadedEventArgs CreateInterstitialImageLoadedEventArgs([global::System.Runtime.InteropServices.In, global::System.Runtime.InteropServices.WindowsRuntime.ReadOnlyArray()] byte[] imageData);
        }
    }
    namespace Models
    {
        /// <summary>
        /// Factory for NoAdEventArgs, exclusive to that class.
        /// </summary>
        [global::Windows.Foundation.Metadata.GuidAttribute(2998324037, 47829, 23662, 110, 20, 241, 70, 220, 185, 68, 122)]
        [global::Windows.Foundation.Metadata.VersionAttribute(150994949)]
        [global::Windows.Foundation.Metadata.ExclusiveToAttribute(typeof(global::TelvoVan.Universal.WinPhone.WinRT.Models.NoAdEventArgs))]
        internal interface INoAdEventArgsFactory
        {
            /// <summary>
            /// The only factory here whose payload is a string; the message is passed in and not
            /// returned.
            /// </summary>
            global::TelvoVan.Universal.WinPhone.WinRT.Models.NoAdEventArgs CreateNoAdEventArgs([global::System.Runtime.InteropServices.In] string message);
        }
    }
    namespace Models
    {
        /// <summary>
        /// Event arguments holding raw image bytes, created through IImageLoadedEventArgsFactory.
        /// </summary>
        [global::Windows.Foundation.Metadata.MarshalingBehaviorAttribute(global::Windows.Foundation.Metadata.MarshalingType.Agile)]
        [global::Windows.Foundation.Metadata.ThreadingAttribute(global::Windows.Foundation.Metadata.ThreadingModel.Both)]
        [global::Windows.Foundation.Metadata.VersionAttribute(150994949)]
        [global::Windows.Foundation.Metadata.ActivatableAttribute(typeof(global::TelvoVan.Universal.WinPhone.WinRT.Models.IImageLoadedEventArgsFactory), 150994949)]
        public sealed class ImageLoadedEventArgs : global::TelvoVan.Universal.WinPhone.WinRT.Models.IImageLoadedEventArgsClass, global::Windows.Foundation.IStringable
        {
            /// <summary>
            /// Must keep In and ReadOnlyArray on imageData to match the factory method's parameter.
            /// </summary>
            public extern ImageLoadedEventArgs([global::System.Runtime.InteropServices.In, global::System.Runtime.InteropServices.WindowsRuntime.ReadOnlyArray()] byte[] imageData);
            extern string global::Windows.Foundation.IStringable.ToString();
        }
    }
    namespace Models
    {
        /// <summary>
        /// Default-activated; its interstitial counterpart is InterstitialInstallationInfo, which
        /// the settings manager returns.
        /// </summary>
        [global::Windows.Foundation.Metadata.MarshalingBehaviorAttribute(global::Windows.Foundation.Metadata.MarshalingType.Agile)]
        [global::Windows.Foundation.Metadata.ThreadingAttribute(global::Windows.Foundation.Metadata.ThreadingModel.Both)]
        [global::Windows.Foundation.Metadata.VersionAttribute(150994949)]
        [global::Windows.Foundation.Metadata.ActivatableAttribute(150994949)]
        public sealed class InstallationInfo : global::TelvoVan.Universal.WinPhone.WinRT.Models.IInstallationInfoClass, global::Windows.Foundation.IStringable
        {
            /// <summary>
            /// Parameterless activation, with no factory interface involved.
            /// </summary>
            public extern InstallationInfo();
            extern string global::Windows.Foundation.IStringable.ToString();
        }
    }
    namespace Models
    {
        /// <summary>
        /// Interstitial form of AdClickEventArgs, carrying InterstitialAdInfo; created through
        /// IInterstitialAdClickEventArgsFactory.
        /// </summary>
        [global::Windows.Foundation.Metadata.MarshalingBehaviorAttribute(global::Windows.Foundation.Metadata.MarshalingType.Agile)]
        [global::Windows.Foundation.Metadata.ThreadingAttribute(global::Windows.Foundation.Metadata.ThreadingModel.Both)]
        [global::Windows.Foundation.Metadata.VersionAttribute(150994949)]
        [global::Windows.Foundation.Metadata.ActivatableAttribute(typeof(global::TelvoVan.Universal.WinPhone.WinRT.Models.IInterstitialAdClickEventArgsFactory), 150994949)]
        public sealed class InterstitialAdClickEventArgs : global::TelvoVan.Universal.WinPhone.WinRT.Models.IInterstitialAdClickEventArgsClass, global::Windows.Foundation.IStringable
        {
            /// <summary>
            /// Parameter list matches CreateInterstitialAdClickEventArgs, to which this constructor
            /// resolves.
            /// </summary>
            public extern InterstitialAdClickEventArgs([global::System.Runtime.InteropServices.In] global::TelvoVan.Universal.WinPhone.WinRT.Models.InterstitialAdInfo ad);
            extern string global::Windows.Foundation.IStringable.ToString();
        }
    }
    namespace Models
    {
        /// <summary>
        /// Default-activated ad description used as the payload of the interstitial click and
        /// loaded arguments.
        /// </summary>
        [global::Windows.Foundation.Metadata.MarshalingBehaviorAttribute(global::Windows.Foundation.Metadata.MarshalingType.Agile)]
        [global::Windows.Foundation.Metadata.ThreadingAttribute(global::Windows.Foundation.Metadata.ThreadingModel.Both)]
        [global::Windows.Foundation.Metadata.VersionAttribute(150994949)]
        [global::Windows.Foundation.Metadata.ActivatableAttribute(150994949)]
        public sealed class InterstitialAdInfo : global::TelvoVan.Universal.WinPhone.WinRT.Models.IInterstitialAdInfoClass, global::Windows.Foundation.IStringable
        {
            /// <summary>
            /// Parameterless activation path.
            /// </summary>
            public extern InterstitialAdInfo();
            extern string global::Windows.Foundation.IStringable.ToString();
        }
    }
    namespace Models
    {
        /// <summary>
        /// Interstitial loaded arguments, created through IInterstitialAdLoadedEventArgsFactory.
        /// </summary>
        [global::Windows.Foundation.Metadata.MarshalingBehaviorAttribute(global::Windows.Foundation.Metadata.MarshalingType.Agile)]
        [global::Windows.Foundation.Metadata.ThreadingAttribute(global::Windows.Foundation.Metadata.ThreadingModel.Both)]
        [global::Windows.Foundation.Metadata.VersionAttribute(150994949)]
        [global::Windows.Foundation.Metadata.ActivatableAttribute(typeof(global::TelvoVan.Universal.WinPhone.WinRT.Models.IInterstitialAdLoadedEventArgsFactory), 150994949)]
        public sealed class InterstitialAdLoadedEventArgs : global::TelvoVan.Universal.WinPhone.WinRT.Models.IInterstitialAdLoadedEventArgsClass, global::Windows.Foundation.IStringable
        {
            /// <summary>
            /// Takes one InterstitialAdInfo, as the factory method does.
            /// </summary>
            public extern InterstitialAdLoadedEventArgs([global::System.Runtime.InteropServices.In] global::TelvoVan.Universal.WinPhone.WinRT.Models.InterstitialAdInfo newAd);
            extern string global::Windows.Foundation.IStringable.ToString();
        }
    }
    namespace Models
    {
        /// <summary>
        /// Interstitial load-error arguments, created through
        /// IInterstitialAdLoadingErrorEventArgsFactory.
        /// </summary>
        [global::Windows.Foundation.Metadata.MarshalingBehaviorAttribute(global::Windows.Foundation.Metadata.MarshalingType.Agile)]
        [global::Windows.Foundation.Metadata.ThreadingAttribute(global::Windows.Foundation.Metadata.ThreadingModel.Both)]
        [global::Windows.Foundation.Metadata.VersionAttribute(150994949)]
        [global::Windows.Foundation.Metadata.ActivatableAttribute(typeof(global::TelvoVan.Universal.WinPhone.WinRT.Models.IInterstitialAdLoadingErrorEventArgsFactory), 150994949)]
        public sealed class InterstitialAdLoadingErrorEventArgs : global::TelvoVan.Universal.WinPhone.WinRT.Models.IInterstitialAdLoadingErrorEventArgsClass, global::Windows.Foundation.IStringable
        {
            /// <summary>
            /// HResult payload, projected to System.Exception for .NET callers as in the banner
            /// error arguments.
            /// </summary>
            public extern InterstitialAdLoadingErrorEventArgs([global::System.Runtime.InteropServices.In] global::Windows.Foundation.HResult error);
            extern string global::Windows.Foundation.IStringable.ToString();
        }
    }
    namespace Models
    {
        /// <summary>
        /// Default-activated class with no factory interface and no banner counterpart in this
        /// file.
        /// </summary>
        [global::Windows.Foundation.Metadata.MarshalingBehaviorAttribute(global::Windows.Foundation.Metadata.MarshalingType.Agile)]
        [global::Windows.Foundation.Metadata.ThreadingAttribute(global::Windows.Foundation.Metadata.ThreadingModel.Both)]
        [global::Windows.Foundation.Metadata.VersionAttribute(150994949)]
        [global::Windows.Foundation.Metadata.ActivatableAttribute(150994949)]
        public sealed class InterstitialCachedAd : global::TelvoVan.Universal.WinPhone.WinRT.Models.IInterstitialCachedAdClass, global::Windows.Foundation.IStringable
        {
            /// <summary>
            /// Parameterless activation path.
            /// </summary>
            public extern InterstitialCachedAd();
            extern string global::Windows.Foundation.IStringable.ToString();
        }
    }
    namespace Models
    {
        /// <summary>
        /// Default-activated; also the type GetSettings returns and SaveSettings accepts, so an
        /// instance can be read, changed and written back.
        /// </summary>
        [global::Windows.Foundation.Metadata.MarshalingBehaviorAttribute(global::Windows.Foundation.Metadata.MarshalingType.Agile)]
        [global::Windows.Foundation.Metadata.ThreadingAttribute(global::Windows.Foundation.Metadata.ThreadingModel.Both)]
        [global::Windows.Foundation.Metadata.VersionAttribute(150994949)]
        [global::Windows.Foundation.Metadata.ActivatableAttribute(150994949)]
        public sealed class InterstitialControlSettings : global::TelvoVan.Universal.WinPhone.WinRT.Models.IInterstitialControlSettingsClass, global::Windows.Foundation.IStringable
        {
            /// <summary>
            /// Parameterless activation path, so callers can also build settings from scratch
            /// before passing them to SaveSettings.
            /// </summary>
            public extern InterstitialControlSettings();
            extern string global::Windows.Foundation.IStringable.ToString();
        }
    }
    namespace Models
    {
        /// <summary>
        /// Interstitial image arguments, created through IInterstitialImageLoadedEventArgsFactory.
        /// </summary>
        [global::Windows.Foundation.Metadata.MarshalingBehaviorAttribute(global::Windows.Foundation.Metadata.MarshalingType.Agile)]
        [global::Windows.Foundation.Metadata.ThreadingAttribute(global::Windows.Foundation.Metadata.ThreadingModel.Both)]
        [global::Windows.Foundation.Metadata.VersionAttribute(150994949)]
        [global::Windows.Foundation.Metadata.ActivatableAttribute(typeof(global::TelvoVan.Universal.WinPhone.WinRT.Models.IInterstitialImageLoadedEventArgsFactory), 150994949)]
        public sealed class InterstitialImageLoadedEventArgs : global::TelvoVan.Universal.WinPhone.WinRT.Models.IInterstitialImageLoadedEventArgsClass, global::Windows.Foundation.IStringable
        {
            /// <summary>
            /// Must keep In and ReadOnlyArray on imageData to match its factory method.
            /// </summary>
            public extern InterstitialImageLoadedEventArgs([global::System.Runtime.InteropServices.In, global::System.Runtime.InteropServices.WindowsRuntime.ReadOnlyArray()] byte[] imageData);
            extern string global::Windows.Foundation.IStringable.ToString();
        }
    }
    namespace Models
    {
        /// <summary>
        /// Default-activated; GetInstallationInfo returns this type.
        /// </summary>
        [global::Windows.Foundation.Metadata.MarshalingBehaviorAttribute(global::Windows.Foundation.Metadata.MarshalingType.Agile)]
        [global::Windows.Foundation.Metadata.ThreadingAttribute(global::Windows.Foundation.Metadata.ThreadingModel.Both)]
        [global::Windows.Foundation.Metadata.VersionAttribute(150994949)]
        [global::Windows.Foundation.Metadata.ActivatableAttribute(150994949)]
        public sealed class InterstitialInstallationInfo : global::TelvoVan.Universal.WinPhone.WinRT.Models.IInterstitialInstallationInfoClass, global::Windows.Foundation.IStringable
        {
            /// <summary>
            /// Parameterless activation path.
            /// </summary>
            public extern InterstitialInstallationInfo();
            extern string global::Windows.Foundation.IStringable.ToString();
        }
    }
    namespace Models
    {
        /// <summary>
        /// Event arguments holding a text message, created through INoAdEventArgsFactory.
        /// </summary>
        [global::Windows.Foundation.Metadata.MarshalingBehaviorAttribute(global::Windows.Foundation.Metadata.MarshalingType.Agile)]
        [global::Windows.Foundation.Metadata.ThreadingAttribute(global::Windows.Foundation.Metadata.ThreadingModel.Both)]
        [global::Windows.Foundation.Metadata.VersionAttribute(150994949)]
        [global::Windows.Foundation.Metadata.ActivatableAttribute(typeof(global::TelvoVan.Universal.WinPhone.WinRT.Models.INoAdEventArgsFactory), 150994949)]
        public sealed class NoAdEventArgs : global::TelvoVan.Universal.WinPhone.WinRT.Models.INoAdEventArgsClass, global::Windows.Foundation.IStringable
        {
            /// <summary>
            /// The message string is passed in, matching CreateNoAdEventArgs.
            /// </summary>
            public extern NoAdEventArgs([global::System.Runtime.InteropServices.In] string message);
            extern string global::Windows.Foundation.IStringable.ToString();
        }
    }
    namespace Models
    {
        /// <summary>
        /// Default-activated class with no factory interface; nothing else in this file refers to
        /// it.
        /// </summary>
        [global::Windows.Foundation.Metadata.MarshalingBehaviorAttribute(global::Windows.Foundation.Metadata.MarshalingType.Agile)]
        [global::Windows.Foundation.Metadata.ThreadingAttribute(global::Windows.Foundation.Metadata.ThreadingModel.Both)]
        [global::Windows.Foundation.Metadata.VersionAttribute(150994949)]
        [global::Windows.Foundation.Metadata.ActivatableAttribute(150994949)]
        public sealed class ScreenInformation : global::TelvoVan.Universal.WinPhone.WinRT.Models.IScreenInformationClass, global::Windows.Foundation.IStringable
        {
            /// <summary>
            /// Parameterless activation path.
            /// </summary>
            public extern ScreenInformation();
            /// <summary>
            /// Reached through IStringable like every other class here.
            /// </summary>
            extern string global::Windows.Foundation.IStringable.ToString();
        }
    }
}
namespace TelvoVan.Universal.WinPhone.WinRT
{
    namespace Interstitials.Core
    {
        /// <summary>
        /// Static interface: the runtime exposes InterstitialSettingsManager's static methods
        /// through this interface on the class's activation factory, so its three signatures and
        /// the class's must match exactly. ExclusiveToAttribute limits it to that class.
        /// </summary>
        [global::Windows.Foundation.Metadata.GuidAttribute(581319914, 10430, 21315, 88, 156, 135, 141, 161, 140, 252, 31)]
        [global::Windows.Foundation.Metadata.VersionAttribute(150994949)]
        [global::Windows.Foundation.Metadata.ExclusiveToAttribute(typeof(global::TelvoVan.Universal.WinPhone.WinRT.Interstitials.Core.InterstitialSettingsManager))]
        internal interface IInterstitialSettingsManagerStatic
        {
            /// <summary>
            /// Takes three input strings and returns an InterstitialInstallationInfo.
            /// </summary>
            global::TelvoVan.Universal.WinPhone.WinRT.Models.InterstitialInstallationInfo GetInstallationInfo([global::System.Runtime.InteropServices.In] string installationId, [global::System.Runtime.InteropServices.In] string devPlatform, [global::System.Runtime.InteropServices.In] string controlVersion);
            /// <summary>
            /// Takes the same controlVersion string as GetInstallationInfo plus a boolean flag, and
            /// returns the settings type that SaveSettings accepts.
            /// </summary>
            global::TelvoVan.Universal.WinPhone.WinRT.Models.InterstitialControlSettings GetSettings([global::System.Runtime.InteropServices.In] string controlVersion, [global::System.Runtime.InteropServices.In] bool resetConfig);
            /// <summary>
            /// Returns nothing; the settings object is its only input.
            /// </summary>
            void SaveSettings([global::System.Runtime.InteropServices.In] global::TelvoVan.Universal.WinPhone.WinRT.Models.InterstitialControlSettings settings);
        }
    }
    namespace Interstitials.Core
    {
        /// <summary>
        /// Carries a StaticAttribute but no ActivatableAttribute, so the runtime offers no
        /// constructor; callers use only its static methods, which StaticAttribute binds to
        /// IInterstitialSettingsManagerStatic.
        /// </summary>
        [global::Windows.Foundation.Metadata.MarshalingBehaviorAttribute(global::Windows.Foundation.Metadata.MarshalingType.Agile)]
        [global::Windows.Foundation.Metadata.ThreadingAttribute(global::Windows.Foundation.Metadata.ThreadingModel.Both)]
        [global::Windows.Foundation.Metadata.VersionAttribute(150994949)]
        [global::Windows.Foundation.Metadata.StaticAttribute(typeof(global::TelvoVan.Universal.WinPhone.WinRT.Interstitials.Core.IInterstitialSettingsManagerStatic), 150994949)]
        public sealed class InterstitialSettingsManager : global::TelvoVan.Universal.WinPhone.WinRT.Interstitials.Core.IInterstitialSettingsManagerClass, global::Windows.Foundation.IStringable
        {
            /// <summary>
            /// Spells the parameter types as global::System.String where the interface writes
            /// string; both name the same type, so the signatures still match.
            /// </summary>
            public static extern global::TelvoVan.Universal.WinPhone.WinRT.Models.InterstitialInstallationInfo GetInstallationInfo([global::System.Runtime.InteropServices.In] global::System.String installationId, [global::System.Runtime.InteropServices.In] global::System.String devPlatform, [global::System.Runtime.InteropServices.In] global::System.String controlVersion);
            /// <summary>
            /// Pairs with SaveSettings: the InterstitialControlSettings returned here is the type
            /// that method takes, which gives a read, change, write round trip.
            /// </summary>
            public static extern global::TelvoVan.Universal.WinPhone.WinRT.Models.InterstitialControlSettings GetSettings([global::System.Runtime.InteropServices.In] global::System.String controlVersion, [global::System.Runtime.InteropServices.In] bool resetConfig);
            /// <summary>
            /// Accepts the settings object by In parameter and returns void, matching the static
            /// interface's declaration.
            /// </summary>
            public static extern void SaveSettings([global::System.Runtime.InteropServices.In] global::TelvoVan.Universal.WinPhone.WinRT.Models.InterstitialControlSettings settings);
            /// <summary>
            /// Explicit IStringable member, the only instance member of the class.
            /// </summary>
            extern string global::Windows.Foundation.IStringable.ToString();
        }
    }
    namespace Models
    {
        /// <summary>
        /// Internal copy of AdSize with identical names and values 0 to 7; being internal, it never
        /// appears on the public Windows Runtime surface.
        /// </summary>
        [global::Windows.Foundation.Metadata.VersionAttribute(150994949)]
        internal enum InternalAdSize
        {
            /// <summary>
            /// Numbering starts at 0 as in AdSize, so the two stay aligned member for member.
            /// </summary>
            Banner160x600 = 0,
            Banner250x125 = 1,
            Banner250x250 = 2,
            Banner292x60 = 3,
            Banner300x250 = 4,
            Banner500x130 = 5,
            Banner728x90 = 6,
            /// <summary>
            /// BannerWP is 7 in both size enums.
            /// </summary>
            BannerWP = 7
        };
    }
}
