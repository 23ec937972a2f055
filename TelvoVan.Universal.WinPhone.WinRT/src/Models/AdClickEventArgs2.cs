using System.Runtime.InteropServices;

namespace TelvoVan.Universal.WinPhone.WinRT.Models
{
    /// <summary>
    /// Provides details about a successful ad click
    /// </summary>
    public sealed class AdClickEventArgs2
    {
        /// <summary>
        /// Initializes a new instance
        /// </summary>
        public AdClickEventArgs2([In] TextAdInfo ad) { Ad = ad; }

        /// <summary>
        /// Gets a value that represents the ad that got clicked
        /// </summary>
        public TextAdInfo Ad { get; private set; }
   }
}
