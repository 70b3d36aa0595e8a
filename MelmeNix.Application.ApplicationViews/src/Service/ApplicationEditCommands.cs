/*
 * Routes the application's copy, cut and paste to whatever element holds keyboard focus in the
 * main window, which it finds through IFocusedControlFinder. When focus is inside an HwndHost, the
 * WPF routed commands are bypassed and the action goes through IWin32Imports instead. Otherwise
 * the standard ApplicationCommands are executed or queried with the focused element as target.
 * Every method does nothing, or reports false, when no element has focus.
 */
namespace MelmeNix.Application.ApplicationViews.Service
{
   using System.ComponentModel.Composition;
   using System.Windows;
   using System.Windows.Input;
    using System.Windows.Interop;

   using MelmeNix.Application.ApplicationViews.ServiceInterface;

   /// <summary>
   /// Exported through MEF as IApplicationEditCommands; the importing constructor receives both
   /// dependencies from the container.
   /// </summary>
   [Export(typeof(IApplicationEditCommands))]
    public class ApplicationEditCommands : IApplicationEditCommands
   {
        private readonly IWin32Imports _win32Imports;
        private readonly IFocusedControlFinder _focusedControlGetter;

        [ImportingConstructor]
        public ApplicationEditCommands(IWin32Imports win32Imports, IFocusedControlFinder focusedControlGetter)
        {
            this._win32Imports = win32Imports;
            this._focusedControlGetter = focusedControlGetter;
        }

        public void Copy()
        {
            // Focus is looked up on every call, so the target is the element focused when the
            // command runs, not when it was bound.
            IInputElement focusedElement = this._focusedControlGetter.FindFocusedElement();

            if (focusedElement == null)
            {
                return;
            }

            // An HwndHost wraps a native window, so the copy is sent through the Win32 layer
            // rather than as a routed command.
            if (focusedElement is HwndHost)
            {
                this._win32Imports.Copy();
            }
            else
            {
                // The focused element is the command target, and this instance is passed as the
                // command parameter.
                ApplicationCommands.Copy.Execute(this, focusedElement);
            }
        }

        public void Cut()
        {
            IInputElement focusedElement = this._focusedControlGetter.FindFocusedElement();

            if (focusedElement == null)
            {
                return;
            }

            if (focusedElement is HwndHost)
            {
                this._win32Imports.Cut();
            }
            else
            {
                ApplicationCommands.Cut.Execute(this, focusedElement);
            }
        }

        public void Paste()
        {
            IInputElement focusedElement = this._focusedControlGetter.FindFocusedElement();

            if (focusedElement == null)
            {
                return;
            }

            if (focusedElement is HwndHost)
            {
                this._win32Imports.Paste();
            }
            else
            {
                ApplicationCommands.Paste.Execute(this, focusedElement);
            }
        }

        /// <summary>
        /// Cut acts on an HwndHost through Win32, but this reports false for one, so a caller that
        /// checks CanCut first will not invoke Cut there.
        /// </summary>
        public bool CanCut()
        {
            IInputElement focusedElement = this._focusedControlGetter.FindFocusedElement();

            if (focusedElement == null)
            {
                return false;
            }

            if (focusedElement is HwndHost)
            {
                return false;
            }
            // Delegates to the command bindings found along the focused element's route.
            return ApplicationCommands.Cut.CanExecute(this, focusedElement);
        }

        public bool CanPaste()
        {
            IInputElement focusedElement = this._focusedControlGetter.FindFocusedElement();

            if (focusedElement == null)
            {
                return false;
            }

            if (focusedElement is HwndHost)
            {
                return false;
            }
            return ApplicationCommands.Paste.CanExecute(this, focusedElement);
        }


        public bool CanCopy()
        {
            IInputElement focusedElement = this._focusedControlGetter.FindFocusedElement();

            if (focusedElement == null)
            {
                return false;
            }

            if (focusedElement is HwndHost)
            {
                return false;
            }
            return ApplicationCommands.Copy.CanExecute(this, focusedElement);
        }
    }
}
