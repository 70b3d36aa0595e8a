/*
 * Prism event-aggregator event type whose payload carries a log view's GridControl.
 */
using MelmeNix.Application.Infrastructure.Utility;
using Microsoft.Practices.Prism.Events;

namespace MelmeNix.Application.Infrastructure.Utility
{
    public class MonitorLogViewStartedEvent : CompositePresentationEvent<LogViewStatedEventArgs>
    {
    }
}
