using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.WindowsRuntime;

namespace TelvoVan.Universal.WinPhone.WinRT.Models
{
    /// <summary>
    /// Provides details loaded image
    /// </summary>
    internal sealed class ImageLoadedEventArgs2
    {
        /// <summary>
        /// Initializes a new instance
        /// </summary>
        public ImageLoadedEventArgs2([In][ReadOnlyArray()]Byte[] imageData) { ImageData = imageData; }

        /// <summary>
        /// Gets a value that represents image data
        /// </summary>
        public Byte[] ImageData { get; set; }
  
    }
}
