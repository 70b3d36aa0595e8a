/*
 * Describes one arrangement set inside a ribbon group: an identifier, the orientation of its
 * children, whether a separator precedes it, and a style key.
 */
using System;
using Cinch;

namespace MelmeNix.Application.ApplicationControls.Ribbon.ViewModels
{
    public class RibbonGroupOrientationGroup : ViewModelBase
    {
        private string _customStyle;

        /// <summary>
        /// Defaults to horizontal children with no separator before the set.
        /// </summary>
        public RibbonGroupOrientationGroup(string id) : this(id, GroupChildrenOrientation.Horizontal, false) { }

        public RibbonGroupOrientationGroup(string id, GroupChildrenOrientation orientation, bool separateWithPrevious)
        {
            // Null, empty and whitespace-only ids throw ArgumentException. The message quotes the
            // rejected value rather than the parameter name.
            if (string.IsNullOrWhiteSpace(id))
            {
                throw new ArgumentException("Argument '" + id + "' can't be null or empty.", "id");
            }

            Id = id;
            Orientation = orientation;
            SeparatorWithPrevious = separateWithPrevious;
        }

        public string Id { get; }
        public GroupChildrenOrientation Orientation { get; set; }
        public bool SeparatorWithPrevious { get; set; }

        public string CustomStyle
        {
            get => _customStyle;
            set
            {
                _customStyle = value;
                NotifyPropertyChanged("CustomStyle");
            }
        }
    }
}
