using System.Linq;

namespace TelvoVan.Universal.WinPhone.WinRT.Models
{
    /// <summary>
    /// Persisted information about given app installation
    /// </summary>
    internal sealed class InstallationInfo3
    {
        /// <summary>
        /// Gets or sets a value that represents undefined device name
        /// </summary>
        public string DefaultDeviceName { get; set; }

        /// <summary>
        /// Gets or sets a value that represents control's version
        /// </summary>
        //default null possible
        public string ControlVersion { get; set; }

        /// <summary>
        /// Gets or sets a value that represents unique app identifier
        /// </summary>
        //default null possible
        public string AppId { get; set; }

        /// <summary>
        /// Gets or sets a value that represents unique ad unit identifier
        /// </summary>
        //default null possible
        public string AdUnitId { get; set; }

        /// <summary>
        /// Gets or sets a value that represents unique installation indetifier
        /// </summary>
        public string InstallationId { get; set; }

        /// <summary>
        /// Gets or sets a value that indicates if installation is running in 'live' mode
        /// </summary>
        public bool IsLive { get; set; }

        /// <summary>
        /// Gets or sets a value that defines device's OS platform
        /// </summary>
        public string DevPlatform { get; set; }

        /// <summary>
        /// Gets or sets device's manufacturer name
        /// </summary>
        //default null possible - get from EAS - EasClientDeviceInformation
        public string DeviceManufacturer { get; set; }

        /// <summary>
        /// Gets or sets device's model name
        /// </summary>
        //default null possible - get from EAS - EasClientDeviceInformation
        public string DeviceName { get; set; }

        /// <summary>
        /// Gets or sets device's OS Platform
        /// </summary>
        //default null possible - get from EAS - EasClientDeviceInformation
        public string OSPlatform { get; set; }

        /// <summary>
        /// Gets or sets device user's preferred langauge
        /// </summary>
        public string PreferredLanguage { get; set; }

        /// <summary>
        /// Gets or sets device's UI culture
        /// </summary>
        public string UICulture { get; set; }

        /// <summary>
        /// Gets or sets device's culture
        /// </summary>
        public string Culture { get; set; }

        /// <summary>
        /// Gets or sets the type of connection
        /// </summary>
        public string ConnectionType { get; set; }

        /// <summary>
        /// Gets or sets device's firmware version
        /// </summary>
        public string DeviceFirmwareVersion { get; set; }

        /// <summary>
        /// Gets or sets device's hardware version
        /// </summary>
        public string DeviceHardwareVersion { get; set; }

        /// <summary>
        /// Gets or sets the mobile operator's name
        /// </summary>
        public string MobileOperator { get; set; }

        /// <summary>
        /// Gets or sets the view mode, the app's orientation
        /// </summary>
        public string ViewMode { get; set; }

        /// <summary>
        /// Gets or sets the processor architecture
        /// </summary>
        public ushort ProcessorArchitecture { get; set; }
    }
}
