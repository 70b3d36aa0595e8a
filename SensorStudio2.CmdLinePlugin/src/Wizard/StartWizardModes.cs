using Cinch;
using MelmeNix.Runtime;
using SensorStudio2.CmdLinePlugin.Helpers;


namespace SensorStudio2.CmdLinePlugin.Wizard
{
    /// <summary>
    /// Which wizard shall be started.
    /// </summary>
    public enum StartWizardModes
    {
        /// <summary>
        /// If the project is empty start the wizard to setup a topology.
        /// </summary>
        New,
        /// <summary>
        /// The wizard of a start without a project: its welcome page creates the new project.
        /// </summary>
        StandardMode = New,
        /// <summary>
        /// If the project was created from an empty template file.
        /// </summary>
        EmptyTemplate,
        /// <summary>
        /// If the project was created from a template with only one communication DTM.
        /// </summary>
        TemplateWithCommDtm,
        /// <summary>
        /// If the project was created from a template with a communication DTM and exact one real device DTM child.
        /// </summary>
        TemplateWithCommAndDeviceDtm,
        /// <summary>
        /// If the template project contains more than one communication DTM.
        /// </summary>
        InvalidTemplateWithMultipleCommDtm,
        /// <summary>
        /// If the template project contains more than one device DTM.
        /// </summary>
        InvalidTemplateWithMultipleDeviceDtm,
        /// <summary>
        /// If the template project contains no Ixmerix DTMs.
        /// </summary>
        InvalidTemplateWithNonIxmerixDtm
    }
}
