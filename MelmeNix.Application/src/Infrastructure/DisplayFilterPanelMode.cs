namespace MelmeNix.Application.Infrastructure
{
    /// <summary>
    /// Controls when the grid filter panel is shown.
    /// </summary>
    public enum DisplayFilterPanelMode
    {
        Default,
        Always,
        Never,
        // The names the contextual grids use.
        Defer = Default,
        Show = Always,
        Hide = Never
    }
}
