/*
 * Orders store device type entries by their DeviceType's Version, sorting entries without a device
 * type first and delegating the version comparison to VersionComparer.
 */
using System.Collections.Generic;
using MelmeNix.Application.lorveZa.Integration.Interface.Model;
using lorveZa.Model.Device;
using MelmeNix.Application.Infrastructure.Utility;

namespace MelmeNix.Application.ApplicationViews.Service
{
	public class DeviceTypeVersionComparer : IComparer<StoreDeviceTypeInfo>
	{
		public int Compare(StoreDeviceTypeInfo x, StoreDeviceTypeInfo y)
		{
            if (x == null && y == null)
            {
                return 0;
            }

            // An entry with no DeviceType ranks lower even when y is also null or lacks one, so
            // such pairs are not treated as equal.
            if (x == null || x.DeviceType == null)
            {
                return -1;
            }

            if ((y == null || y.DeviceType == null))
            {
                return 1;
            }

            DeviceType deviceTypeLast = x.DeviceType;
            DeviceType deviceType = y.DeviceType;
            // Creates a new VersionComparer on each call.
            return new VersionComparer().Compare(deviceTypeLast.Version, deviceType.Version);
		}
	}
}
