/*
 * Prism event-aggregator event type whose payload is a plain EventArgs; it adds no members.
 */
using System;
using Microsoft.Practices.Prism.Events;

namespace MelmeNix.Application.Infrastructure.Utility
{
    public class MainViewLoadedEvent : CompositePresentationEvent<EventArgs>
    {
    }
}
