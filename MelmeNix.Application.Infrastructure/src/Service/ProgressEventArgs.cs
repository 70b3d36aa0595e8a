/*
 * Carries the completed fraction, from 0 to 1, of a batch with each progress notification.
 */
using System;

namespace MelmeNix.Application.Infrastructure.Service
{
    public class ProgressEventArgs : EventArgs
    {
        public double Progress { get; set; }
    }
}
