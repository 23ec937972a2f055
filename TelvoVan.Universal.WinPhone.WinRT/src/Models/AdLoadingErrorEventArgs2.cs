using System;
using System.Runtime.InteropServices;

namespace TelvoVan.Universal.WinPhone.WinRT.Models
{
    /// <summary>
    /// Provides details about Ad failure
    /// </summary>
    public sealed class AdLoadingErrorEventArgs2
    {
        /// <summary>
        /// Initializes a new instance
        /// </summary>
        public AdLoadingErrorEventArgs2([In] Exception error) { Error = error; }

        /// <summary>
        /// Gets a value that represents the loading exception
        /// </summary>
        public Exception Error { get; private set; }

    }
}
