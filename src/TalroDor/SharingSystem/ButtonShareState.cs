namespace TalroDor.SharingSystem
{
    /// <summary>
    /// Whether the share button is shown; ShareSettings keeps one.
    /// </summary>
    public enum ButtonShareState
    {
        Hidden,
        Shown
    }
}
