/*
 * View model of a ribbon group: a fixed name, a priority, its items and orientation sets, plus
 * label, icons, visibility and style key. Setters raise change notifications without an equality
 * check. GroupItems is an observable collection exposed to IRibbonTabGroup through interface
 * covariance. OrientationGroups is a plain List, so adding to it raises no collection change.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Media;
using Cinch;
using MelmeNix.Application.RibbonView;

namespace MelmeNix.Application.ApplicationControls.Ribbon.ViewModels
{
    public class RibbonGroupViewModel : ViewModelBase, IRibbonTabGroup
    {
        private bool _visible;
        private string _label;
        private ImageSource _smallIcon;
        private ImageSource _largeIcon;
        private string _customStyle;

        public RibbonGroupViewModel(string name)
        {
            Name = name;
            // New groups start with priority 0 and visible, with both collections empty rather
            // than null.
            Priority = 0;
            GroupItems = new ObservableCollection<RibbonGroupItemViewModel>();
            OrientationGroups = new List<RibbonGroupOrientationGroup>();

            _visible = true;
        }

        public string Name { get; }

        public int Priority { get; set; }

        public List<RibbonGroupOrientationGroup> OrientationGroups { get; set; }

        public string Label
        {
            get => _label;
            set
            {
                _label = value;
                NotifyPropertyChanged("Label");
            }
        }

        public ImageSource SmallIcon
        {
            get => _smallIcon;
            set
            {
                _smallIcon = value;
                NotifyPropertyChanged("SmallIcon");
            }
        }

        public ImageSource LargeIcon
        {
            get => _largeIcon;
            set
            {
                _largeIcon = value;
                NotifyPropertyChanged("LargeIcon");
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

        public ObservableCollection<RibbonGroupItemViewModel> GroupItems { get; set; }
        /// <summary>
        /// This explicit implementation returns the same collection instance typed as
        /// IRibbonGroupItem, so changes made through GroupItems are seen through the interface too.
        /// </summary>
        IEnumerable<IRibbonGroupItem> IRibbonTabGroup.GroupItems => GroupItems;

        /// <summary>
        /// Same as setting CustomStyle, including its notification.
        /// </summary>
        public void SetCustomStyle(string styleKey)
        {
            CustomStyle = styleKey;
        }
    }
}
