/*
 * Abstract base for the view models of items placed in a ribbon group, holding caption, tooltip,
 * key tip, icons, visibility and style key. Every property setter raises its change notification
 * with no equality check. TooltipContent is the one property that can be delegated. With a tooltip
 * adapter, it is read from and written to the adapter, and the adapter's TooltipChanged event is
 * forwarded as a TooltipContent change.
 */
using System;
using System.Windows.Media;
using Cinch;
using MelmeNix.Application.ApplicationControls.Ribbon.ViewModels.Adapters;
using MelmeNix.Application.RibbonView;

namespace MelmeNix.Application.ApplicationControls.Ribbon.ViewModels
{
    public abstract class RibbonGroupItemViewModel : ViewModelBase, IRibbonGroupItem
    {
        private readonly ITooltipAdapter _tooltipAdapter;
        private string _caption;
        private string _tooltipHeader;
        private string _tooltipContent;
        private string _keyAccessTip;
        private ImageSource _largeIcon;
        private ImageSource _smallIcon;
        private bool _visible;
        private string _customStyle;

        /// <summary>
        /// Items start visible, with AutomationId and OrientationGroupId set to empty strings
        /// rather than null. Name is fixed at construction.
        /// </summary>
        protected RibbonGroupItemViewModel(string name)
        {
            Name = name;
            AutomationId = string.Empty;
            OrientationGroupId = string.Empty;

            _visible = true;
        }

        /// <summary>
        /// Chains to the name-only constructor first, so the defaults above apply before the
        /// adapter is attached. A null adapter leaves TooltipContent on its local field.
        /// </summary>
        public RibbonGroupItemViewModel(string name, ITooltipAdapter tooltipAdapter) : this(name)
        {
            _tooltipAdapter = tooltipAdapter;
            if (_tooltipAdapter != null)
            {
                _tooltipAdapter.TooltipChanged += OnTooltipChanged;
            }
        }

        public string Name { get; }
        public string OrientationGroupId { get; set; }
        public string AutomationId { get; set; }

        public string Caption
        {
            get => _caption;
            set
            {
                _caption = value;
                NotifyPropertyChanged("Caption");
            }
        }

        /// <summary>
        /// TooltipHeader is always held locally, even when a tooltip adapter supplies the content.
        /// </summary>
        public string TooltipHeader
        {
            get => _tooltipHeader;
            set
            {
                _tooltipHeader = value;
                NotifyPropertyChanged("TooltipHeader");
            }
        }

        public string TooltipContent
        {
            get
            {
                if (_tooltipAdapter != null)
                {
                    return _tooltipAdapter.Tooltip;
                }

                return _tooltipContent;
            }
            set
            {
                if (_tooltipAdapter != null)
                {
                    // With an adapter, this setter raises no change itself; notification comes
                    // only through the adapter's TooltipChanged event.
                    _tooltipAdapter.Tooltip = value;
                }
                else
                {
                    _tooltipContent = value;
                    NotifyPropertyChanged("TooltipContent");
                }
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

        public ImageSource LargeIcon
        {
            get => _largeIcon;
            set
            {
                _largeIcon = value;
                NotifyPropertyChanged("LargeIcon");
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

        /// <summary>
        /// Method form of the CustomStyle setter, so it notifies the same way.
        /// </summary>
        public void SetCustomStyle(string styleKey)
        {
            CustomStyle = styleKey;
        }

        private void OnTooltipChanged(object sender, EventArgs e)
        {
            NotifyPropertyChanged("TooltipContent");
        }
    }
}
