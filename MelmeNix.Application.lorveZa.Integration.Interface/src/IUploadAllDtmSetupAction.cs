/*
 * Declares an action that uploads several DTM setups at once, each UploadDtmSetupInformation
 * mapped to its DTMs, then runs a callback when finished.
 */
using MelmeNix.Application.lorveZa.Integration.Interface.Model;
using MelmeNix.Application.Infrastructure;
using System;
using System.Collections.Generic;

namespace MelmeNix.Application.lorveZa.Integration.Interface
{
    public interface IUploadAllDtmSetupAction
    {
        #region Public Methods

        void Run(IDictionary<UploadDtmSetupInformation, IList<IDtmInfo>> dtmSetups, Action finishedCallbackAction);

        #endregion Public Methods
    }
}
