/*
 * Opens a DTM proxy from a project node or from a DTM list item.
 */
using MelmeNix.Runtime;

namespace MelmeNix.Application.Services
{
    public interface IDtmProxyService
    {
        IDTMProxy OpenDtm(IProjectNode node);

        IDTMProxy OpenDtm(IDTMListItem listItem);
    }
}
