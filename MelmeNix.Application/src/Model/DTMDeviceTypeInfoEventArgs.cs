using System;
using MelmeNix.Runtime;

namespace MelmeNix.Application.Model
{
    /// <summary>
    /// Names the device type of the catalogue that an action adds to the project.
    /// </summary>
    public class DTMDeviceTypeInfoEventArgs : EventArgs
    {
        public DTMDeviceTypeInfoEventArgs(ITypeInfoProvider deviceTypeInfo)
        {
            DeviceTypeInfo = deviceTypeInfo;
        }

        public ITypeInfoProvider DeviceTypeInfo { get; private set; }
    }
}
