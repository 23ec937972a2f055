/*
 * Builds a BitmapImage from raw image bytes without awaiting: the bytes are written into an
 * in-memory WinRT stream, committed, rewound and set as the image source.
 */
namespace TelvoVan.Universal.Controls.WinPhone.XAML
{
    using global::System;
    using global::System.Linq;
    using global::System.Runtime.CompilerServices;
    using global::System.Runtime.InteropServices.WindowsRuntime;
    using global::Windows.Storage.Streams;
    using global::Windows.UI.Xaml.Media.Imaging;
    using global::Windows.Foundation;
    using global::Windows.Foundation.Collections;
    using global::Windows.UI.Xaml;
    using global::Windows.UI.Xaml.Controls;
    using global::Windows.UI.Xaml.Controls.Primitives;
    using global::Windows.UI.Xaml.Input;
    using global::Windows.UI.Xaml.Media;

    internal static class BitmapImageHelper
    {
        /// <summary>
        /// Unlike the logo helper, this method does not catch exceptions, so invalid data or stream
        /// errors reach the caller. [ReadOnlyArray] marks the array as input-only for the Windows
        /// Runtime projection.
        /// </summary>
        public static BitmapImage CreateBitmapImage([ReadOnlyArray] byte[] data)
        {
            BitmapImage img = new BitmapImage();

            IRandomAccessStream stream = new InMemoryRandomAccessStream();
            using (DataWriter writer = new DataWriter(stream))
            {
                writer.WriteBytes(data);
                // The store is waited for synchronously here, so this method blocks instead of
                // awaiting it.
                writer.StoreAsync().AsTask().Wait();

                // The committed write leaves the position at the end, so the stream is rewound
                // before the image reads it.
                stream.Seek(0);
                img.SetSource(stream);
                return img;
            }
        }
    }
}
