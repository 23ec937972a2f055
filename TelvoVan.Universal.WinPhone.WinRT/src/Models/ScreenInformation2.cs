namespace TelvoVan.Universal.WinPhone.WinRT.Models
{
    /// <summary>
    /// The screen's size in raw pixels, density and scale.
    /// </summary>
    internal sealed class ScreenInformation2 : IScreenInformationClass
    {
        public double Diagonal { get; set; }
        public double DPI { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public int ResolutionScale { get; set; }
    }
}
