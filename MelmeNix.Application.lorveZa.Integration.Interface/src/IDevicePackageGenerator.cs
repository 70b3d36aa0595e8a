/*
 * Declares one call that builds a DevicePackage from a PackageUploadContext and a target path,
 * reporting progress through an int and string callback.
 */
using lorveZa.Model.Device;
using MelmeNix.Application.lorveZa.Integration.Interface.Model;
using System;

namespace MelmeNix.Application.lorveZa.Integration.Interface
{
    public interface IDevicePackageGenerator
    {
        #region Public Methods

        DevicePackage CreateDevicePackage(PackageUploadContext packageUploadContext, string devicePackagePath, Action<int, string> progressCallback);

        #endregion Public Methods
    }
}
