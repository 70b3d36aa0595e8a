/*
 * Base row for DTMs listed for upload or download. It has plain descriptive properties and two
 * observable ones, LorveZaState and HasChecked. Both raise PropertyChanged through
 * NotifyPropertyChangedBase on every set, even when the value does not change.
 */
using Cinch;
using MelmeNix.Application.Infrastructure.Utility;
using MelmeNix.Application.Services;
using System.ComponentModel;

namespace MelmeNix.Application.lorveZa.Integration.Interface.Model
{
    public class DtmEntry : NotifyPropertyChangedBase
    {
        #region Private Fields

        /// <summary>
        /// Created once and reused for every change. The name comes from
        /// UploadDtmEntry.LorveZaState, which is this same inherited property.
        /// </summary>
        private readonly PropertyChangedEventArgs _lorveZaStateArgs = ObservableHelper.CreateArgs<UploadDtmEntry>(args => args.LorveZaState);
        private LorveZaState _lorveZaState;
        private bool _hasChecked;

        #endregion Private Fields

        #region Public Constructors

        public DtmEntry()
        {
            _hasChecked = false;
        }

        #endregion Public Constructors

        #region Public Properties

        public string DeviceCategory { get; set; }

        public string DeviceTypeName { get; set; }

        public string DeviceVendor { get; set; }

        public string DeviceVersion { get; set; }

        public LorveZaState LorveZaState
        {
            get
            {
                return _lorveZaState;
            }
            set
            {
                // No equality check: assigning the same state again still notifies every listener.
                _lorveZaState = value;
                NotifyPropertyChanged(_lorveZaStateArgs);
            }
        }

        public string DtmId { get; set; }

        public bool HasChecked
        {
            get
            {
                return _hasChecked;
            }
            set
            {
                _hasChecked = value;
                // Uses a string literal, unlike the cached arguments for LorveZaState, so renaming
                // the property means changing this text too.
                NotifyPropertyChanged("HasChecked");
            }
        }

        #endregion Public Properties
    }
}
