/*
 * Drives the dialog that renames the active project node. Until the user types, the name box shows
 * the node's current tag. Save accepts only a name with a non-whitespace character. It wraps that
 * name and the active node in RenameActionEventArgs, runs the rename command and closes the
 * dialog. Cancel closes without renaming.
 */
namespace MelmeNix.Application.ApplicationDialogs.ViewModel
{
    using System.ComponentModel;
    using System.ComponentModel.Composition;
    using System.Windows.Input;
    using Cinch;
    using MelmeNix.Application.Infrastructure;
    using MelmeNix.Application.Infrastructure.Dialog;
    using MelmeNix.Application.Infrastructure.Utility;
    using MelmeNix.Application.Services;

    [PartCreationPolicy(CreationPolicy.NonShared)]
    [DialogViewModel(DialogType = typeof(View.RenameDeviceWindow))]
    [Export("RenameDeviceDialog", typeof(IDialogViewModel))]
    public class RenameDeviceViewModel : DialogViewModelBase
    {
        private readonly IBaseApplicationActions _baseApplicationActions;
        private readonly IProjectService _projectService;
        private static readonly PropertyChangedEventArgs _newTagNameArgs = ObservableHelper.CreateArgs<RenameDeviceViewModel>(args => args.NewTagName);
        private static readonly PropertyChangedEventArgs _newTagNameHasValueArgs = ObservableHelper.CreateArgs<RenameDeviceViewModel>(args => args.NewTagNameHasValue);
        private string _newTagName;

        [ImportingConstructor]
        public RenameDeviceViewModel(IDialogService dialogService, IBaseApplicationActions baseApplicationActions, IProjectService projectService, ILocalizeService localizeService)
            : base(dialogService)
        {
            _baseApplicationActions = baseApplicationActions;
            _projectService = projectService;
            SaveRenameCommand = new SimpleCommand<object, object>(RenameExecute);
            CancelRenameCommand = new SimpleCommand<object, object>(CancelExecute);
            // Renaming is handed to the shared RenameDevice action; the wrapper gives its Command.
            RenameCommand = new ActionWrapperWithEvent<RenameActionEventArgs>(_baseApplicationActions.RenameDevice).Command;
            Title = localizeService.GetLocalizedStringByKey(ResourceCategory.TechnicalDialogString, "RenameDeviceDialog_Text_Title");
        }

        public ICommand CancelRenameCommand { get; set; }

        public string NewTagName
        {
            get
            {
                if (_newTagName == null)
                {
                    // While no name has been set, each read returns the active node's current tag,
                    // so setting null brings this fallback back.
                    return _projectService.ActiveNode.ListItem.TAG;
                }

                return _newTagName;
            }

            set
            {
                _newTagName = value;
                // NewTagNameHasValue is derived from NewTagName, so both are announced on every
                // set.
                NotifyPropertyChanged(_newTagNameHasValueArgs);
                NotifyPropertyChanged(_newTagNameArgs);
            }
        }

        public bool NewTagNameHasValue
        {
            get
            {
                // True only when at least one non-whitespace character is present, so "" and "   "
                // both give false.
                return !string.IsNullOrEmpty(NewTagName) && !string.IsNullOrWhiteSpace(NewTagName);
            }
        }

        public ICommand SaveRenameCommand { get; set; }

        private ICommand RenameCommand { get; set; }

        private void CancelExecute(object obj)
        {
            CloseDialog();
        }

        /// <summary>
        /// With a blank name nothing happens and the dialog stays open.
        /// </summary>
        private void RenameExecute(object obj)
        {
            if (NewTagNameHasValue)
            {
                var args = new RenameActionEventArgs(NewTagName, _projectService.ActiveNode);
                RenameCommand.Execute(args);
                CloseDialog();
            }
        }
    }
}
