using TelvoVan.Universal.WinPhone.WinRT.Core;

namespace TelvoVan.Universal.WinPhone.WinRT.Models
{
    /// <summary>
    /// Represents an Ad
    /// </summary>
    internal sealed class TextAdInfo
    {
        /// <summary>
        /// Gets a value that represents the unique Ad identifier
        /// </summary>
        public int? Id { get; set; }

        /// <summary>
        /// Gets a value that represents text displayed in the Ad
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// Gets a value that represents URL to click on
        /// </summary>
        public string TargetUrl { get; set; }

        /// <summary>
        /// Gets a value that represents a direct URL to an Ad media
        /// </summary>
        public string ImageUrl { get; set; }

        /// <summary>
        /// Gets a value that represents Ad media size
        /// </summary>
        public InternalAdSize MediaSize { get; set; }

        /// <summary>
        /// Gets a value that represents a direct URL to an Ad icon image, held apart from ImageUrl.
        /// Nothing in this class requires either one to be set.
        /// </summary>
        public string IconImageUrl { get; set; }

    }
}
