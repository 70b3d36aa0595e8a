/*
 * Root view model of the ribbon, holding the tabs and a style key. The tabs are exposed as
 * IRibbon.Tabs through interface covariance. RestoreDefaultStyle sets the key to
 * DefaultStyles.RibbonStyle, while SetCustomStyle sets whatever key it is given.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Cinch;
using MelmeNix.Application.ApplicationControls.Ribbon.Constants;
using MelmeNix.Application.RibbonView;

namespace MelmeNix.Application.ApplicationControls.Ribbon.ViewModels
{
    public class RibbonControlViewModel : ViewModelBase, IRibbon
    {
        public RibbonControlViewModel()
        {
            Tabs = new ObservableCollection<RibbonTabViewModel>();
        }

        private string _customStyle;
        public string CustomStyle
        {
            get => _customStyle;
            set
            {
                // The notification is raised on every set, even when the value is unchanged.
                _customStyle = value;
                NotifyPropertyChanged(nameof(CustomStyle));
            }
        }

        public ObservableCollection<RibbonTabViewModel> Tabs { get; set; }

        IEnumerable<IRibbonTab> IRibbon.Tabs => Tabs;

        public void RestoreDefaultStyle()
        {
            CustomStyle = DefaultStyles.RibbonStyle;
        }

        public void SetCustomStyle(string styleKey)
        {
            CustomStyle = styleKey;
        }
    }
}
