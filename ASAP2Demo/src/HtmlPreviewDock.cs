internal sealed partial class HtmlPreviewDock
{
    /// <summary>
    /// What the preview shows: nothing yet, the licence text, the read-me, or HTML the caller
    /// gives.
    /// </summary>
    internal enum ViewMode
    {
        None,
        License,
        Readme,
        HTML,
    }
}
