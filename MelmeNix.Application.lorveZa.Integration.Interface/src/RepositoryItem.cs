/*
 * Models a node of the store's repository tree. It has a nullable IsSelected, a Selectable flag
 * and a list of child nodes. New items start not selectable but selected, with an empty child
 * list. Two event argument classes deliver retrieved repository lists and third-party settings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace MelmeNix.Application.lorveZa.Integration.Interface
{
    public class RepositoryItem : INotifyPropertyChanged
    {
        #region Public Constructors

        public RepositoryItem(Guid id, String name)
        {
            this.Id = id;
            this.Name = name;
            this.Selectable = false;
            // This goes through the setter. The field starts null, so true counts as a change, but
            // no one has subscribed yet, so no event is raised.
            this.IsSelected = true;
            this.Children = new List<RepositoryItem>();
        }

        #endregion Public Constructors

        #region Public Events

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion Public Events

        #region Public Properties

        public List<RepositoryItem> Children { get; set; }

        public Guid Id { get; set; }

        public Boolean? IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                // Skipping needs both the value and HasValue to match. Null and false both give
                // false from GetValueOrDefault but differ in HasValue, so going from null to false
                // still notifies.
                if (_isSelected.GetValueOrDefault() == value.GetValueOrDefault() && _isSelected.HasValue == value.HasValue)
                {
                    return;
                }

                _isSelected = value;
                NotifyPropertyChanged("IsSelected");
            }
        }

        public String Name { get; set; }

        public Boolean Selectable { get; set; }

        #endregion Public Properties

        #region Private Fields

        private Boolean? _isSelected;

        #endregion Private Fields

        #region Private Methods

        private void NotifyPropertyChanged(String name)
        {
            // Checked here because this event, unlike the one in DtmSetupInformation, has no empty
            // default handler.
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

        #endregion Private Methods
    }

    public class RepositoryItemRetrivedEventArgs : EventArgs
    {
        #region Public Constructors

        /// <summary>
        /// The list is stored as given, not copied, and may be null.
        /// </summary>
        public RepositoryItemRetrivedEventArgs(List<RepositoryItem> repositoryItems, Boolean onlyWritable)
        {
            this.RepositoryItems = repositoryItems;
            this.OnlyWritable = onlyWritable;
        }

        #endregion Public Constructors

        #region Public Properties

        public Boolean OnlyWritable { get; private set; }

        public List<RepositoryItem> RepositoryItems { get; private set; }

        #endregion Public Properties
    }

    public class ThirdpartySettingsRetrivedEventArgs : EventArgs
    {
        #region Public Constructors

        public ThirdpartySettingsRetrivedEventArgs(IThirdPartySettings thirdPartySettings)
        {
            this.ThirdPartySettings = thirdPartySettings;
        }

        #endregion Public Constructors

        #region Public Properties

        /// <summary>
        /// Unlike the other event arguments here, this property has a public setter, so a handler
        /// can replace it.
        /// </summary>
        public IThirdPartySettings ThirdPartySettings { get; set; }

        #endregion Public Properties
    }
}
