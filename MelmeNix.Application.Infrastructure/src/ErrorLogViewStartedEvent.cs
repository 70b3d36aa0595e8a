using MelmeNix.Application.Infrastructure.Utility;
using Microsoft.Practices.Prism.Events;

namespace MelmeNix.Application.Infrastructure
{
    /// <summary>
    /// EventAggregator class for Starting the ErrorView
    /// </summary>
    public class ErrorLogViewStartedEvent : CompositePresentationEvent<LogViewStatedEventArgs>
    {
    }
}
