namespace TelvoVan.Universal.WinPhone.WinRT.Models
{
    internal sealed partial class NoAdEventArgs2 : INoAdEventArgsClass
    {
        /// <summary>
        /// Stores the message exactly as given, including null or empty text.
        /// </summary>
        public NoAdEventArgs2(string message)
        {
            this.Message = message;
        }
    }
}
