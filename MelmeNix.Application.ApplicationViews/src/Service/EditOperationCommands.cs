/*
 * Exposes Cut, Copy and Paste commands that send each action either to the active editable view
 * model or to the application-wide edit commands. The application commands handle the action when
 * the active view model is not an EditableViewModel, or when it reports IsUsingSystemCommand;
 * otherwise the view model does. Each Can* check first requires an active project node whose DTM
 * is installed.
 */
#region Using Directives

using Cinch;

using MelmeNix.Application.ApplicationViews.ServiceInterface;
using MelmeNix.Application.ApplicationViews.ViewModel;
using MelmeNix.Application.Infrastructure;

using System.ComponentModel.Composition;
using System.Windows.Input;

#endregion

namespace MelmeNix.Application.ApplicationViews.Service
{
    [Export(typeof(IEditOperationCommands))]
    public class EditOperationCommands : IEditOperationCommands
    {
        private readonly IActiveViewModelManager _activeViewModelManager;
        private readonly IApplicationEditCommands _applicationEditCommands;
        private readonly IFdtProject _fdtProject;

        public ICommand CopyCommand { get; private set; }

        public ICommand CutCommand { get; private set; }

        public ICommand PasteCommand { get; private set; }

        /// <summary>
        /// True when there is no editable view model, so the EditableViewModel calls below run only
        /// when it is non-null and handles editing itself.
        /// </summary>
        private bool ShouldUsingSystemCommand
        {
            get { return EditableViewModel == null || EditableViewModel.IsUsingSystemCommand; }
        }

        /// <summary>
        /// Null both when nothing is active and when the active view model is of another type.
        /// </summary>
        private EditableViewModel EditableViewModel
        {
            get
            {
                if (_activeViewModelManager.ActiveViewModel == null)
                {
                    return null;
                }

                return _activeViewModelManager.ActiveViewModel as EditableViewModel;
            }
        }

        [ImportingConstructor]
        public EditOperationCommands(IActiveViewModelManager activeViewModelManager, IApplicationEditCommands applicationEditCommands, IFdtProject fdtProject)
        {
            _activeViewModelManager = activeViewModelManager;
            _applicationEditCommands = applicationEditCommands;
            _fdtProject = fdtProject;

            // Each SimpleCommand pairs a Can* predicate with its action; neither one uses the
            // command parameter.
            CutCommand = new SimpleCommand<object, object>(CanCut, Cut);
            CopyCommand = new SimpleCommand<object, object>(CanCopy, Copy);
            PasteCommand = new SimpleCommand<object, object>(CanPaste, Paste);
        }

        /// <summary>
        /// The node checks come first, so a missing node or an uninstalled DTM disables the command
        /// whichever handler would otherwise decide.
        /// </summary>
        private bool CanCopy(object parameter)
        {
            if (_fdtProject.ActiveNode == null)
            {
                return false;
            }

            if (_fdtProject.ActiveNode.IsDtmNotInstalled)
            {
                return false;
            }

            if (ShouldUsingSystemCommand)
            {
                return _applicationEditCommands.CanCopy();
            }

            return EditableViewModel.CanCopy();
        }

        /// <summary>
        /// Same check order as CanCopy, ending in the cut query of whichever handler is chosen.
        /// </summary>
        private bool CanCut(object parameter)
        {
            if (_fdtProject.ActiveNode == null)
            {
                return false;
            }

            if (_fdtProject.ActiveNode.IsDtmNotInstalled)
            {
                return false;
            }

            if (ShouldUsingSystemCommand)
            {
                return _applicationEditCommands.CanCut();
            }

            return EditableViewModel.CanCut();
        }

        /// <summary>
        /// Same check order as CanCopy, ending in the paste query of whichever handler is chosen.
        /// </summary>
        private bool CanPaste(object parameter)
        {
            if (_fdtProject.ActiveNode == null)
            {
                return false;
            }

            if (_fdtProject.ActiveNode.IsDtmNotInstalled)
            {
                return false;
            }

            if (ShouldUsingSystemCommand)
            {
                return _applicationEditCommands.CanPaste();
            }

            return EditableViewModel.CanPaste();
        }

        /// <summary>
        /// Unlike CanCopy, this does not check the active node; it only picks the handler again at
        /// the time of execution.
        /// </summary>
        private void Copy(object parameter)
        {
            if (ShouldUsingSystemCommand)
            {
                _applicationEditCommands.Copy();
                return;
            }

            EditableViewModel.Copy();
        }

        private void Cut(object parameter)
        {
            if (ShouldUsingSystemCommand)
            {
                _applicationEditCommands.Cut();
                return;
            }

            EditableViewModel.Cut();
        }

        private void Paste(object parameter)
        {
            if (ShouldUsingSystemCommand)
            {
                _applicationEditCommands.Paste();
                return;
            }

            EditableViewModel.Paste();
        }
    }
}
