/*
 * Holds the selected backstage tab; OpenTab and RecentProject both equal Open.
 */
namespace MelmeNix.Application.Infrastructure
{
    public interface IBackstageTabSelection
    {
        BackstageTabs SelectedTab { get; set; }
    }
}
