/*
 * Holds the free-text notes for the active network node and writes every edit back to that node.
 * RefreshData pulls the node's notes through the Notes setter, and that setter pushes the text
 * back to the node trimmed. LoadDeviceInformation does nothing.
 */
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Windows.Media;
using Cinch;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Services;

namespace MelmeNix.Application.ApplicationViews.ViewModel.GeneralInfo
{
    [Export("NotesViewModel", typeof(IGeneralInfo))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class DeviceNotesViewModel : ViewModelBase, IGeneralInfo
    {
        /// <summary>
        /// Change arguments are built once per instance and reused on every notification for Notes.
        /// </summary>
        private readonly PropertyChangedEventArgs _notesArgs = ObservableHelper.CreateArgs<DeviceNotesViewModel>(args => args.Notes);

        private string _notes;

        public Services.INetworkInfo ActiveNode { get; set; }
        public string Notes
        {
            get
            {
                return _notes;
            }

            set
            {
                // Null and empty input are treated alike and stored as string.Empty. If the notes
                // were already empty, nothing is notified or written to the node.
                if (string.IsNullOrEmpty(value))
                {
                    if (string.IsNullOrEmpty(_notes))
                    {
                        return;
                    }

                    _notes = string.Empty;
                }
                else
                {
                    _notes = value;
                }

                NotifyPropertyChanged(_notesArgs);
                if (ActiveNode != null)
                {
                    // Only the node copy is trimmed: setting "  abc " keeps "  abc " in _notes,
                    // while the node receives "abc".
                    ActiveNode.DtmNotes = _notes.Trim();
                }
            }
        }

        public void RefreshData(ImageSource deviceIcon)
        {
            // With no active node the notes are cleared; otherwise the node's text goes through
            // the setter and is written back trimmed.
            Notes = ActiveNode == null ? string.Empty : ActiveNode.DtmNotes;
        }

        public void LoadDeviceInformation(IDeviceCatalogue currentDevice)
        {
        }

        public bool IsOperatingNetworkView { get; set; }
    }
}
