using System;

namespace TelvoVan.Universal.WinPhone.WinRT.Models
{
   /// <summary>
   /// Persisted control settings
   /// </summary>
    internal sealed class ControlSettings3
    {
        /// <summary>
        /// Gets or sets a value that represents unique installation id
        /// </summary>
        //persisted
        public Guid InstallationId { get; set; }

        /// <summary>
        /// Gets or sets a value that represents the id of Ad that had been clicked
        /// </summary>
        //persisted
        public int? ClickedAdId { get; set; }

        /// <summary>
        /// Gets or sets a value that indicates whether installation has been reported to TelvoVan
        /// </summary>
        //persisted
        public bool? IsInstallationReported { get; set; }

        /// <summary>
        /// Gets or sets a value that represents the view mode
        /// </summary>
        //persisted
        public string ViewMode { get; set; }

        /// <summary>
        /// Gets or sets a value that represents the size of ad to load
        /// </summary>
        //persisted
        public string AdSize { get; set; }

        /// <summary>
        /// Gets or sets a value that represents the control version
        /// </summary>
        //persisted
        public string ControlVersion { get; set; }
    }
}
