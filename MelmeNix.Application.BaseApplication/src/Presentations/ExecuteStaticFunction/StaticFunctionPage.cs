using System.ComponentModel;
using MelmeNix.Application.Presentations.WizardBase;

namespace MelmeNix.Application.Presentations.ExecuteStaticFunction
{
    /// <summary>
    /// Base of the pages of the wizard that executes a static function of a DTM.
    /// </summary>
    public class StaticFunctionPage : WizardPage
    {
        /// <summary>
        /// Gets the data the wizard works on: the frame's <see cref="WizardFrame.WizardData"/>.
        /// </summary>
        [Browsable(false)]
        public StaticFunctionData FunctionData
        {
            get { return WizardFrame == null ? null : WizardFrame.WizardData as StaticFunctionData; }
        }
    }
}
