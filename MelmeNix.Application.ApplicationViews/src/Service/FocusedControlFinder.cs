 /*
  * Reports the element with logical focus in the main window's focus scope, which
  * ApplicationEditCommands uses as the target for edit commands.
  */
 namespace MelmeNix.Application.ApplicationViews.Service
{
   using System.ComponentModel.Composition;
   using System.Windows;
   using System.Windows.Input;

   using MelmeNix.Application.ApplicationViews.ServiceInterface;

   [Export(typeof(IFocusedControlFinder))]
   public class FocusedControlFinder : IFocusedControlFinder
   {
       public IInputElement FindFocusedElement()
       {
           return FocusManager.GetFocusedElement(System.Windows.Application.Current.MainWindow);
       }
   }
}
