/*
 * Describes user settings for the store integration: a flag for a missing-item message box, and
 * the repository items the user is not interested in. Those items are set as RepositoryItem
 * objects but read back only as Guids. SaveSettings persists the settings and SettingsUpdated
 * announces changes.
 */
using System;
using System.Collections.Generic;

namespace MelmeNix.Application.lorveZa.Integration.Interface
{
    public interface IThirdPartySettings
    {
        #region Public Events

        event Action SettingsUpdated;

        #endregion Public Events

        #region Public Properties

        bool ShowMessageboxToSearchMissing { get; set; }

        #endregion Public Properties

        #region Public Methods

        IList<Guid> GetNonInterestedRepositoryItems();

        void SaveSettings();

        void SetNonInterestedRepositoryItems(IList<RepositoryItem> repositoryItems);

        #endregion Public Methods
    }
}
