/*
 * Describes one button of an options message box: its label, visibility, default state, automation
 * id and the command it runs.
 */
using System.Windows.Input;

namespace MelmeNix.Application.ApplicationDialogs.Model
{
    public class OptionMessageBoxButton
    {
        public string Text { get; set; }
        public bool IsVisible { get; set; }
        public bool IsDefault { get; set; }
        public string AutomationId { get; set; }
        /// <summary>
        /// The command run when the button is pressed; this class only holds it and never invokes
        /// it.
        /// </summary>
        public ICommand ExecuteCommand { get; set; }
    }
}
