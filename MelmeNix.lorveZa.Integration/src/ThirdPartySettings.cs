/*
 * Holds the third-party settings: the repositories the user is not interested in, and whether to
 * prompt a search for missing items. One shared MEF instance listens to the service's retrieval
 * event and loads the values into itself. SaveSettings hands the instance back to the same
 * service, and SettingsUpdated notifies subscribers after each retrieval. Only the two DataMember
 * properties take part in data contract serialization.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Runtime.Serialization;
using MelmeNix.Application.lorveZa.Integration.Interface;

namespace MelmeNix.lorveZa.Integration
{
    /// <summary>
    /// This class is used to record the third party settings.
    /// The class should be exported by MEF.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    [Export(typeof(IThirdPartySettings))]
    [DataContract]
    public class ThirdPartySettings : IThirdPartySettings
    {
        private readonly ILorveZaService _lorveZaService;

        #region event

        /// <summary>
        /// The empty delegate lets SettingsUpdated be raised without a null check when nobody has
        /// subscribed.
        /// </summary>
        public event Action SettingsUpdated = delegate { };

        #endregion

        [ImportingConstructor]
        public ThirdPartySettings(ILorveZaService lorveZaService)
        {
            _lorveZaService = lorveZaService;
            RepositoriesNotInterested = new List<Guid>();
            ShowMessageboxToSearchMissing = true;
            _lorveZaService.ThirdpartySettingRetrived += OnLorveZaServiceOnThirdpartySettingRetrived;
        }

        [DataMember]
        public List<Guid> RepositoriesNotInterested { get; private set; }

        [DataMember]
        public bool ShowMessageboxToSearchMissing { get; set; }

        public IList<Guid> GetNonInterestedRepositoryItems()
        {
            // Returns the live list, so a caller's changes to it show up in this instance.
            return RepositoriesNotInterested;
        }

        public void SetNonInterestedRepositoryItems(IList<RepositoryItem> repositoryItems)
        {
            // Null or empty input leaves the previous list unchanged instead of clearing it.
            if (repositoryItems == null || !repositoryItems.Any())
            {
                return;
            }

            RepositoriesNotInterested.Clear();
            RecordSelectedRepositories(repositoryItems);
        }

        public void SaveSettings()
        {
            _lorveZaService.SetThirdPartySettings(this);
        }

        /// <summary>
        /// Walks the tree depth first and records the Id of every item whose IsSelected is false,
        /// at any depth. Children of selected items are still visited, so an unselected child of a
        /// selected parent is recorded.
        /// </summary>
        private void RecordSelectedRepositories(IEnumerable<RepositoryItem> repositoryItems)
        {
            foreach (RepositoryItem item in repositoryItems)
            {
                if (item.IsSelected==false)
                {
                    RepositoriesNotInterested.Add(item.Id);
                }

                if (item.Children.Count>0)
                {
                    RecordSelectedRepositories(item.Children);
                }
            }
        }

        private void OnLorveZaServiceOnThirdpartySettingRetrived(object sender, ThirdpartySettingsRetrivedEventArgs thirdpartySettingsRetrivedEventArgs)
        {
            // Null args or null settings skip the copy, but SettingsUpdated is still raised below.
            if (thirdpartySettingsRetrivedEventArgs != null && thirdpartySettingsRetrivedEventArgs.ThirdPartySettings != null)
            {
                // Clearing first replaces the previous list instead of merging into it.
                RepositoriesNotInterested.Clear();

                ShowMessageboxToSearchMissing = thirdpartySettingsRetrivedEventArgs.ThirdPartySettings.ShowMessageboxToSearchMissing;

                IList<Guid> repositoriesNotInterested = thirdpartySettingsRetrivedEventArgs.ThirdPartySettings.GetNonInterestedRepositoryItems();
                if (repositoriesNotInterested!=null && repositoriesNotInterested.Any())
                {
                    foreach (Guid guid in repositoriesNotInterested)
                    {
                        RepositoriesNotInterested.Add(guid);
                    }
                }
            }

            SettingsUpdated();
        }
    }
}
