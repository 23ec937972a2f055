namespace TelvoVan.Universal.WinPhone.WinRT.Models
{
    public sealed partial class NoAdEventArgs2 : INoAdEventArgsClass
    {
        /// <summary>
        /// Stores the message exactly as given, including null or empty text.
        /// </summary>
        public NoAdEventArgs2(string message)
        {
            this.Message = message;
        }

        /// <summary>
        /// Gets a value that represents why there is no Ad
        /// </summary>
        public string Message { get; private set; }
    }
}
