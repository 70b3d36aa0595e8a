/*
 * View model of a ribbon tab: a required name, its groups, and the label, key tip, visibility and
 * style key that describe the tab. Setters notify on every assignment without comparing values.
 * IRibbonTab.Groups returns the same Groups collection through interface covariance.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Cinch;
using MelmeNix.Application.RibbonView;

namespace MelmeNix.Application.ApplicationControls.Ribbon.ViewModels
{
    public class RibbonTabViewModel : ViewModelBase, IRibbonTab
    {
        private bool _visible;
        private string _label;
        private string _keyAccessTip;
        private string _customStyle;

        public RibbonTabViewModel(string name)
        {
            // Null, empty and whitespace-only names, such as " ", throw ArgumentException before
            // any field is set.
            if (string.IsNullOrWhiteSpace(name))
            {
                throw new ArgumentException("Argument 'name' can't be null, empty or whitespace.", "name");
            }

            // Groups starts empty, AutomationId starts empty and the tab starts visible.
            Groups = new ObservableCollection<RibbonGroupViewModel>();
            Name = name;
            AutomationId = string.Empty;
            _visible = true;
        }

        public string Name { get; }
        public string AutomationId { get; set; }

        public string Label
        {
            get => _label;
            set
            {
                _label = value;
                NotifyPropertyChanged("Label");
            }
        }

        public string KeyAccessTip
        {
            get => _keyAccessTip;
            set
            {
                _keyAccessTip = value;
                NotifyPropertyChanged("KeyAccessTip");
            }
        }

        public bool Visible
        {
            get => _visible;
            set
            {
                _visible = value;
                NotifyPropertyChanged("Visible");
            }
        }

        public string CustomStyle
        {
            get => _customStyle;
            set
            {
                _customStyle = value;
                NotifyPropertyChanged("CustomStyle");
            }
        }

        public ObservableCollection<RibbonGroupViewModel> Groups { get; set; }

        IEnumerable<IRibbonTabGroup> IRibbonTab.Groups => Groups;

        /// <summary>
        /// Equivalent to assigning CustomStyle, so the change is announced through the same
        /// notification.
        /// </summary>
        public void SetCustomStyle(string styleKey)
        {
            CustomStyle = styleKey;
        }
    }
}
