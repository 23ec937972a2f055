// Stand-in for the Windows Runtime: the simulated phone's identity, region, languages, network,
// cryptography, launcher and PnP devices, with the BCL doing the real work.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.Storage.Streams;

namespace Windows.Security.Cryptography
{
    /// <summary>
    /// Utf16BE falls back to Encoding.Unicode in ConvertStringToBinary below, so it gives
    /// little-endian bytes here, unlike Windows, which gives big-endian UTF-16 for it.
    /// </summary>
    public enum BinaryStringEncoding { Utf8 = 0, Utf16LE = 1, Utf16BE = 2 }

    public static class CryptographicBuffer
    {
        public static string EncodeToHexString(IBuffer buffer)
        {
            // Any IBuffer that is not this stub's ByteBuffer throws InvalidCastException here,
            // unlike Windows, which reads any buffer.
            return Convert.ToHexString(((ByteBuffer)buffer).Data).ToLowerInvariant();
        }

        public static IBuffer ConvertStringToBinary(string value, BinaryStringEncoding encoding)
        {
            return new ByteBuffer((encoding == BinaryStringEncoding.Utf8 ? Encoding.UTF8 : Encoding.Unicode).GetBytes(value));
        }
    }
}

namespace Windows.Security.Cryptography.Core
{
    public sealed class HashAlgorithmProvider
    {
        private readonly string algorithmName;

        private HashAlgorithmProvider(string algorithmName) { this.algorithmName = algorithmName; }

        public static HashAlgorithmProvider OpenAlgorithm(string algorithm)
        {
            // Only the exact names "MD5" and "SHA1" are accepted, so SHA256, SHA384 and SHA512
            // throw here, unlike Windows, which supports them.
            if (algorithm != "MD5" && algorithm != "SHA1")
            {
                throw new ArgumentException("Unsupported algorithm: " + algorithm);
            }
            return new HashAlgorithmProvider(algorithm);
        }

        public IBuffer HashData(IBuffer data)
        {
            var bytes = ((ByteBuffer)data).Data;
            return new ByteBuffer(algorithmName == "MD5" ? MD5.HashData(bytes) : SHA1.HashData(bytes));
        }
    }
}

namespace Windows.Security.ExchangeActiveSyncProvisioning
{
    public sealed class EasClientDeviceInformation
    {
        /// <summary>
        /// Fixed strings, unlike Windows, which reports the real device's maker and model.
        /// </summary>
        public string SystemManufacturer { get { return "StandIn"; } }
        public string SystemProductName { get { return "Phone"; } }
        public string OperatingSystem { get { return "WindowsPhone"; } }
    }
}

namespace Windows.System.Profile
{
    public sealed class HardwareToken
    {
        internal HardwareToken(IBuffer id) { Id = id; }
        public IBuffer Id { get; private set; }
    }

    public static class HardwareIdentification
    {
        /// <summary>
        /// The same bytes for every call on this machine.
        /// </summary>
        public static HardwareToken GetPackageSpecificToken(IBuffer nonce)
        {
            // The nonce is ignored and the Id is the machine name's UTF-8 bytes, so every package
            // on the machine gets the same Id, unlike Windows, where the Id is specific to the
            // package.
            return new HardwareToken(new ByteBuffer(Encoding.UTF8.GetBytes(Environment.MachineName)));
        }
    }
}

namespace Windows.System.UserProfile
{
    public static class GlobalizationPreferences
    {
        public static IReadOnlyList<string> Languages
        {
            get
            {
                var name = CultureInfo.CurrentUICulture.Name;
                return new[] { string.IsNullOrEmpty(name) ? "en-US" : name };
            }
        }
    }

    public static class AdvertisingManager
    {
        /// <summary>
        /// A new GUID for each process run, unlike Windows, which keeps the ID across runs and
        /// gives an empty string when the user turns it off.
        /// </summary>
        private static readonly string advertisingId = Guid.NewGuid().ToString();

        public static string AdvertisingId { get { return advertisingId; } }
    }
}

namespace Windows.Globalization
{
    public sealed class Language
    {
        public Language(string languageTag) { LanguageTag = languageTag; }
        public string LanguageTag { get; private set; }
    }

    public sealed class GeographicRegion
    {
        public string CodeTwoLetter { get { return RegionInfo.CurrentRegion.TwoLetterISORegionName; } }
    }
}

namespace Windows.Networking.Connectivity
{
    public sealed class NetworkAdapter
    {
        internal NetworkAdapter(uint ianaInterfaceType) { IanaInterfaceType = ianaInterfaceType; }
        public uint IanaInterfaceType { get; private set; }
    }

    public sealed class ConnectionProfile
    {
        internal ConnectionProfile(NetworkAdapter adapter) { NetworkAdapter = adapter; }
        public NetworkAdapter NetworkAdapter { get; private set; }
    }

    public static class NetworkInformation
    {
        /// <summary>
        /// The first interface that is up and not loopback, or null; .NET's interface types are
        /// the IANA numbers.
        /// </summary>
        public static ConnectionProfile GetInternetConnectionProfile()
        {
            // The first interface that is up is taken, even if it has no route to the internet,
            // unlike Windows, which returns the profile of the internet connection.
            var nic = NetworkInterface.GetAllNetworkInterfaces().FirstOrDefault(n =>
                n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback);
            return nic == null ? null : new ConnectionProfile(new NetworkAdapter((uint)nic.NetworkInterfaceType));
        }
    }
}

namespace Windows.ApplicationModel
{
    public static class DesignMode
    {
        public static bool DesignModeEnabled { get { return false; } }
    }
}

namespace Windows.ApplicationModel.Store
{
    public static class CurrentApp
    {
        private static readonly Guid appId = Guid.NewGuid();

        public static Guid AppId { get { return appId; } }
    }
}

namespace Windows.System
{
    public static class Launcher
    {
        private static readonly List<Uri> launched = new List<Uri>();

        /// <summary>
        /// What the phone opened, oldest first.
        /// </summary>
        public static List<Uri> Launched { get { return launched; } }

        public static IAsyncOperation<bool> LaunchUriAsync(Uri uri)
        {
            lock (launched)
            {
                // Only recorded: nothing is opened, and the result is always true, unlike Windows,
                // which starts the default app and reports whether that worked.
                launched.Add(uri);
            }
            return Task.FromResult(true).AsAsyncOperation();
        }
    }
}

namespace Windows.Devices.Enumeration.Pnp
{
    public enum PnpObjectType { Unknown = 0, DeviceInterface = 1, DeviceContainer = 2, Device = 3 }

    public sealed class PnpObject
    {
        /// <summary>
        /// The phone's root devices: its HAL, whose driver version is the OS version.
        /// </summary>
        private static readonly Dictionary<string, object>[] rootDevices =
        {
            new Dictionary<string, object>
            {
                { "{A8B865DD-2E3D-4094-AD97-E593A70C75D6},3", "8.10.14219.341" },
                { "{A45C254E-DF1C-4EFD-8020-67D146A850E0},10", "4d36e966-e325-11ce-bfc1-08002be10318" }
            }
        };

        public IReadOnlyDictionary<string, object> Properties { get; private set; }

        /// <summary>
        /// Each device carries the requested properties, in the order asked.
        /// </summary>
        public static IAsyncOperation<IReadOnlyList<PnpObject>> FindAllAsync(PnpObjectType type, IEnumerable<string> requestedProperties, string aqsFilter)
        {
            // Neither type nor aqsFilter is used, so every call returns the same one fixed device,
            // unlike Windows, which filters by both.
            var found = rootDevices.Select(device =>
            {
                var properties = new OrderedDictionaryView();
                foreach (var key in requestedProperties)
                {
                    object value;
                    device.TryGetValue(key, out value);
                    properties.Add(key, value);
                }
                return new PnpObject { Properties = properties };
            }).ToList();
            return Task.FromResult<IReadOnlyList<PnpObject>>(found).AsAsyncOperation();
        }

        private sealed class OrderedDictionaryView : IReadOnlyDictionary<string, object>
        {
            private readonly List<KeyValuePair<string, object>> items = new List<KeyValuePair<string, object>>();

            public void Add(string key, object value) { items.Add(new KeyValuePair<string, object>(key, value)); }
            public object this[string key] { get { return items.First(i => i.Key == key).Value; } }
            public IEnumerable<string> Keys { get { return items.Select(i => i.Key); } }
            public IEnumerable<object> Values { get { return items.Select(i => i.Value); } }
            public int Count { get { return items.Count; } }
            public bool ContainsKey(string key) { return items.Any(i => i.Key == key); }
            public bool TryGetValue(string key, out object value)
            {
                value = ContainsKey(key) ? this[key] : null;
                return ContainsKey(key);
            }
            public IEnumerator<KeyValuePair<string, object>> GetEnumerator() { return items.GetEnumerator(); }
            global::System.Collections.IEnumerator global::System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
        }
    }
}
