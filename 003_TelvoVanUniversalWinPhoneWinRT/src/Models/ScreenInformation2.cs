namespace TelvoVan.Universal.WinPhone.WinRT.Models
{
    /// <summary>
    /// Declares no members of its own.
    /// </summary>
    internal sealed class ScreenInformation2 : IScreenInformationClass
    {
    }
}
