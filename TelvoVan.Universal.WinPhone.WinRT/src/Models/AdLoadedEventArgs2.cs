using System.Runtime.InteropServices;

namespace TelvoVan.Universal.WinPhone.WinRT.Models
{
    /// <summary>
    /// Provides details about loaded Ad
    /// </summary>
    public sealed class AdLoadedEventArgs2
    {
        /// <summary>
        /// Initializes a new instance
        /// </summary>
        public AdLoadedEventArgs2([In] TextAdInfo newAd) { NewAd = newAd; }

        /// <summary>
        /// Gets a value that represents the loaded Ad
        /// </summary>
        public TextAdInfo NewAd { get; private set; }
    
    }
}
