using System.ComponentModel.Composition;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Services;

namespace MelmeNix.Application.ApplicationViews.Command
{
    #region FunctionDeviceCommand

    /// <summary>
    /// This class is used to start a configured function of a DTM
    /// </summary>
    [Export(typeof(IFunctionDeviceCommand))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class FunctionDeviceCommand : DeviceCommandBase, IFunctionDeviceCommand
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FunctionDeviceCommand"/> class.
        /// </summary>
        /// <param name="projectService">The project service.</param>
        /// <param name="baseAppEnvironmentGui">The gui elements.</param>
        /// <param name="userAccountService">The user account service.</param>
        /// <param name="projectActiveNodeService">The project active node service.</param>
        /// <param name="marshal">The marshal interface.</param>
        [ImportingConstructor]
        public FunctionDeviceCommand(IProjectService projectService, IEnvironmentWindowManager baseAppEnvironmentGui, IUserAccountService userAccountService, IProjectActiveNodeService projectActiveNodeService, IMarshal marshal)
            : base(projectService, baseAppEnvironmentGui, userAccountService, projectActiveNodeService, marshal)
        {
        }

        /// <summary>
        /// This is another name for IsCommandEnabled, so both read and write the same state.
        /// </summary>
        public bool IsFunctionEnabled
        {
            get { return IsCommandEnabled; }
            set { IsCommandEnabled = value; }
        }

        private Fdt.Dtm.Functions.ExecutableFunction _executableFunction;

        public Fdt.Dtm.Functions.ExecutableFunction ExecutableFunction
        {
            get => _executableFunction;

            // The value must not be null, because FunctionId is read from it. Setting a function
            // also replaces the previous FunctionId.
            set
            {
                _executableFunction = value;
                FunctionId = _executableFunction.FunctionId;
            }
        }

        /// <summary>
        /// This is set independently of ExecutableFunction, and either may be null.
        /// </summary>
        public Fdt.Dtm.Functions.DocumentFunction DocumentFunction { get; set; }

        /// <summary>
        /// Finds the application id.
        /// </summary>
        protected override Fdt.ApplicationId FindApplicationId()
        {
            // The function's own application id takes precedence. If there is no function, or its
            // id is null, the generic Function id is used.
            if (ExecutableFunction != null)
            {
                if (ExecutableFunction.ApplicationId != null)
                {
                    return ExecutableFunction.ApplicationId.Value;
                }
            }

            return Fdt.ApplicationId.Function;
        }

        /// <summary>
        /// Finds the executable function item.
        /// </summary>
        /// <param name="dtmProxy">The DTM proxy.</param>
        protected override Fdt.Dtm.Functions.ExecutableFunction FindExecutableFunctionItem(Runtime.IDTMProxy dtmProxy)
        {
            // The proxy is ignored. The assigned function is returned whatever device is asked
            // about.
            return ExecutableFunction;
        }

        /// <summary>
        /// Finds the document function item.
        /// </summary>
        /// <param name="dtmProxy">The DTM proxy.</param>
        protected override Fdt.Dtm.Functions.DocumentFunction FindDocumentFunctionItem(Runtime.IDTMProxy dtmProxy)
        {
            return DocumentFunction;
        }

    }
    #endregion FunctionDeviceCommand
}
