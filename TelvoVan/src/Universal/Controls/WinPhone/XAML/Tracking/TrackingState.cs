namespace TelvoVan.Universal.Controls.WinPhone.XAML.Tracking
{
    /// <summary>
    /// How far TrackingManager has got with reporting the installation.
    /// </summary>
    internal enum TrackingState
    {
        Idle,
        Running,
        DoneReporting
    }
}
