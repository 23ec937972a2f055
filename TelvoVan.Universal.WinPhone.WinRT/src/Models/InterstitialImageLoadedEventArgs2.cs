/*
 * Carries raw image bytes as event data; the constructor sets the array once, ReadOnlyArray marks
 * it as input for Windows Runtime, and the property has no public setter.
 */
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.WindowsRuntime;

namespace TelvoVan.Universal.WinPhone.WinRT.Models
{
    internal sealed partial class InterstitialImageLoadedEventArgs2
    {
        public InterstitialImageLoadedEventArgs2([In]  [ReadOnlyArray] byte[] imageData)
        {
            ImageData = imageData;
        }

        /// <summary>
        /// Gets a value that represents image data
        /// </summary>
        public byte[] ImageData { get; private set; }
    }
}
