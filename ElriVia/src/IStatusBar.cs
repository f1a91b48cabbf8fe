namespace ElriVia
{
    /// <summary>
    /// Hides and shows the device's status bar. Each platform supplies the implementation.
    /// </summary>
    public interface IStatusBar
    {
        void HideStatusBar();
        void ShowStatusBar();
    }
}
