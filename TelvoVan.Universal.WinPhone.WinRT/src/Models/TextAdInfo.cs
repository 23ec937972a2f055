using TelvoVan.Universal.WinPhone.WinRT.Core;

namespace TelvoVan.Universal.WinPhone.WinRT.Models
{
    /// <summary>
    /// Represents an Ad
    /// </summary>
    public sealed class TextAdInfo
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
        public string Url { get; set; }

        /// <summary>
        /// Gets a value that represents a direct URL to an Ad media
        /// </summary>
        public string ImageURL { get; set; }

        /// <summary>
        /// Gets a value that represents Ad media size
        /// </summary>
        internal InternalAdSize MediaSize { get; set; }

        /// <summary>
        /// Gets a value that represents a direct URL to an Ad icon image, held apart from ImageURL.
        /// Nothing in this class requires either one to be set.
        /// </summary>
        public string IconImageUrl { get; set; }

        /// <summary>
        /// Gets a value that represents the lines of a text Ad
        /// </summary>
        public string Line1 { get; set; }
        public string Line2 { get; set; }
        public string Line3 { get; set; }
        public string Line4 { get; set; }

        /// <summary>
        /// Gets a value that represents the store id of the advertised app
        /// </summary>
        public string MarketplaceAppId { get; set; }

        /// <summary>
        /// Gets a value that represents the phone number to call
        /// </summary>
        public string PhoneNumber { get; set; }

        /// <summary>
        /// Gets a value that represents the Ad hash reported with its impression
        /// </summary>
        public string Hash { get; set; }

        /// <summary>
        /// Gets a value that represents the Ad type, "Text" or "Image"
        /// </summary>
        public string AdType { get; set; }

        /// <summary>
        /// Gets a value that represents the Ad identifier
        /// </summary>
        public int AdId { get; set; }

        /// <summary>
        /// Gets a value that represents the text Ad identifier
        /// </summary>
        public int TextAdId { get; set; }

        /// <summary>
        /// Gets a value that represents the answer status, "noAd" when there is no Ad
        /// </summary>
        public string Status { get; set; }

        /// <summary>
        /// Gets a value that represents the time the Ad was served
        /// </summary>
        public long Time { get; set; }

        /// <summary>
        /// Gets a value that indicates whether the logo is shown with the Ad
        /// </summary>
        public bool ShowLogo { get; set; }

    }
}
