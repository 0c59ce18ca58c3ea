namespace TELBEVEX
{
    /// <summary>
    /// The buttons drawn in the caption. Restore takes the maximize slot while the form is maximized.
    /// </summary>
    public enum CaptionButton
    {
        Close,
        Maximize,
        Minimize,
        Restore
    }
}
