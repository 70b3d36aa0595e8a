/*
 * Data for one menu entry, which the views bind to. Setting Caption, Command, Enabled, Visible or
 * IsChecked raises PropertyChanged, while Tooltip, ApplicationId, AutomationId, IsFirstOfGroup and
 * IsRecognizesAccessKey raise nothing, so they take effect only if set before the view reads them.
 * The item subscribes to its command's CanExecuteChanged and reports it as a change of Command;
 * Unregister ends that subscription.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Input;
using CommonServiceLocator;
using MelmeNix.Application.Services;

namespace MelmeNix.Application.Model
{
    /// <summary>
    /// Data of one menu entry (ribbon menu, context menu) from which the views build their menu
    /// items. Children form the sub menu.
    /// </summary>
    public class MenuBuilderItem : INotifyPropertyChanged
    {
        /// <summary>
        /// Created once and never replaced; Children hands out this same list, so items added
        /// through Children or Add end up in one place, and neither raises a change notification.
        /// </summary>
        private readonly List<MenuBuilderItem> _children = new List<MenuBuilderItem>();
        private ICommand _command;
        private string _caption;
        /// <summary>
        /// New items start enabled and visible; IsChecked starts false.
        /// </summary>
        private bool _enabled = true;
        private bool _visible = true;
        private bool _isChecked;

        /// <summary>
        /// An empty key means CaptionIcon always returns null for this item.
        /// </summary>
        public MenuBuilderItem()
            : this(string.Empty)
        {
        }

        /// <summary>
        /// The key names the caption icon, which INetworkViewMenuIconProvider resolves.
        /// </summary>
        public MenuBuilderItem(string captionIconKey)
        {
            CaptionIconKey = captionIconKey;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string CaptionIconKey { get; private set; }

        public ICommand Command
        {
            get { return _command; }
            set
            {
                // The old command is let go first, so the item listens to at most one command and
                // the old one drops its handler reference to this item.
                if (_command != null)
                {
                    _command.CanExecuteChanged -= OnCommandCanExecuteChanged;
                }

                _command = value;

                if (_command != null)
                {
                    _command.CanExecuteChanged += OnCommandCanExecuteChanged;
                }

                OnPropertyChanged("Command");
            }
        }

        public string Caption
        {
            get { return _caption; }
            set
            {
                // Raises PropertyChanged on every set, even when the value is the same; the other
                // notifying setters do likewise.
                _caption = value;
                OnPropertyChanged("Caption");
            }
        }

        public string Tooltip { get; set; }

        public string ApplicationId { get; set; }

        public string AutomationId { get; set; }

        public bool IsFirstOfGroup { get; set; }

        public bool IsRecognizesAccessKey { get; set; }

        public bool Enabled
        {
            get { return _enabled; }
            set
            {
                _enabled = value;
                OnPropertyChanged("Enabled");
            }
        }

        public bool Visible
        {
            get { return _visible; }
            set
            {
                _visible = value;
                OnPropertyChanged("Visible");
            }
        }

        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                _isChecked = value;
                OnPropertyChanged("IsChecked");
            }
        }

        /// <summary>
        /// The caption icon as an image, or null when the item names no icon or no icon provider
        /// is registered.
        /// </summary>
        public object CaptionIcon
        {
            get
            {
                // Checking IsLocationProviderSet first avoids asking ServiceLocator.Current before
                // any provider is registered.
                if (string.IsNullOrEmpty(CaptionIconKey) || !ServiceLocator.IsLocationProviderSet)
                {
                    return null;
                }

                var iconProvider = ServiceLocator.Current.GetInstance<INetworkViewMenuIconProvider>();
                var imageSource = iconProvider.GetCaptionIconImageSource(this, CaptionIconKey);
                // The provider is asked and a new Image built on every read, so two reads give two
                // different Image elements.
                return imageSource == null ? null : new Image { Source = imageSource };
            }
        }

        public IList<MenuBuilderItem> Children
        {
            get { return _children; }
        }

        public bool HasChildren
        {
            // Read on demand and never announced, so a view that read it before children were
            // added is not told of the change.
            get { return _children.Count > 0; }
        }

        public void Add(MenuBuilderItem child)
        {
            _children.Add(child);
        }

        /// <summary>
        /// Releases the subscription to the command, so the command no longer holds this item.
        /// </summary>
        public void Unregister()
        {
            if (_command != null)
            {
                _command.CanExecuteChanged -= OnCommandCanExecuteChanged;
            }
        }

        protected void OnPropertyChanged(string propertyName)
        {
            // Copying to a local keeps a handler removed on another thread from leaving a null
            // delegate between the test and the call.
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private void OnCommandCanExecuteChanged(object sender, EventArgs e)
        {
            // Reported as a change of Command, since the item has no property of its own for
            // whether the command can run.
            OnPropertyChanged("Command");
        }
    }
}
