using System;
using System.Xml;
using System.Resources;

#pragma warning disable 1591

namespace Callalor.DDP.DesktopObjects
{
    /// <summary>
    /// PropertyChangedEventHandler delegate notifies others that the value of a property
    /// (as read through an <see cref="XmlDocument"/>) has changed.
    /// </summary>
    /// <param name="sender">The sender object usually is the property in question, however, 
    /// this will be determined by the <see cref="DesktopObject"/> based upon where the change occurred.</param>
    /// <param name="args">Not used.</param>
    public delegate void PropertyChangedEventHandler(Object sender, PropertyChangedEventArgs args);
}
